using System;
using System.Security;
using System.Configuration;
using System.Web.Configuration;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using System.Security.Cryptography.X509Certificates;
using System.Web.Security;
using ElreVan.ElreVanSystem.Security;
using System.Collections.Generic;
using Telerik.Web.UI;
using Tracer = ElreVan.Utilities.Tracer;

namespace UserAccountManager.Admin
{
    /// <summary>
    /// This class represents the login page for admin tools.  It is responsible
    /// for authentication ADAdmins and determining what tool they will have
    /// rights to access.
    /// </summary>
    /// 
    public partial class Login : Basic
    {
        /// <summary>
        /// The first method that runs when the page is called. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.ToString());

            InstallModeSettings installModeSetting = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);

            //For hosted site do not show logo as there will be a little gap on top
            imgLogo.Visible = false;

            //Load the web settings from the config file if the installation mode setting
            //is not stand-alone.
            if (InstallationMode.EvaluationMode != installModeSetting.installMode)
            {
                //Try to get ConfigurationManagement Interface
                Configuration rootWebConfig = WebConfigurationManager.OpenWebConfiguration(Request.ApplicationPath);
                ConnectionStringsSection connStrings = new ConnectionStringsSection();
                string conn = string.Empty;
                try
                {
                    connStrings = (ConnectionStringsSection)rootWebConfig.ConnectionStrings;
                    conn = connStrings.ConnectionStrings["MyConnectionString"].ConnectionString;

                    RemotingScope scope = RemotingScope.GetRemotingScope();
                }
                catch
                {
                    throw;
                }

                //Show logo for in-house site
                WebCommonSettings settings = WebCommonSettings.GetClass(conn);
                if (null != settings && null != settings)
                {
                    //Show configured image
                    if (!String.IsNullOrEmpty(settings.imagePath))
                    {
                        imgLogo.ImageUrl = @"data/logo/icon" + settings.imagePath;
                        imgLogo.Visible = true;
                    }
                    //Show configured Title
                    lblTitle.Text = settings.title;
                }

                lblEvaluate.Text = string.Empty;
            }
            else // show elrevan evaluation message if the configuration is Stand-alone
            {
                tbUserName.Attributes.Add("autocapitalize", "none");
                tbPassword.Attributes.Add("autocapitalize", "none");

                lblEvaluate.Text = "<font color='red'>ATTENTION:</font> if you are using the evaluation or trial version of ElreVan Password Reset Suite, the default admin login is <font color='red'><b>"
                    + GetGlobalResourceObject("resource_Login", "cmbDefaultAdmin")
                    + "</b></font> and default password is <font color='red'><b>"
                    + GetGlobalResourceObject("resource_Login", "cmbdefaultAdminPassword")
                    ;

                lblTitle.Text = String.IsNullOrEmpty(lblTitle.Text) ? Constants.ElreVanPasswordResetSuite : lblTitle.Text ;

            }

            if (!IsPostBack)
                //Load the scopes and store them in the dropdown list
                LoadScopes();

            

            //Get the scope of the current userManagementInterface
            IUserManagement iUserManagement = (IUserManagement)Session["userManagementInterface"];
            if (iUserManagement == null)
                Response.Redirect("~/Admin/Login.aspx");
            string userScopeDN = iUserManagement.GetScopeDistinguishedName();
            Constants.CurrentScopeDN = userScopeDN;

            //Get the base address of the web site
            String webBase = Request.Url.AbsoluteUri.ToLower();
            webBase = webBase.Substring(0, webBase.IndexOf("/UserPasswordResetSuite/".ToLower()));

            //Set the links to the other solutions
            hlEndUser.NavigateUrl = webBase + "/UserPasswordResetSuite/Home.aspx";
            hlEndUserMobile.NavigateUrl = webBase + "/UserPasswordResetSuite/User/Mobile/Home.aspx";
            hlHelpDesk.NavigateUrl = webBase + "/UserPasswordResetSuite/HelpDesk/Default.aspx"; ;

