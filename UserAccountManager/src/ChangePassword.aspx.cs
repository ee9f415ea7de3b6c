/*
 * Serves the page where a signed-in user changes their own password. OnInit builds the captcha on
 * every request. Page_Load then checks the session and referrer, and on first load checks the
 * license and fills in the instructions. On every load it applies the session's policy settings.
 * Button1_Click checks the three fields and resolves the policy again. It submits the change only
 * if the policy still matches the copy saved in the session. All state moves through Session keys
 * such as UserManagementObj, PolicyClassSettings, ConsumerID, UserGuid, UniqueName and OEMCode, so
 * they must be set before this page is reached.
 */
#region USING REGION
using System;
using ElreVan.Utilities;
using System.Drawing;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Net.Mail;
using UserPasswordSelfServiceCommon;
using System.Collections;
using Telerik.Web.UI;
using ElreVan;
using System.Xml.Linq;
#endregion
namespace UserAccountManager
{
    public partial class ChangePassword : Web
    {
        #region Page Events
        /// <summary>
        /// Runs on every request after OnInit and before Button1_Click. It checks access first,
        /// does the licensing and instruction setup only on the first load, and then applies the
        /// policy settings on every request. A redirect here ends the response, so none of the
        /// later steps run for a rejected request.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected void Page_Load(object sender, EventArgs e)
		{
            if (Constants.isDebugEnabled) Tracer.LogEntrace(Request.Url.ToString());
            // Config.xml is read on every request, and any failure to load it is not caught here.
            System.Xml.Linq.XDocument xdoc = System.Xml.Linq.XDocument.Load(Server.MapPath("Config.xml"));

            bool directLinkAccess = false;
            // A missing element or a value other than true or false throws inside the try. The
            // error is logged and directLinkAccess stays false, so the stricter referrer rule
            // below applies.
            try
            {
                directLinkAccess = bool.Parse(xdoc.Element("Configuration").Element("DirectLinkAccess").Value);
            }
            catch(Exception ex)
            {
                Tracer.LogException(ex);
            }
            string key = Request.QueryString["Username"];
            if (directLinkAccess)
            {
                // With direct link access, a request without a referrer is still let in if it
                // carries the user name in its query string (Username). A username in the session is required either way.
                if (Session[Constants.UserName] == null || (Request.UrlReferrer == null && key == null))
                {
                    // Clears any earlier message so the target page does not show stale text.
                    Session["AuthenticationMessage"] = "";
                    Response.Redirect("~/Home.aspx");
                }
            }
            else
            {
                // Without direct link access, every request needs a referrer, so typing this URL
                // straight into the browser sends the user to Home.aspx.
                if (Session[Constants.UserName] == null || Request.UrlReferrer == null)
                {
                    Session["AuthenticationMessage"] = "";
                    Response.Redirect("~/Home.aspx");
                }
            }
            // The management object from the session is this page's only route to the licensing,
            // settings, policy and password-change calls.
            UserPasswordSelfServiceInterface.IUserManagement userManagement = (UserPasswordSelfServiceInterface.IUserManagement)Session[Constants.MyUserManagement];
            ServiceCodes scode;
            // The license check, the instructions and validateLicense run only on the first load,
            // not on postbacks.
            if (!Page.IsPostBack)
            {
                /* Checks for a valid feature as licensed for the user*/
                LicenseFeatureTypes featureType = LicenseFeatureTypes.SelfService;
                // If the user is not licensed for SelfService, FeatureDisabled hides the form. The
                // return then skips the captcha setup, the master page selection and the hiding of
                // pnlResult.
                bool isValidFeature = userManagement.IsLicensedUser(Session[Constants.DomainName].ToString(), Session[Constants.ScopeDN].ToString(), Session[Constants.ScopeDN].ToString(), featureType, out scode);
                if (!isValidFeature)
                {
                    FeatureDisabled();
                    return;
                }

                // Fills in the instructions before validateLicense runs. validateLicense may hide
                // the whole table, and its result is not used here.
                SetInstruction();
                /* Validates the license*/
                validateLicense();
            }

            // When there are no policy settings in the session, the captcha row, the show-password
            // boxes and the feature redirect in Initialize are all skipped.
            SelfServicePolicySettings _seetings = (SelfServicePolicySettings)Session[Constants.ResolvedPolicy];
            if (_seetings != null)
            {
                // The captcha is found by the ID given in OnInit. Applying the settings again here
                // makes the captcha row follow the current session policy on every request.
                SetCaptchaSettings(_seetings, this.pnlCaptcha.FindControl("RadCaptcha1") as RadCaptcha);
                cbConfirmNewPassword.Visible = _seetings.showPassword;
                cbNewPassword.Visible = _seetings.showPassword;
                cbOldPassword.Visible = _seetings.showPassword;
                // Initialize can redirect away on postbacks too, so the password cannot be changed
                // once the change-password feature is turned off in the general settings.
                GeneralSettings _settings = GeneralSettings.GetClassFromXElement(userManagement.GetGeneralSettingsXML(Session[Constants.ScopeDN].ToString()));
                Initialize(_settings);
            }

            // Marks this page as the selected one in the UserMaster layout.
            UserMaster userMaster = (UserMaster)Master;
            userMaster.SelectedPage = 2;

            // Hidden on every load. Button1_Click runs later in the same request and shows the
            // panel again when it has a message.
            pnlResult.Visible = false;
            if (Constants.isDebugEnabled) Tracer.LogExit(Request.Url.ToString());
        }

