/*
 * Lets an operator view and save the help desk rules for the scope held in session. Page_Load
 * sends the browser to the scope selection page when there is no referrer or no selected scope. On
 * the first load it fills the controls with Initialize and sets Save's state with ValidateLicense.
 * Initialize also keeps the mail notification dictionaries in session. btnSave_Click reloads the
 * stored settings, applies the control values and those session dictionaries, and saves them with
 * the operator's session credentials. btnCancel_Click reloads from the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using ElreVan.ElreVanSystem.Security;
using ElreVan.Utilities;

namespace UserAccountManager.Admin.HelpDesk
{
    public partial class Settings : Basic
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.ToString());

            // A request with no referrer is sent back to scope selection, as is one with no chosen
            // scope. Response.Redirect(url) ends the response, so the later lines don't run after
            // either redirect.
            if (null == Request.UrlReferrer)
                Redirect();

            if (Session[UserPasswordSelfServiceCommon.SessionVariables.SelectedScopeIndex] == null)
            {
                if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                    Tracer.Log("Redirected FROM  the page " + this.GetType().Name + " for the non-existent Session Variable " + SessionVariables.SelectedScopeIndex);
                Redirect();
            }

            IUserManagement objIUserManagement = (IUserManagement)Session[UserPasswordSelfServiceCommon.SessionVariables.ObjIUserManagement];

            // Controls are filled only on the first GET. Repeating this on postback would
            // overwrite the operator's edits before btnSave_Click reads them.
            if (!this.Page.IsPostBack)
            {
                Initialize();
                ValidateLicense();
            }

            HelpDesk hd = (HelpDesk)this.Master;
            hd.SelectedPage = 1;
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogExit(Request.Url.ToString());
        }

        /// <summary>
        /// Decides whether Save is enabled and redirects unlicensed requests to LicenseExpired.aspx.
        /// If the session has no license feature dictionary, the scope's functional modes must
        /// include HelpDeskMode, and any non-empty CheckLicense message disables Save. If the
        /// dictionary exists, it must hold a HelpDesk entry, and Save stays enabled only for
        /// Success or AboutToExpire.
        /// </summary>
        private void ValidateLicense()
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace();

            Dictionary<LicenseFeatureTypes, LicenseStatus> Dic_LicenseFeatures = (Dictionary<UserPasswordSelfServiceCommon.LicenseFeatureTypes, LicenseStatus>)Session[SessionVariables.DicLicenseFeatures];
            // The installed features' code, which GetLicenseFeatureType reads.
            int SelectedScope = (int)Session[SessionVariables.LicenseFeatureType];
            if (null == Dic_LicenseFeatures)
            {
                List<FunctionalMode> lstFunctionalMode = GeneralSettings.GetLicenseFeatureType(SelectedScope);
                if (!lstFunctionalMode.Contains(FunctionalMode.HelpDesk))
                    Response.Redirect("~/LicenseExpired.aspx");

                string strMessage = CheckLicense(Session[SessionVariables.LicenseErrorCodes]);
                btnSave.Enabled = (string.IsNullOrEmpty(strMessage)) ? true : false;
            }
            else
            {
                if (Dic_LicenseFeatures.ContainsKey(LicenseFeatureTypes.HelpDesk))
                    btnSave.Enabled = ((Dic_LicenseFeatures[LicenseFeatureTypes.HelpDesk] == LicenseStatus.Success) || Dic_LicenseFeatures[LicenseFeatureTypes.HelpDesk] == LicenseStatus.AboutToExpire);
                else
                    Response.Redirect("~/LicenseExpired.aspx");
            }
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Clears the whole session, then records the current path and query in CurrentPage, then
        /// sends the browser to the scope selection page. The order matters because clearing after
        /// setting would lose CurrentPage.
        /// </summary>
        private void Redirect()
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace();

            Session.Clear();
            Session[SessionVariables.CurrentPage] = Request.Url.PathAndQuery;
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.Log("Setting SessionVariables.CurrentPage to " + Session[SessionVariables.CurrentPage]);

            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.Log("Redirected FROM  the page " + this.GetType().Name + " to the page '" + FileLocations.SelectScopePage + "'");

            Response.Redirect(FileLocations.SelectScopePage);
        }

        /// <summary>
        /// Fills the controls from the help desk settings XML stored for the selected scope.
        /// Page_Load calls this on first load, and btnCancel_Click calls it to discard edits.
        /// </summary>
        private void Initialize()
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace();

            IHelpDeskManagement IHelpDeskManagement = (IHelpDeskManagement)Session[SessionVariables.ObjIHelpDeskManagement];
            object objSelectedScope = Session[SessionVariables.SelectedScopeIndex];
            if (null != objSelectedScope)
            {
                HelpDeskSettings objHelpDeskSettings = HelpDeskSettings.LoadSettings(IHelpDeskManagement.GetHelpDeskSettingsXml(objSelectedScope.ToString()));

                // The mail configuration starts from the default settings, and only the two help
                // desk notification dictionaries are taken from the stored settings. It is kept in
                // session so that btnSave_Click writes back these dictionaries rather than values
                // from the page's controls.
                MailConfigurationSettings objMailConfigurationSettings = MailConfigurationSettings.GetClassFromXML(MailConfigurationSettings.GetDefaultSettings());
                objMailConfigurationSettings.DicHelpDeskUnlockNotification = objHelpDeskSettings.DicHelpDeskUnlockNotification;
                objMailConfigurationSettings.DicHelpDeskResetNotification = objHelpDeskSettings.DicHelpDeskResetNotification;
                Session[SessionVariables.MailConfiguration] = objMailConfigurationSettings;

                // -1 is the stored marker for unlimited requests. Any other value selects Limited
                // and is shown in the box, for example 5 shows "5".
                if (-1 == objHelpDeskSettings.noOfRequestsPerDay)
                {
                    rbUnlimited.Checked = true;
                    rbLimited.Checked = false;
                }
                else
                {
                    rbLimited.Checked = true;
                    rbUnlimited.Checked = false;
                    tbNoOfRequests.Text = Convert.ToString(objHelpDeskSettings.noOfRequestsPerDay);
                }

                // Maps No, Yes and NoChange to list indexes 0, 1 and 2. Any other value leaves the
                // current selection unchanged.
                switch (objHelpDeskSettings.changePwdAtNextLogon)
                {
                    case UserPasswordSelfServiceCommon.UserMustChangePasswordAtNextLogon.Disable:
                        rblChangePwAtNxtLogOn.SelectedIndex = 0;
                        break;
                    case UserPasswordSelfServiceCommon.UserMustChangePasswordAtNextLogon.Enable:
                        rblChangePwAtNxtLogOn.SelectedIndex = 1;
                        break;
                    case UserPasswordSelfServiceCommon.UserMustChangePasswordAtNextLogon.Show:
                        rblChangePwAtNxtLogOn.SelectedIndex = 2;
                        break;
                }
                cbShowHiddenText.Checked = objHelpDeskSettings.showPassword;
                cbShowUnlockOption.Checked = objHelpDeskSettings.showUnlock;
                cbEnablePwdSettings.Checked = objHelpDeskSettings.enableRandomPasswordGeneration;
                cbMailPasswordReset.Checked = objHelpDeskSettings.enableResetNotification;
                cbNoteMailAfterUnlock.Checked = objHelpDeskSettings.enableUnlockNotification;
            }
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Starts from the settings stored for the scope, so fields that have no control on this
        /// page keep their saved values. Only the values from the controls and the session mail
        /// dictionaries are overwritten before the result is saved.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace();

            IHelpDeskManagement IHelpDeskManagement = (IHelpDeskManagement)Session[SessionVariables.ObjIHelpDeskManagement];
            object objSelectedScope = Session[SessionVariables.SelectedScopeIndex];
            if (null != objSelectedScope)
            {
                HelpDeskSettings objHelpDeskSettings = HelpDeskSettings.LoadSettings(IHelpDeskManagement.GetHelpDeskSettingsXml(objSelectedScope.ToString()));
                objHelpDeskSettings.showPassword = cbShowHiddenText.Checked;
                objHelpDeskSettings.showUnlock = cbShowUnlockOption.Checked;
                objHelpDeskSettings.enableRandomPasswordGeneration = cbEnablePwdSettings.Checked;
                // This is the inverse of the mapping in Initialize. Index 0 gives No, index 1
                // gives Yes, and any other index, including -1 for no selection, gives NoChange.
                if (rblChangePwAtNxtLogOn.SelectedIndex == 0) objHelpDeskSettings.changePwdAtNextLogon = UserMustChangePasswordAtNextLogon.Disable;
                else if (1 == rblChangePwAtNxtLogOn.SelectedIndex) objHelpDeskSettings.changePwdAtNextLogon = UserMustChangePasswordAtNextLogon.Enable;
                else objHelpDeskSettings.changePwdAtNextLogon = UserMustChangePasswordAtNextLogon.Show;

                // int.Parse throws if the box is empty or not a number. Unlimited stores -1, which
                // Initialize reads back as the Unlimited option.
                if (rbLimited.Checked)
                    objHelpDeskSettings.noOfRequestsPerDay = int.Parse(tbNoOfRequests.Text);
                else
                    objHelpDeskSettings.noOfRequestsPerDay = -1;

                objHelpDeskSettings.enableResetNotification = cbMailPasswordReset.Checked;

                objHelpDeskSettings.enableUnlockNotification = cbNoteMailAfterUnlock.Checked;

                // These dictionaries come from the session object that Initialize stored. They are
                // not read from controls on this page.
                MailConfigurationSettings objMailConfigurationSettings = (MailConfigurationSettings)Session[SessionVariables.MailConfiguration];
                objHelpDeskSettings.DicHelpDeskResetNotification = objMailConfigurationSettings.DicHelpDeskResetNotification;
                objHelpDeskSettings.DicHelpDeskUnlockNotification = objMailConfigurationSettings.DicHelpDeskUnlockNotification;

                IUserManagement objAdminManagement = (IUserManagement)Session[SessionVariables.ObjIUserManagement];
                MailServerSettings objMailServerSettings = MailServerSettings.GetClassFromXML(objAdminManagement.GetMailServerSettingsXML(objSelectedScope.ToString()));

                // When either notification is turned on but the scope has no mail server settings,
                // nothing is saved and a resource message is shown instead.
                if ((objHelpDeskSettings.enableResetNotification || objHelpDeskSettings.enableUnlockNotification) && null == objMailServerSettings)
                {
                    panelResult.CssClass = "errormessage";
                    lbResult.Text = GetGlobalResourceObject("Resource", "MailSettingsNotfound").ToString();
                }
                else
                {
                    string strhelpdeskXml = HelpDeskSettings.GetXElementFromClass(objHelpDeskSettings).ToString();
                    // The password part is kept in session as a SecureString and is turned into a
                    // plain string only for the save call. The saved XML, scope key, domain and
                    // user name from session go with it.
                    System.Security.SecureString Part_Of_Password = (System.Security.SecureString)Session[SessionVariables.Part_Of_AdminPassword];
                    string S_Part_Of_Password = SecureStringUtil.GetPasswordStringFromSecureString(Part_Of_Password);
                    IHelpDeskManagement.SaveHelpDeskSettings(strhelpdeskXml, objSelectedScope.ToString(), Session[SessionVariables.Part_Of_AdminUserName_And_Domain].ToString(), Session[SessionVariables.ConnectAsValue].ToString(), S_Part_Of_Password);
                    lbResult.Text = GetLocalResourceObject("SettingsSavedSuccessfully").ToString();
                    panelResult.CssClass = "successmessage";
                }
            }
            // The result panel is shown even when no scope is in session. In that case the label
            // keeps whatever text it already had.
            panelResult.Visible = true;
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Discards unsaved edits by reloading every control from the stored settings, and hides
        /// the last save result.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace();

            Initialize();
            panelResult.Visible = false;

            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogExit();
        }
    }
}
