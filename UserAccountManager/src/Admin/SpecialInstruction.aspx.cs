/*
 * Lets an administrator switch on and edit the instructions shown during password reset, password
 * change and enrollment, plus the password-complexity instruction. Page_Load sends visitors who
 * have no remoting object or no referrer to the login page. On the first load, Initialize copies
 * the stored general settings into four checkboxes and three editors, and ValidateLicense decides
 * whether Save is enabled. btnSave_Click reloads the settings, writes the same seven fields back
 * and saves them with the admin's credentials taken from session.
 */
using System;
using System.Security;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using UserPasswordSelfServiceInterface;
using UserPasswordSelfServiceCommon;
using ElreVan.Utilities;
using ElreVan.ElreVanSystem.Security;
using System.Collections.Generic;
namespace UserAccountManager.Admin
{
    public partial class SpecialInstruction : Basic
    {
        #region Events
        #region Page Load
        /// <summary>
        /// Page load events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // A missing referrer means the page was opened directly, and that case is also sent to
            // login.
            if (Session[SessionVariables.RemotingObj.ToString()] == null || null == Request.UrlReferrer)
            {
                // The current path and query are stored in session under ReturnURL before
                // redirecting.
                Session[SessionVariables.ReturnURL.ToString()] = Request.Url.PathAndQuery;
                // Response.Redirect ends the response here, so the rest of Page_Load does not run.
                Response.Redirect("~/Admin/Login.aspx");
            }

            if (!Page.IsPostBack)
            {
                // Initialize runs before ValidateLicense, and both run only on the first load, so
                // postbacks keep the admin's edits instead of reloading the stored values.
                Initialize();
                ValidateLicense();
            }

            // The panel is hidden on every load; btnSave_Click runs after Page_Load and shows it
            // again, so the result appears only on the postback that saved.
            panelResult.Visible = false;

            Header master = (Header)Master;
            // Highlights this page's entry in the Admin master's menu.
            master.SelectedPage = (int)LeftSelectedPage.SPECIAL_INS;
        }

        #endregion

        #region ValidateLicense
        /// <summary>
        /// Validate License
        /// </summary>
        public void ValidateLicense()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            Dictionary<LicenseFeatureTypes, LicenseStatus> licenseStatuses = (Dictionary<LicenseFeatureTypes, LicenseStatus>)Session[SessionVariables.LicenseStatuses.ToString()];
            // The unboxing cast needs this session entry to be present; a missing value throws.
            int LicenseFeatureType = (int)Session[SessionVariables.LicenseFeatureType.ToString()];
            // Without cached statuses, the numeric feature type decides access. Lacking
            // SelfService redirects away; otherwise Save is enabled only when
            // CheckLicense returns an empty message. With cached statuses, Save is enabled only
            // when the ChallengeAndResponse licence is Activated or in Grace, and a dictionary
            // without that key redirects to the expired-licence page.
            if (licenseStatuses == null)
            {
                List<FunctionalMode> featureTypes = GeneralSettings.GetLicenseFeatureType(LicenseFeatureType);
                if (!featureTypes.Contains(FunctionalMode.SelfService))
                    Response.Redirect("~/LicenseExpired.aspx");

                string strMessage = CheckLicense(Session[SessionVariables.UserNameOrgin.ToString()]);
                btnSave.Enabled = string.IsNullOrEmpty(strMessage);

            }
            else if (licenseStatuses.ContainsKey(LicenseFeatureTypes.ChallengeAndResponse))
                btnSave.Enabled = licenseStatuses[LicenseFeatureTypes.ChallengeAndResponse] == LicenseStatus.Activated || licenseStatuses[LicenseFeatureTypes.ChallengeAndResponse] == LicenseStatus.Grace ? true : false;
            else
                Response.Redirect("~/LicenseExpired.aspx");

