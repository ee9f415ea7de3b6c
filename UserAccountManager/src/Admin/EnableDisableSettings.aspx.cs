/*
 * Lets an administrator turn five self-service features on or off for the signed-in account,
 * loading and saving them through the IUserManagement object kept in session. Page_Load sends
 * visitors without a referrer or session user to the login page, then on first load fills the
 * checkboxes from the stored settings XML and applies license rules that may redirect or disable
 * saving. Save re-reads the stored settings, overwrites only the five feature flags and writes
 * them back with credentials taken from session. Cancel reloads the stored values, discarding
 * unsaved edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ElreVan.Utilities;
using UserPasswordSelfServiceCommon;
using Constants = UserPasswordSelfServiceCommon.Constants;
using ElreVan;
using Telerik.Web.UI;
using ElreVan.ElreVanSystem.Security;
using System.Security;

namespace UserAccountManager.Admin
{
    public partial class EnableDisableSettings : Basic
    {
        #region page_load
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.ToString()); String strMethodAndClassName = Request.Url.ToString();

            // Both a referrer and a session user are required, so opening the page by typing its
            // address also goes to login; Response.Redirect ends the response, so the rest of the
            // method does not run in that case.
            if ((Request.UrlReferrer == null) || (Session["userScopeDN"] == null))
                    Redirect();
            UserPasswordSelfServiceInterface.IUserManagement objUserManagement;

                objUserManagement = (UserPasswordSelfServiceInterface.IUserManagement)Session["userManagementInterface"];

            // Hidden on every request so the saved message appears only on the postback that
            // produced it.
            panelResult.Visible = false;

            Header UaMaster = (Header)this.Master;
            
            UaMaster.SelectedPage = 0;

            // Filling the checkboxes and checking licenses only on first load keeps the user's
            // edits and the Save button state across postbacks.
            if (!IsPostBack)
            {
                    Initialize();
                    ValidateLicense();
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(strMethodAndClassName);
        }
        #endregion
        /// <summary>
        /// Uses cached license features when session holds them; otherwise it falls back to
        /// CheckLicense and the feature list for the master control ID.
        /// </summary>
        private void ValidateLicense()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            Dictionary<LicenseFeatureTypes, LicenseStatus> licFeatures = (Dictionary<LicenseFeatureTypes, LicenseStatus>)Session["licenseStatusInSession"];

            // Session must hold an int here on every call, since the value is unboxed before
            // either branch runs.
            int controlID = (int)Session["InstalledFeaturesCode"];

            if (licFeatures != null)
            {
                // An account licensed for nothing but User is sent to the statistics (WebForm1.aspx).
                if (licFeatures.Keys.Count == 1 && licFeatures.ContainsKey(LicenseFeatureTypes.User))
                    Response.Redirect("WebForm1.aspx");

                if (licFeatures.ContainsKey(LicenseFeatureTypes.UserSettings))
                {
                    // Saving is allowed only while the UserSettings license is Valid or Expiring;
                    // any other status leaves the page viewable but read-only.
                    btSave.Enabled = licFeatures[LicenseFeatureTypes.UserSettings] == LicenseStatus.Valid || licFeatures[LicenseFeatureTypes.UserSettings] == LicenseStatus.Expiring;
                }
                else
                    Response.Redirect("WebForm1.aspx");
            }
            else
            {
                // Any non-empty string returned for the stored license code disables saving.
                string isLicensief = CheckLicense(Session["userManagementInterface"]);
                if (!string.IsNullOrEmpty(isLicensief))
                    btSave.Enabled = false;
                List<UserPasswordSelfServiceCommon.FunctionalMode> features = GeneralSettings.GetLicenseFeatureType(controlID);
                // Without UserSettings, Users sends the visitor to the statistics, otherwise Reporting
                // sends them to Reports; if neither is present, the page stays.
                if (!(features.Contains(FunctionalMode.UserSettings)))
                {
                    if (features.Contains(FunctionalMode.Users))
                        Response.Redirect("WebForm1.aspx");
                    else if (features.Contains(FunctionalMode.Reporting))
                        Response.Redirect("Report/Reports.aspx");
                    
                  }
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        #region Initialize
        
        /// <summary>
        /// Initializeis used to populate UI Controls
        /// </summary>
        private void Initialize()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            UserPasswordSelfServiceInterface.IUserManagement objUserManagement = (UserPasswordSelfServiceInterface.IUserManagement)Session["userManagementInterface"];

            if (Session["userScopeDN"] != null)
            {
                String strGeneralSettings = objUserManagement.GetGeneralSettingsXML(Session["userScopeDN"].ToString());
                GeneralSettings objGeneralSettings = GeneralSettings.GetClassFromXElement(strGeneralSettings);
                cbChangePassword.Checked = objGeneralSettings.ChangePasswordFeature;
                cbPasswordReset.Checked = objGeneralSettings.PasswordResetFeature;
                cbUnlock.Checked = objGeneralSettings.UnlockAccountFeature;
                cbEnroll.Checked = objGeneralSettings.EnrollementFeature;
                cbUserSelfUpdate.Checked = objGeneralSettings.SelfUpdatePolicyFeature;


                if (Constants.isDebugEnabled)
                    Tracer.Log("Change Password: {0}", cbChangePassword.Checked);

                if (Constants.isDebugEnabled)
                    Tracer.Log("Password Reset: {0}", cbPasswordReset.Checked);
                if (Constants.isDebugEnabled)
                    Tracer.Log("Unlock: {0}", cbUnlock.Checked);
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        #endregion 


        #region Redirect
        /// <summary>
        /// Clearing the session drops the login state, and then the requested path and query are
        /// stored so login can return here.
        /// </summary>
        private void Redirect()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            //Store the current URL so that we can return to it after login.

            Session.Clear();
            Session["RedirectURL"] = Request.Url.PathAndQuery;
            if (Constants.isDebugEnabled)
                Tracer.Log("Session cleared and URL stored.");

            if (Constants.isDebugEnabled)
                Tracer.Log("No current session or cookies found. Redirecting to login page");

            Response.Redirect("Login.aspx");
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        #endregion
        #region "Events"

        #region SaveClick
        /// <summary>
        /// Writes the five checkbox states into the current settings and saves them, then shows a
        /// localized confirmation.
        /// </summary>
        protected void btSave_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            // If no management object is in session, nothing is saved and no message is shown.
            if (Session["userManagementInterface"] != null)
            {
                UserPasswordSelfServiceInterface.IUserManagement objUserManagement = (UserPasswordSelfServiceInterface.IUserManagement)Session["userManagementInterface"];
                // The stored settings are read again so that every field other than the five flags
                // is written back unchanged.
                String strGeneralSettings = objUserManagement.GetGeneralSettingsXML(Session["userScopeDN"].ToString());

                SecureString secpwd = (SecureString)Session["servicePassword"];
                 // The session password is turned back into a plain string because the save call
                 // takes it in that form.
                 String base64pwd = SecureStringUtil.GetPasswordStringFromSecureString(secpwd);

                GeneralSettings objGeneralSettings = GeneralSettings.GetClassFromXElement(strGeneralSettings);
                objGeneralSettings.PasswordResetFeature = cbPasswordReset.Checked;
                objGeneralSettings.ChangePasswordFeature = cbChangePassword.Checked;
                objGeneralSettings.UnlockAccountFeature = cbUnlock.Checked;
                objGeneralSettings.EnrollementFeature = cbEnroll.Checked;
                objGeneralSettings.SelfUpdatePolicyFeature = cbUserSelfUpdate.Checked;

                // User, domain and hosted attribute values must all be present in session, because
                // each is converted with ToString.
                objUserManagement.SaveGeneralSettingsXml(UserPasswordSelfServiceCommon.GeneralSettings.GetXElemetFromClass(objGeneralSettings), Session["userScopeDN"].ToString(), Session["serviceAccountName"].ToString(), base64pwd, Session["userDomain"].ToString());

                if (Constants.isDebugEnabled)
                    Tracer.Log("Change Password: {0}", cbChangePassword.Checked);


                if (Constants.isDebugEnabled)
                    Tracer.Log("Password Reset: {0}", cbPasswordReset.Checked);
                if (Constants.isDebugEnabled)
                    Tracer.Log("Unlock: {0}", cbUnlock.Checked);
                if (Constants.isDebugEnabled)
                    Tracer.Log("Enroll: {0}", cbEnroll.Checked);
                if (Constants.isDebugEnabled)
                    Tracer.Log("SelfUpdatePolicy: {0}", cbUserSelfUpdate.Checked);

                panelResult.Visible = true;
                lbResult.Text = GetLocalResourceObject("strEnableDisableSettingMessage").ToString();
                lbResult.Font.Bold = true;

            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();

        }
        #endregion
        #region btCancel

        /// <summary>
        /// Unsaved checkbox changes are discarded by reloading the stored settings, and nothing is
        /// written.
        /// </summary>
        protected void btCancel_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            Initialize();
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        #endregion

        #endregion
    }
}
