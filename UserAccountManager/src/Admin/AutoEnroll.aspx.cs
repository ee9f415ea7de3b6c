/*
 * Lets an administrator start an automatic enrollment or unenrollment task on the service for a
 * chosen reset policy and a scope of directory objects, then shows its progress in a pop-up
 * window. Page_Load checks the session and referrer, fills the policy combo on first load, and
 * calls ValidateLicense, which either sets the button's enabled state or redirects to another
 * enrollment page based on the licensed features. The two combos' change handlers reload or clear
 * the scope control. The button passes the session password to AutoUnenrollForPolicy, which
 * combines the chosen policy with the picked scope, starts the task and opens the progress window.
 * All methods share the service proxy, credentials, domain and license data through Session
 * entries that must already be set.
 */
namespace UserAccountManager.Admin
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Security;
    using Telerik.Web.UI;
    using System.Web.UI.WebControls;

    public partial class AutoEnroll : UserAccountManager.Basic
    {
        /// <summary>
        /// Runs on every request, so the steps before the postback check also run on every postback
        /// and AJAX request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogEntrace(Request.Url.ToString());
            // Resets the scope control's defaults from the current mode selection before any event
            // handler runs.
            ucSelectScope.SetDefaultControlsSettings(this.ddlUnenroll.SelectedValue, UIText.All);
            // Keeps the progress window closed on later requests; only AutoUnenrollForPolicy sets
            // it visible, and only for the response that started a task.
            this.radWindow2.VisibleOnPageLoad = false; 
            // With no service proxy in the session, or no referrer because the URL was opened
            // directly, the current path and query are saved and the user is sent to login;
            // Response.Redirect(string) ends the response, so nothing below runs.
            if (Session[SpecialSessionKey.Services.ToString()] == null || null == Request.UrlReferrer)
            {
                Session[SpecialSessionKey.ReferredPage.ToString()] = Request.Url.PathAndQuery;
                Response.Redirect("Login.aspx");
            }
            if (!this.Page.IsPostBack)
            {
                // First-load only: the policy list is read from the service with the logged-in
                // admin's credentials.
                UserPasswordSelfServiceInterface.IUserManagement wcfSrv = (UserPasswordSelfServiceInterface.IUserManagement)Session[SpecialSessionKey.Services.ToString()];
                System.Security.SecureString password = (System.Security.SecureString)Session[SpecialSessionKey.Password.ToString()];
                // The SecureString is turned into a plain string because the service call takes
                // the password as a string.
                string strPassword = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetPasswordStringFromSecureString(password);
                string xmlPolicyDetails = wcfSrv.GetAllSelfServicePoliciesSettingXML(Session[SpecialSessionKey.UserID.ToString()].ToString(), Session[SpecialSessionKey.UserDomain.ToString()].ToString(), Session[SpecialSessionKey.UserPasswordSelfServiceWebServicePath.ToString()].ToString(), strPassword);
                // Keys are policy names; the values are what AutoUnenrollForPolicy later parses
                // with GetClassFromXElement.
                System.Collections.Generic.Dictionary<string, string> policies = UserPasswordSelfServiceCommon.SelfServicePolicySettings.DictionaryOfResetPolicy(xmlPolicyDetails);
                Session[SpecialSessionKey.Policies.ToString()] = policies;
                if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.Log("policies.Count={0}", policies.Count);

                // Index 0 is a prompt item, not a policy; the rest of the page treats
                // SelectedIndex 0 as no policy chosen.
                RadComboBoxItem comboItem = new RadComboBoxItem(GetLocalResourceObject(ErrorString.Ddl_SelUnEnrPl.ToString()).ToString());
                ddlPolicies.Items.Add(comboItem);

                // Combo order follows the dictionary's key enumeration order.
                foreach (string policyName in policies.Keys)
                {
                    RadComboBoxItem item = new RadComboBoxItem(policyName);
                    ddlPolicies.Items.Add(item);
                }

                // Hidden at first to match mode index 0, the same rule
                // ddlUnenroll_SelectedIndexChanged applies (picker shown only for index above 0).
                ucSelectScope.ShowPicker = false;
                // A new Policy's dictionary leaves the scope control empty until a policy or
                // objects are chosen.
                ucSelectScope.SetObjects(new UserPasswordSelfServiceCommon.Policy().dicPolicy);

                // Runs only on first load; the button's Enabled value then carries across
                // postbacks in view state.
                ValidateLicense();
            }
            (Session[SpecialSessionKey.UserSelectedSite.ToString()]).ToString();

            Header adminMaster = Master;
            // Marks entry 6 as the selected page on the Admin master.
            adminMaster.SelectedPage = 6;

            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogExit();
        }
        /// <summary>
        /// Two paths: without a cached feature dictionary it checks the session license key and the
        /// numeric feature type; with one it reads the Reset and Certificate statuses directly. Any
        /// Response.Redirect here ends the request.
        /// </summary>
        public void ValidateLicense()
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogEntrace();
            System.Collections.Generic.Dictionary<UserPasswordSelfServiceCommon.LicenseFeatureTypes, UserPasswordSelfServiceCommon.LicenseStatus> dict = (Dictionary<UserPasswordSelfServiceCommon.LicenseFeatureTypes, UserPasswordSelfServiceCommon.LicenseStatus>)
                Session[SpecialSessionKey.LicenseFeatures.ToString()];
            // Unboxing requires the session to already hold an int under SelectedFeatureType.
            int featureType = (int)Session[SpecialSessionKey.SelectedFeatureType.ToString()];
            if (dict == null)
            {
                // A non-empty result from CheckLicense counts as a failure and disables the
                // button, while the page stays open.
                string checkResult = CheckLicense(Session[SpecialSessionKey.LicenseKey.ToString()]);
                if (!string.IsNullOrEmpty(checkResult))
                {
                    btnUnenroll.Enabled = false;
                }

                // When Password mode is not licensed, Certificate is checked before SmartCard; if
                // neither is listed the user stays on this page.
                System.Collections.Generic.List<UserPasswordSelfServiceCommon.FunctionalMode> ftType = UserPasswordSelfServiceCommon.GeneralSettings.GetLicenseFeatureType(featureType);
                if (!ftType.Contains(UserPasswordSelfServiceCommon.FunctionalMode.Password))
                    if (ftType.Contains(UserPasswordSelfServiceCommon.FunctionalMode.Certificate))
                        Response.Redirect("~/LicenseExpired.aspx");
                    else if (ftType.Contains(UserPasswordSelfServiceCommon.FunctionalMode.SmartCard))
                        Response.Redirect("~/LicenseExpired.aspx");
            }
            else
            {
                // Only a dictionary whose single key is Certificate redirects; for example
                // {Certificate, Reset} stays and falls through to the Reset check.
                if (1 == dict.Keys.Count && dict.ContainsKey(UserPasswordSelfServiceCommon.LicenseFeatureTypes.Certificate))
                    Response.Redirect("~/LicenseExpired.aspx");

                // The button is enabled only when Reset is LicenseFound or InTrialPeriod; a
                // dictionary without Reset goes to the licence-expired page.
                if (dict.ContainsKey(UserPasswordSelfServiceCommon.LicenseFeatureTypes.Reset))
                    btnUnenroll.Enabled = dict[UserPasswordSelfServiceCommon.LicenseFeatureTypes.Reset]
                        == UserPasswordSelfServiceCommon.LicenseStatus.LicenseFound
                        || dict[UserPasswordSelfServiceCommon.LicenseFeatureTypes.Reset]
                        == UserPasswordSelfServiceCommon.LicenseStatus.InTrialPeriod;
                else
                    Response.Redirect("~/LicenseExpired.aspx");
            }
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogExit();
        }
        protected void btnUnenroll_Click(object sender, EventArgs e)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogEntrace();
            System.Security.SecureString password = (System.Security.SecureString)Session[SpecialSessionKey.Password.ToString()];
            string strPassword = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetPasswordStringFromSecureString(password);
            // Mode index 0 passes resolvePolicy as true; every other mode passes false.
            AutoUnenrollForPolicy(strPassword, 0 == ddlUnenroll.SelectedIndex);
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogExit();
        }
        /// <summary>
        /// Fetches the policies from the service again instead of using the session copy, so the
        /// task starts from the service's current settings.
        /// </summary>
        public void AutoUnenrollForPolicy(string password, bool resolvePolicy)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogEntrace();
            
            UserPasswordSelfServiceInterface.IUserManagement wcfSrv = (UserPasswordSelfServiceInterface.IUserManagement)Session[SpecialSessionKey.Services.ToString()];
            System.Data.DataTable dtResult = new System.Data.DataTable();
            string xmlPolicyDetails = wcfSrv.GetAllSelfServicePoliciesSettingXML(Session[SpecialSessionKey.UserID.ToString()].ToString(), Session[SpecialSessionKey.UserDomain.ToString()].ToString(), Session[SpecialSessionKey.UserPasswordSelfServiceWebServicePath.ToString()].ToString(), password);
            System.Collections.Generic.Dictionary<string, string> policies = UserPasswordSelfServiceCommon.SelfServicePolicySettings.DictionaryOfResetPolicy(xmlPolicyDetails);

            UserPasswordSelfServiceCommon.SelfServicePolicySettings policy = new UserPasswordSelfServiceCommon.SelfServicePolicySettings();
            // Visible also reads false when the enclosing policyRow cell is hidden, so this early
            // return applies only in mode 0; there, leaving the prompt item selected starts no
            // task and shows nothing.
            if (ddlPolicies.Visible && ddlPolicies.SelectedIndex == 0)
                return;
            // At index 0 the fresh default settings object is used; otherwise the selected
            // policy's stored settings are parsed.
            if (ddlPolicies.SelectedIndex > 0)
                policy = UserPasswordSelfServiceCommon.SelfServicePolicySettings.GetClassFromXElement(policies[ddlPolicies.SelectedItem.Text]);

            // The policy's saved scope is replaced by whatever the scope control holds now,
            // serialized to an XML string by GetUsersList.
            policy.utilizers = GetUsersList();
            string listUtilizer = UserPasswordSelfServiceCommon.SelfServicePolicySettings.GetXElementFromClass(policy);
            // The task is named by the two strings, and its arguments are passed in this order:
            // serialized settings, selected policy name, admin domain, plain password,
            // resolvePolicy. The service returns an integer task ID.
            int taskID = wcfSrv.StartTask("AutoCertificateEnrollment", "ElreVan.PasswordSelfServiceFramework.Enrollments.AutoEnrollment",
                new object[] { listUtilizer, ddlPolicies.SelectedItem != null ? ddlPolicies.SelectedItem.Text : string.Empty, Session[SpecialSessionKey.UserDomain.ToString()].ToString(), password, resolvePolicy });

            // Kept in Session so the ID outlives this request.
            Session[SpecialSessionKey.TaskID.ToString()] = taskID;
            this.radWindow2.NavigateUrl = StringConstants.SelfServicePolicySettingsLoading;
            this.radWindow2.Height = Unit.Parse("550px");
            this.radWindow2.Width = Unit.Parse("510px");
            this.radWindow2.Title = @"Progress";
            // Opens the window on this response only; the next Page_Load sets it hidden again.
            this.radWindow2.VisibleOnPageLoad = true;
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogExit();
        }
        /// <summary>
        /// Wraps the scope control's selected objects in a new Policy and returns its XML form.
        /// </summary>
        private string GetUsersList()
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogEntrace();

            UserPasswordSelfServiceCommon.Policy p = new UserPasswordSelfServiceCommon.Policy();

            p.dicPolicy = ucSelectScope.GetSelectedObjects();
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogExit();
            return p.GetXElementFromClass();
        }
        /// <summary>
        /// Columns come from the first item's keys, skipping ErrorsLoadingDataFromAD, with header
        /// text taken from the strEnrollStatus global resources. Keys that appear only in later
        /// items are ignored. Example: first item {Success:"a", Failed:"b",
        /// ErrorsLoadingDataFromAD:"IncorrectPassword"} gives columns Success and Failed and the
        /// row ["a", GetResources(IncorrectPassword, "b")].
        /// </summary>
        private System.Data.DataTable GetDataTableFromDict(System.Collections.Generic.List<System.Collections.Generic.Dictionary<UserPasswordSelfServiceCommon.ServiceCodes, string>> result)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogEntrace();
            System.Data.DataTable dtResult = new System.Data.DataTable();
            System.Collections.Generic.List<string> codes = new List<string>();
            System.Collections.Generic.List<string> itemResult;
            foreach (System.Collections.Generic.Dictionary<UserPasswordSelfServiceCommon.ServiceCodes, string> item in result)
            {
                itemResult = new List<string>();
                if (dtResult.Columns.Count == 0)
                {
                    foreach (UserPasswordSelfServiceCommon.ServiceCodes key in item.Keys.ToList<UserPasswordSelfServiceCommon.ServiceCodes>())
                    {
                        if (key != UserPasswordSelfServiceCommon.ServiceCodes.ErrorsLoadingDataFromAD)
                        {
                            codes.Add(key.ToString());
                     
                            dtResult.Columns.Add(GetGlobalResourceObject(ErrorString.strEnrollStatus.ToString(), key.ToString()).ToString());
               
                        }
                    }
                }
                foreach (string code in codes)
                {
                    // Always parses, because each entry in codes came from a ServiceCodes value's
                    // ToString.
                    UserPasswordSelfServiceCommon.ServiceCodes key = (UserPasswordSelfServiceCommon.ServiceCodes)Enum.Parse(typeof(UserPasswordSelfServiceCommon.ServiceCodes), code, true);
                   
                    // A missing key yields an empty cell, so every row has exactly codes.Count
                    // cells in column order.
                    if (item.ContainsKey(key))
                        if (key == UserPasswordSelfServiceCommon.ServiceCodes.Failed && item.ContainsKey(UserPasswordSelfServiceCommon.ServiceCodes.ErrorsLoadingDataFromAD))
                        {
                            // The ErrorsLoadingDataFromAD value must be a ServiceCodes name
                            // (matched case-insensitively), or Enum.Parse throws
                            // ArgumentException.
                            UserPasswordSelfServiceCommon.ServiceCodes tempCode = (UserPasswordSelfServiceCommon.ServiceCodes)Enum.Parse(typeof(UserPasswordSelfServiceCommon.ServiceCodes), item[UserPasswordSelfServiceCommon.ServiceCodes.ErrorsLoadingDataFromAD], true);
                            itemResult.Add(GetResources(tempCode, item[UserPasswordSelfServiceCommon.ServiceCodes.Failed]));
                        }
                        else
                            itemResult.Add(item[key]);
                    else
                        itemResult.Add(string.Empty);
                }
                dtResult.Rows.Add(itemResult.ToArray());
            }
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogExit(dtResult.Rows.Count);
            return dtResult;
        }
        /// <summary>
        /// A message of "Unknown" is first replaced by its localized text. Success returns the
        /// message unchanged; IncorrectPassword inserts the message as {0} into the code's resource
        /// format; any other code returns its resource text and drops the message.
        /// </summary>
        private string GetResources(UserPasswordSelfServiceCommon.ServiceCodes code, string message)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogEntrace(code, message);
            string strReturn = string.Empty;

            if (@"Unknown" == message)
                message = this.GetGlobalResourceObject("strEnrollStatus", "Unknown").ToString();
            strReturn = message;

            if (code != UserPasswordSelfServiceCommon.ServiceCodes.Success)
                if (UserPasswordSelfServiceCommon.ServiceCodes.IncorrectPassword == code)
                    strReturn = String.Format(this.GetGlobalResourceObject("strEnrollStatus", code.ToString()).ToString(), message);
                else
                    strReturn = this.GetGlobalResourceObject("strEnrollStatus", code.ToString()).ToString();

            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogExit(strReturn);
            return strReturn;

        }
        /// <summary>
        /// The prompt item clears the scope; a real policy has its settings fetched from the
        /// service, and the scope saved in its utilizers is loaded into the scope control.
        /// </summary>
        protected void ddlPolicies_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogEntrace();

            UserPasswordSelfServiceCommon.Policy p = null;
            if (ddlPolicies.SelectedIndex == 0)
                p = new UserPasswordSelfServiceCommon.Policy();
            else
            {
                UserPasswordSelfServiceInterface.IUserManagement wcfSrv = (UserPasswordSelfServiceInterface.IUserManagement)Session[SpecialSessionKey.Services.ToString()];
                // Reads settings by name and admin domain, unlike Page_Load, which reads all
                // policies with credentials.
                UserPasswordSelfServiceCommon.SelfServicePolicySettings policy1 = UserPasswordSelfServiceCommon.SelfServicePolicySettings.GetClassFromXElement(wcfSrv.GetSelfServiceSettingsXML(ddlPolicies.SelectedItem.Text, Session[SpecialSessionKey.UserDomain.ToString()].ToString()));
                p = UserPasswordSelfServiceCommon.Policy.GetClassFromXElementString(policy1.utilizers);
            }            
            ucSelectScope.SetObjects(p.dicPolicy);
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogExit();
        }
        /// <summary>
        /// Mode 0 shows the policy cell and hides the picker; other modes hide the policy cell and
        /// show the picker. Either way the scope is emptied and no policy stays selected.
        /// </summary>
        protected void ddlUnenroll_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogEntrace();
            ucSelectScope.ShowPicker = ddlUnenroll.SelectedIndex > 0;
            ucSelectScope.SetObjects(new UserPasswordSelfServiceCommon.Policy().dicPolicy);
            policyRow.Visible = ddlUnenroll.SelectedIndex == 0;
            ddlPolicies.SelectedIndex = -1;
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogExit();
        }
        /// <summary>
        /// The client sends an argument whose prefix decides the scope control action; any other
        /// argument is ignored.
        /// </summary>
        protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
        {
            if (e.Argument.StartsWith(StringValue.AddDomains.ToString()))
            {
                this.ucSelectScope.AddDomain();
            }
            else if (e.Argument.StartsWith(StringValue.AddObjects.ToString()))
            {
                this.ucSelectScope.AddToObjectGrid();
            }
        }

    }
}