            if (Constants.isDebugEnabled)
                Tracer.LogExit(Request.Url.ToString());

            rwChangePassword.VisibleOnPageLoad = false;

        }

        public void ShowHideOptions()
        {
            hlEndUser.Visible = false;
            hlEndUserMobile.Visible = false;
            hlHelpDesk.Visible = false;

            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            IUserManagement iUserManagement = (IUserManagement)Session["userManagementInterface"];
            GeneralSettings gs = GeneralSettings.GetClassFromXElement(iUserManagement.GetGeneralSettingsXML(Session["userScopeDN"].ToString()));

            ServiceCodes licsCode = default(ServiceCodes);
            Dictionary<LicenseFeatureTypes, LicenseStatus> licenseStatus = iUserManagement.CheckLicense(out licsCode);

            //Do not check scenaior #2 in here as the user will be stay in the Login page rather than a community page
            if (licenseStatus == null) //Check eval license
            {
                List<FunctionalMode> installedFeatures = GeneralSettings.GetLicenseFeatureType(gs.InstalledFeaturesCode);
                hlHelpDesk.Visible = installedFeatures.Contains(FunctionalMode.HelpDesk);
                hlEndUser.Visible = installedFeatures.Contains(FunctionalMode.SelfService);
                hlEndUserMobile.Visible = installedFeatures.Contains(FunctionalMode.SelfService);
            }
            else //check commercial license
            {
                hlHelpDesk.Visible = licenseStatus.ContainsKey(LicenseFeatureTypes.HelpDesk);
                hlEndUser.Visible = licenseStatus.ContainsKey(LicenseFeatureTypes.SelfService);
                hlEndUserMobile.Visible = licenseStatus.ContainsKey(LicenseFeatureTypes.SelfService);
                
            }            

            if (Constants.isDebugEnabled)
                Tracer.LogExit();

        }

        /// <summary>
        /// Loads the user securitiy scopes.
        /// 
        /// If the installation is stand-alone, the local scope is used.
        /// If not, then the list of remote scopes is read from the remoting scope settings.
        /// </summary>
        private void LoadScopes()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            Session["userManagementInterface"] = null;

            InstallModeSettings installMode = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);

            if (installMode.installMode == InstallationMode.EvaluationMode)
            {
                IUserManagement localUserManagerment =
                    RemotingClient.GetUserManagementInterface();
                Session["userManagementInterface"] = localUserManagerment;
                Session["userScopeDN"] = localUserManagerment.GetScopeDistinguishedName();
                Session["userDomain"] = localUserManagerment.GetDomainName();

                listDomain.Items.Add(new RadComboBoxItem(localUserManagerment.GetDomainName(), localUserManagerment.GetScopeDistinguishedName()));
            }
            else
            {
                foreach (RemotingScopeDetails rsd in RemotingScope.GetRemotingScope().remotingScopeDetails)
                {
                    listDomain.Items.Add(new RadComboBoxItem(rsd.scopeDisplayName, RemotingScope.GetRemotingScopeStringFromClass(rsd)));
                    if (Constants.isDebugEnabled)
                        Tracer.Log(rsd.scopeDn);
                }
            }

            //If there's only 1 item in the dropdown box, 
            // then we can't choose any other scopes, no need to show this field.
            // Hide it
            scopeRow.Visible = !(1 == listDomain.Items.Count);

            //Connect to the selected scope if no interface has been set yet
            if (Session["userManagementInterface"] == null)
            {
                RemotingScopeDetails rsd = RemotingScope.GetRemotingScopeDetailsFromXElement(listDomain.SelectedValue);
                Session["userScopeDN"] = rsd.scopeDn;
                Session["userDomain"] = rsd.domain;

                IUserManagement userManagerment =
                    RemotingClient.GetUserManagementInterface(rsd);

                Session["userManagementInterface"] = userManagerment;
            }

            ShowHideOptions();

            if (Constants.isDebugEnabled)
                Tracer.LogExit();

        }

        /// <summary>
        /// Authenticates the user.  If they are a valid admin, then redirect to the main page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btLogin_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            ServiceCodes status = 0;
            object exceptionObject = null;
            string securityToken = string.Empty;
            string userDomain = string.Empty;

            IUserManagement iUserManagement = (IUserManagement)Session["userManagementInterface"];
            IHelpDeskManagement iHelpDeskManagement;
            GeneralSettings gs = GeneralSettings.GetClassFromXElement(iUserManagement.GetGeneralSettingsXML(Constants.CurrentScopeDN));
            string userScopeDN = string.Empty;
            if (InstallationMode.EvaluationMode != gs.installationMode)
            {
                RemotingScopeDetails rsd = RemotingScope.GetRemotingScopeDetailsFromXElement(listDomain.SelectedValue);
                iUserManagement = RemotingClient.GetUserManagementInterface(rsd);
                iHelpDeskManagement = RemotingClient.GetHelpDeskManagementInterface(rsd);
                userDomain = rsd.domain;
                userScopeDN = rsd.scopeDn;
            }
            else
            {
                iHelpDeskManagement = RemotingClient.GetHelpDeskManagementInterface();
                userDomain = iUserManagement.GetDomainName();
                userScopeDN = iUserManagement.GetScopeDistinguishedName();
            }

            SecureString securePassword = SecureStringUtil.GetSecureStringFromPasswordString(tbPassword.Text);

            GeneralSettings resetSettings = GeneralSettings.GetClassFromXElement(iUserManagement.GetGeneralSettingsXML(userScopeDN));

            Session["iHelpDeskManagement"] = iHelpDeskManagement;


            string domainUserName;
            int RemindingDays;
            DateTime expireTime;
            if (iUserManagement.IsServiceLoginUserGoingToExpire(userScopeDN, out domainUserName, out RemindingDays, out expireTime))
            {
                Session["DomainUserName"] = domainUserName;
                Session["RemindingDays"] = RemindingDays;
                Session["expireTime"] = expireTime;
            }

            Session["CallBackUrl"] = "/UserPasswordResetSuite/Admin/Default.aspx";
            Session["serviceAccountName"] = tbUserName.Text.Trim();
            Session["servicePassword"] = tbPassword.Text;

            ServiceCodes licsCode = default(ServiceCodes);
            if (iUserManagement.IsValidAdmin(tbUserName.Text.Trim(), userScopeDN, userDomain, tbPassword.Text, ref status, ref exceptionObject))
            {
                if (ServiceCodes.PasswordChangeAtNextLogonSet == status)
                {
                    rwChangePassword.VisibleOnPageLoad = true;
                }
                else
                {
                    Session["userManagementInterface"] = iUserManagement;
                    Session["serviceAccountName"] = tbUserName.Text.Trim();
                    Session["servicePassword"] = securePassword;
                    Session["userDomain"] = userDomain;
                    Session["userScopeDN"] = userScopeDN;
                    Session["securityToken"] = securityToken;
                    System.Web.HttpContext.Current.Session["InstalledFeaturesCode"] = resetSettings.InstalledFeaturesCode;
                    Session["licenseStatusInSession"] = iUserManagement.CheckLicense(out licsCode);
                    Session["LicenseStatusCode"] = licsCode;

                    if (Constants.isDebugEnabled)
                        Tracer.LogExit("User: {0} has authenticated.");

                    //If the securityToken was null, The refferUrl could also be null
                    if (Session["CallBackUrl"] == null)
                        Response.Redirect("~/Admin/Default.aspx?ReturnUrl=" + Server.UrlEncode(Request.Url.AbsoluteUri));
                    else
                        Response.Redirect(Session["CallBackUrl"].ToString());
                }

                return;
            }
            else
            {
                lbResult.Visible = true;
                lbResult.Text = GetGlobalResourceObject("resource_Admin", status.ToString()).ToString();
                lbResult.Font.Bold = true;
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit("User: {0} may not access the Admin tools.");

        }

        protected void listDomain_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            ShowHideOptions();
        }
    }
}