        /// <summary>
        /// Code to Disable the feature if diabled by the admin
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void FeatureDisabled()
        {
            // These are the same steps validateLicense uses in its disabled branches: hide the
            // form, show the disabled panel with the FeatureDisable text, and hide the result
            // panel.
            changePwdTable.Visible = false;
            pnlDisable.Visible = true;
            pnlResult.Visible = false;
            lblDisable.Text = GetGlobalResourceObject("Resource1", ServiceCodes.FeatureDisable.ToString()).ToString();       
        }

        /// <summary>
        /// Loads a captcha image
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void OnInit(EventArgs e)
        {
            // The captcha is created in OnInit so that it exists, with the same ID, before
            // postback data is loaded on every request. Its validation in group grpOne and the
            // lookup by "RadCaptcha1" in Page_Load both depend on this.
            RadCaptcha RadCaptcha1 = new RadCaptcha();
            RadCaptcha1.ID = "RadCaptcha1";
            RadCaptcha1.ValidationGroup = "grpOne";
            // Specify the ID of the TextBox control validated by the RadCaptcha control. 
            RadCaptcha1.ValidatedTextBoxID = TextBox1.ID;
            RadCaptcha1.CaptchaImage.RenderImageOnly = true;
            RadCaptcha1.ForeColor = Color.Red;
            RadCaptcha1.ErrorMessage = GetLocalResourceObject("strCaptchaValidationMsg").ToString();
            RadCaptcha1.Attributes.Add("NonSelectable", "True");
            // When the session has no policy settings yet, the captcha keeps the defaults set
            // above.
            SelfServicePolicySettings _seetings = (SelfServicePolicySettings)Session[Constants.ResolvedPolicy];
            if (_seetings != null)
                SetCaptchaSettings(_seetings, RadCaptcha1);
            // The control is added before base.OnInit, so it is already part of pnlCaptcha when
            // the rest of the page lifecycle runs.
            this.pnlCaptcha.Controls.Add(RadCaptcha1);
            base.OnInit(e);
        }