            if (Constants.isDebugEnabled)
                Tracer.LogExit();


        }
        #endregion

        #region Initialize
        /// <summary>
        /// Load the data
        /// </summary>
	    private void Initialize()
	    {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // Without a remoting object, the controls keep their markup defaults.
            if (Session[SessionVariables.RemotingObj.ToString()] == null)
                return;
            IUserManagement remotingObj = (IUserManagement)Session[SessionVariables.RemotingObj.ToString()];
            GeneralSettings gSettings = GeneralSettings.GetClassFromXElement(remotingObj.GetGeneralSettingsXML(Session[SessionVariables.DomainName.ToString()].ToString()));

            // Each control maps to one settings field, and btnSave_Click writes the same fields
            // back in reverse.
            cbPasswordComplexityInstruction.Checked = gSettings.EnablePasswordComplexityInstruction;
            cbPasswordChange.Checked = gSettings.specialInstructions.EnablePasswordChangeInstruction;
            cbPasswordReset.Checked = gSettings.specialInstructions.EnablePasswordResetInstruction;
            cbEnrollIns.Checked = gSettings.specialInstructions.EnableEnrollInstructions;

            // The editors receive the stored instruction text as their HTML content.
            reChange.Content = gSettings.specialInstructions.PasswordChangeSpecialInstruction;
            reReset.Content = gSettings.specialInstructions.PasswordResetSpecialInstruction;
            reEnroll.Content = gSettings.specialInstructions.EnrollInstruction;

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
	    }
        #endregion

        #region btnSave_Click
        /// <summary>
        /// Save event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // Without a remoting object, nothing is saved and no result panel is shown.
            if (Session[SessionVariables.RemotingObj.ToString()] == null)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogExit(@"~\Login.aspx");
                return;
            }

            IUserManagement remotingObj = (IUserManagement)Session[SessionVariables.RemotingObj.ToString()];
            // The settings are fetched fresh, so fields this page does not edit are saved with
            // their stored values.
            GeneralSettings gSettings = GeneralSettings.GetClassFromXElement(remotingObj.GetGeneralSettingsXML(Session[SessionVariables.DomainName.ToString()].ToString()));

            SecureString passwordSecureString = (SecureString)Session[SessionVariables.PasswordPlain.ToString()];
            // The admin's password is kept in session as a SecureString and turned into a plain
            // string only for the save call.
            string pass = SecureStringUtil.GetPasswordStringFromSecureString(passwordSecureString);

            gSettings.EnablePasswordComplexityInstruction = cbPasswordComplexityInstruction.Checked;

            gSettings.specialInstructions.EnablePasswordResetInstruction = cbPasswordReset.Checked;
            gSettings.specialInstructions.PasswordResetSpecialInstruction = reReset.Content;

            gSettings.specialInstructions.EnablePasswordChangeInstruction = cbPasswordChange.Checked;
            gSettings.specialInstructions.PasswordChangeSpecialInstruction = reChange.Content;

            gSettings.specialInstructions.EnrollInstruction = reEnroll.Content;
            gSettings.specialInstructions.EnableEnrollInstructions = cbEnrollIns.Checked;
            // The settings are serialised back to XML and saved for the session's domain under the
            // admin's login name, password and distinguished name. Each of these session entries
            // must be present, or ToString throws.
            remotingObj.SaveGeneralSettingsXml(GeneralSettings.GetXElemetFromClass(gSettings),
                                               Session[SessionVariables.DomainName.ToString()].ToString(),
                                               Session[SessionVariables.LoginName.ToString()].ToString(),
                                               pass,
                                               Session[SessionVariables.UserDistinguishedName.ToString()].ToString());

            // Shows the result panel that Page_Load hid earlier in this same request.
            panelResult.Visible = true;
            lbResult.Font.Bold = true;

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        #endregion

        #region btnCancel_Click
        protected void btnCancel_Click(object sender, EventArgs e)
        {

        }
        #endregion
        #endregion
    }
}