        /// <summary>
        /// Sets the initializations of the change password page
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void Initialize(GeneralSettings settings)
        {
            // Does nothing when ChangePasswordFeature is on. When it is off, it redirects in a
            // fixed order of preference. For example, with SelfUpdatePolicyFeature false and
            // EnrollementFeature true, the user goes to Enroll.aspx. If neither is on, the
            // user goes to Home.aspx.
            if (Constants.isDebugEnabled) Tracer.LogEntrace(settings.ChangePasswordFeature);
            if (!settings.ChangePasswordFeature)
            {
                if (settings.SelfUpdatePolicyFeature)
                    Response.Redirect("SelfUpdate.aspx");                
                else if (settings.EnrollementFeature)
                    Response.Redirect("Enroll.aspx");
                else
                    Response.Redirect("Home.aspx");               
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        #endregion
        
        #region Change Password Events

        /// <summary>
        /// Handles the Change Password Button Click
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected void Button1_Click(object sender, EventArgs e)
        {
            // Runs after Page_Load on a postback from Button1. The order is: empty-field checks,
            // match check, fresh policy lookup, comparison with the session policy, and then
            // either the password change or a redirect.
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // The warning style is the default. It changes to successPanel only when the change
            // succeeds.
            pnlResult.CssClass = "warningPanel";
            ServiceCodes scode;
            
            // Page.IsValid reflects the page's validators, which include the captcha. When it is
            // false nothing is set here, so pnlResult stays hidden as Page_Load left it.
            if (Page.IsValid)
            {
                pnlResult.Visible = true;
                // The fields are checked in order: old, then new, then confirm. Only the first
                // empty one gets a message, and the method returns right away.
                if (string.IsNullOrEmpty(txtOldPassword.Text))
                {
                    lblError.Text = GetLocalResourceObject("strValidateOldPassword").ToString();
                    return;
                }
                else if (string.IsNullOrEmpty(txtNewPassword.Text))
                {
                    lblError.Text = GetLocalResourceObject("strValidateNewPassword").ToString();
                    return;
                }
                else if (string.IsNullOrEmpty(txtCnfrmNewPassword.Text))
                {
                    lblError.Text = GetLocalResourceObject("strValidateConfirmNewPassword").ToString();
                    return;
                }
                // string.Equals here is ordinal and case-sensitive, so "Abc1" and "abc1" count as
                // a mismatch and produce the Error3 message.
                if (txtNewPassword.Text.Equals(txtCnfrmNewPassword.Text))
                {
                    object errorMessages = null;
                    string uniqueName = Session[Constants.UserName].ToString();
                    string consumerID = Session[Constants.ScopeDN].ToString();
                    string userGuid = Session[Constants.DomainName].ToString();
                    UserPasswordSelfServiceInterface.IUserManagement userManagement = (UserPasswordSelfServiceInterface.IUserManagement)Session[Constants.MyUserManagement];
                    SelfServicePolicySettings oldSettings = (SelfServicePolicySettings)Session[Constants.ResolvedPolicy];
                    // The policy is resolved again from the server just before the change. It is
                    // then compared with the copy saved in the session when the user arrived.
                    string policyRecent = userManagement.ResolvePolicyForUser(uniqueName, consumerID, userGuid, out scode);
                    SelfServicePolicySettings recentSettings = SelfServicePolicySettings.GetClassFromXElement(policyRecent);
                    // The password is submitted only while the policy in effect still matches the
                    // one the page was set up with. Any difference sends the user to
                    // Home.aspx, to sign in again instead.
                    if (ComparePolicies(recentSettings,oldSettings))
                    {
                        // Passes the freshly resolved policy XML rather than the session copy,
                        // along with the client address. The success flag, scode and errorMessages
                        // come back from the service.
                        bool returnVal = userManagement.ChangePassword(consumerID, userGuid, policyRecent, uniqueName, txtOldPassword.Text, txtNewPassword.Text, Request.UserHostAddress, ((DropDownList)Master.FindControl("ddlLanguages")).SelectedValue, out scode, out errorMessages);
                        if (Constants.isDebugEnabled) Tracer.Log("Change Password method called for GUID - {0} and Unique Name - {1}", userGuid, uniqueName);
                        if (returnVal == true)
                        {
                            // On success the input table is hidden, so the form cannot be
                            // submitted again from this page view.
                            changePwdTable.Visible = false;
                            lblError.Text = GetLocalResourceObject("_strPasswordSuccessfullyChanged").ToString();
                            pnlResult.CssClass = "successPanel";
                        }
                        if (Constants.isDebugEnabled) Tracer.Log("Change Password method returned with value - {0}", returnVal);
                        // lblError is finally set from GetErrorMessages using the returned
                        // messages and service code, whether or not the change succeeded.
                        lblError.Text = GetErrorMessages(errorMessages, scode);
                    } 
                    else
                    {
                        if (Constants.isDebugEnabled) Tracer.LogExit("Policy Changed");
                        Response.Redirect("Home.aspx");
                    }
                }
                else
                {
                    lblError.Text = GetLocalResourceObject("Error3").ToString();
                    if (Constants.isDebugEnabled) Tracer.Log("The pasowrd and confirm password do not match. Stopping the further code execuiton.");
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Handles the change in checkbox of new password to switch visibility
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected void CBNewPassword_CheckedChanged(object sender, EventArgs e)
        {
            // SingleLine shows the typed text and Password masks it. ASP.NET does not render a
            // Password-mode value back to the browser, so after a postback that switches to
            // Password the box comes back empty.
            if (Constants.isDebugEnabled) Tracer.LogEntrace(cbNewPassword.Checked);
            if (cbNewPassword.Checked)
                txtNewPassword.TextMode = System.Web.UI.WebControls.TextBoxMode.SingleLine;
            else
                txtNewPassword.TextMode = System.Web.UI.WebControls.TextBoxMode.Password;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Handles the change in checkbox of old password to switch visibility
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected void cbOldPassword_CheckedChanged(object sender, EventArgs e)
        {
            // Works the same way as the new-password toggle, but for the old password box.
            if (Constants.isDebugEnabled) Tracer.LogEntrace(cbOldPassword.Checked);
            if (cbOldPassword.Checked)
                txtOldPassword.TextMode = System.Web.UI.WebControls.TextBoxMode.SingleLine;
            else
                txtOldPassword.TextMode = System.Web.UI.WebControls.TextBoxMode.Password;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Handles the change in checkbox of confirm new password to switch visibility
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected void cbConfirmNewPassword_CheckedChanged(object sender, EventArgs e)
        {
            // Works the same way as the new-password toggle, but for the confirmation box.
            if (Constants.isDebugEnabled) Tracer.LogEntrace(cbConfirmNewPassword.Checked);
            if (cbConfirmNewPassword.Checked)
                txtCnfrmNewPassword.TextMode = System.Web.UI.WebControls.TextBoxMode.SingleLine;
            else
                txtCnfrmNewPassword.TextMode = System.Web.UI.WebControls.TextBoxMode.Password;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Handles the Comparision of new and old security policy
        /// </summary>
        /// <param name="recentSettings"></param>
        /// <param name="oldSettings"></param>
        /// <returns>boolean variable for similar or not</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool ComparePolicies(SelfServicePolicySettings recentSettings, SelfServicePolicySettings oldSettings)
        {
            // Turns both policies into XML strings and compares them case-insensitively with the
            // invariant culture. For example, values that differ only as "True" and "true" count
            // as equal. Any other difference, including the order of elements or attributes, makes
            // the policies unequal.
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            bool IsEqual = false;

            string str1 = SelfServicePolicySettings.GetXElementFromClass(recentSettings).ToString();
            string str2 = SelfServicePolicySettings.GetXElementFromClass(oldSettings).ToString();
            if (string.Equals(str1, str2, StringComparison.InvariantCultureIgnoreCase))
                IsEqual = true;
            if (Constants.isDebugEnabled) Tracer.LogExit(IsEqual);
            
            return IsEqual;
        }

        #endregion

        #region Support Methods

        /// <summary>
        /// Sets the captcha settings
        /// </summary>
        /// <param name="selfServiceSettings"></param>
        /// <param name="RadCaptcha1"></param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void SetCaptchaSettings(SelfServicePolicySettings selfServiceSettings, RadCaptcha RadCaptcha1)
        {
            // Called from OnInit on the new control and again from Page_Load on the control found
            // in pnlCaptcha. The row's visibility follows EnableCaptcha.
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            this.rowCaptcha.Visible = selfServiceSettings.EnableCaptcha;
            RadCaptcha1.CaptchaImage.EnableCaptchaAudio = selfServiceSettings.EnableAudioCaptcha;
            // Enum.Parse is case-sensitive, so each policy string must match a Telerik enum member
            // name exactly. A null string or an unknown name throws here, and nothing in this
            // method catches it.
            CaptchaFontWarpFactor fw = (CaptchaFontWarpFactor)Enum.Parse(typeof(CaptchaFontWarpFactor), selfServiceSettings.WarphingLevel);
            RadCaptcha1.CaptchaImage.FontWarp = fw;
            CaptchaLineNoiseLevel cln = (CaptchaLineNoiseLevel)Enum.Parse(typeof(CaptchaLineNoiseLevel), selfServiceSettings.LinenoiseCaptcha);
            RadCaptcha1.CaptchaImage.LineNoise = cln;
            CaptchaBackgroundNoiseLevel bn = (CaptchaBackgroundNoiseLevel)Enum.Parse(typeof(CaptchaBackgroundNoiseLevel), selfServiceSettings.BackNoiseCaptcha);
            RadCaptcha1.CaptchaImage.BackgroundNoise = bn;
            // Sets how many characters the captcha image shows, taken straight from the policy.
            RadCaptcha1.CaptchaImage.TextLength = selfServiceSettings.CharLengthCaptcha;
            if (Constants.isDebugEnabled) Tracer.LogExit("Text Length Character Length Captcha - " + RadCaptcha1.CaptchaImage.TextLength);
        }

        /// <summary>
        /// Sets the instruction of the password complexities
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void SetInstruction()
        {
            // Reads the general settings again for the consumer. cellInstruction is only ever made
            // visible here, never hidden, so when both instructions are off its visibility comes
            // from the markup.
            UserPasswordSelfServiceInterface.IUserManagement userManagement = (UserPasswordSelfServiceInterface.IUserManagement)Session[Constants.MyUserManagement];
            GeneralSettings settings = GeneralSettings.GetClassFromXElement(userManagement.GetGeneralSettingsXML(Session[Constants.ScopeDN].ToString()));

            if (settings.EnablePasswordComplexityInstruction)
            {
                cellInstruction.Visible = true;
                cellComplexityInstruction.Visible = true;
                // The complexity text is built by LoadPasswordPolicyComplexities for the consumer
                // in the session.
                divComplexityInstruction.InnerHtml = LoadPasswordPolicyComplexities(Session[Constants.ScopeDN].ToString());
            }
            else
            {
                cellComplexityInstruction.Visible = false;
            }
            // The special instruction appears only when it is enabled and its text is not empty.
            // An enabled but empty instruction hides its row.
            if (settings.specialInstructions.EnablePasswordChangeInstruction && !string.IsNullOrEmpty(settings.specialInstructions.PasswordChangeSpecialInstruction))
            {
                cellInstruction.Visible = true;
                cellSpecialInstruction.Visible = true;
                divSpecialInstruction.InnerHtml = settings.specialInstructions.PasswordChangeSpecialInstruction;
            }
            else
            {
                cellSpecialInstruction.Visible = false;
            }
        }
        /// <summary>
        /// Validates the license for feature change password
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool validateLicense()
        {
            // Runs the checks in order and returns true only on the valid paths. The checks are:
            // the change-password feature is on, an OEMCode is in the session, and the license
            // result from CheckLicense is acceptable. Every failure hides the form and shows a
            // message in pnlDisable, except a license-info failure, which redirects to Error.aspx.
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            UserPasswordSelfServiceInterface.IUserManagement userManagement = (UserPasswordSelfServiceInterface.IUserManagement)Session[Constants.MyUserManagement];
            GeneralSettings settings = GeneralSettings.GetClassFromXElement(userManagement.GetGeneralSettingsXML(Session[Constants.ScopeDN].ToString()));
            
            bool flag = false;

            if (!settings.ChangePasswordFeature)
            {
                changePwdTable.Visible = false;
                pnlDisable.Visible = true;
                pnlResult.Visible = false;
                lblDisable.Text = GetGlobalResourceObject("Resource1", ServiceCodes.FeatureDisable.ToString()).ToString();
                return flag;
            }
            // With no OEMCode in the session, the feature is shown as disabled before any license
            // call is made.
            if (Session[Constants.MyUserManagement] == null)
            {
                changePwdTable.Visible = false;
                pnlDisable.Visible = true;
                pnlResult.Visible = false;
                lblDisable.Text = GetGlobalResourceObject("Resource1", "FeatureDisable").ToString();
                return flag;
            }
            int instFeaturesCode = settings.InstalledFeaturesCode;
            ServiceCodes scode;
            System.Collections.Generic.Dictionary<LicenseFeatureTypes, LicenseStatus> dict = userManagement.CheckLicense(out scode);
            
            // A null dictionary falls back to two checks: the installed-features code from the
            // general settings, then a local license check.
            if (dict == null)
            {
                // The installed-features code is turned into a list of functional modes.
                // SelfService must be in that list.
                System.Collections.Generic.List<FunctionalMode> lstFeature = GeneralSettings.GetLicenseFeatureType(instFeaturesCode);
                if (!lstFeature.Contains(FunctionalMode.SelfService))
                {
                    changePwdTable.Visible = false;
                    pnlDisable.Visible = true;
                    pnlResult.Visible = false;
                    lblDisable.Text = GetGlobalResourceObject("Resource1", "FeatureDisable").ToString();
                }
                else
                {
                        Basic bs = new Basic();
                        // A non-empty string from Basic.CheckLicense counts as a license problem
                        // and sends the user to Error.aspx. Null or empty means the license is
                        // valid.
                        string licenceInfo = bs.CheckLicense(Session[Constants.MyUserManagement]);
                        if (!string.IsNullOrEmpty(licenceInfo))
                        {
                            Response.Redirect("Error.aspx");
                        }
                        else
                        {
                            flag = true;
                        }
                }
            }
            else
            {
                // Only an entry for SelfService with status Valid passes. For example, a
                // SelfService entry with any other status shows LicensingError, and a dictionary
                // without that key shows FeatureDisable; both return false.
                if (dict.ContainsKey(LicenseFeatureTypes.SelfService))
                {
                    if (dict[LicenseFeatureTypes.SelfService] == LicenseStatus.Valid)
                    {
                        flag = true;
                    }
                    else
                    {
                        changePwdTable.Visible = false;
                        pnlDisable.Visible = true;
                        pnlResult.Visible = false;
                        lblDisable.Text = GetGlobalResourceObject("Resource1", "LicensingError").ToString();
                    }
                }
                else
                {
                    changePwdTable.Visible = false;
                    pnlDisable.Visible = true;
                    pnlResult.Visible = false;
                    lblDisable.Text = GetGlobalResourceObject("Resource1", "FeatureDisable").ToString();
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(flag);
            return flag;
        }
        #endregion
    }
}
