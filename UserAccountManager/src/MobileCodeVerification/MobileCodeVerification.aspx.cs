/*
 * Fills the mobile-code mail form from a stored policy-settings object, checks what the
 * administrator typed, and writes the form back into that object. SetSelfServicePolicySettings
 * pushes stored values into the controls and enables the custom SMTP fields only when the default
 * mail server is not used. GetSelfServicePolicySettings copies the controls back, creating the
 * SMTP settings object on demand. ValidatePage reports the first failing rule as a resource key
 * and uses ValidateMail for the user name. The session must hold the management interface and the
 * current language before validation runs, and LoadStartUpScript adds the matching client-side
 * checks.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ElreVan.Utilities;
using ElreVan.ElreVanSystem.Low;
using UserPasswordSelfServiceInterface;
namespace MobileCodeVerification
{
    public partial class MobileCodeVerfication : UserAccountManager.Admin.PolicySettings
    {
        /// <summary>
        /// Page Load event
        /// </summary>
        /// <param name="sender"> Object which triggers the event</param>
        /// <param name="e">Event arguments</param>
        protected void Page_Load(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Sets the Setting page informations
        /// </summary> 
        public override void SetSelfServicePolicySettings(UserPasswordSelfServiceCommon.SelfServicePolicySettings settings)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogEntrace();
            // The checkbox and the enabled state of the SMTP fields come from the same flag, so
            // the custom fields can be edited only when the default server is off.
            cbUseDefaultMailSettings.Checked = settings.mobileCodeSettings.useDefaultSMTPSettings;
            EnableDisableSMTPSettingsState(!settings.mobileCodeSettings.useDefaultSMTPSettings);
            // When the default server is used, the SMTP controls keep whatever they already show;
            // they are not cleared.
            if (!settings.mobileCodeSettings.useDefaultSMTPSettings)
                PopulateSMTPSettings(settings.mobileCodeSettings.smtpSettings);
            // To, subject and body are loaded whichever mail server is chosen.
            tbSubject.Text = settings.mobileCodeSettings.subject;
            tbTo.Text = settings.mobileCodeSettings.to;
            tbBody.Text = settings.mobileCodeSettings.body;
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Sets all SMTP settings in the Page
        /// </summary>
        /// <param name="settings">SMTP settings to show</param>
        private void PopulateSMTPSettings(UserPasswordSelfServiceCommon.MailServerSettings settings)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogEntrace();
            // A null settings object leaves every SMTP control unchanged, as when no custom server
            // has been stored yet.
            if (settings != null)
            {
                IUserManagement UserPasswordSelfService = (IUserManagement)Session[ElreVanUserPasswordSelfServiceInterface.Session.Management.ToString()];
                tbUserName.Text = settings.userName;
                // The stored password is not sent to the browser; the attribute of the password
                // box named after the Password session key is cleared, and a blank box keeps it.
                tbPassword.Attributes.Remove(ElreVanUserPasswordSelfServiceInterface.Session.Password.ToString());
                cbUseSSL.Checked = settings.isSSLEnabled;
                tbSMTPServer.Text = settings.mailServer;
                // The integer port goes into the numeric box, whose value is a nullable double.
                rntbPort.Value = settings.portAddress;
                if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.Log("mail server url is :");
            }
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Enable or disable SMTP settings state
        /// </summary>
        /// <param name="status"></param>
        private void EnableDisableSMTPSettingsState(Boolean status)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogEntrace(status);
            // A true status makes the user, password and server boxes editable; the port cell uses
            // the HTML disabled flag, so it takes the inverted value.
            tbUserName.Enabled = status;
            tbPassword.Enabled = status;
            tbSMTPServer.Enabled = status;
            numericTextBox.Disabled = !status;
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit();
        }


        /// <summary>
        /// validate the mail address
        /// </summary>
        /// <param name="mail"></param>
        /// <returns></returns>
        private Boolean ValidateMail(string mail)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogEntrace(mail);
            Boolean status = false;
            if (mail.Contains('.') && mail.Contains('@'))
            {
                int domainNamePos = mail.LastIndexOf('.');
                int userNamePos = mail.LastIndexOf('@');
                if ((domainNamePos - userNamePos) > 0)
                {
                    status = true;
                }
            }
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit(status);
            return status;
        }

        /// <summary>
        /// Validates this Page
        /// </summary>
        /// <returns>Validation status</returns>        
        private bool ValidatePage(out string localResourceKey)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogEntrace();
            localResourceKey = string.Empty;
            // Only the OTP rule lowers status; every other rule returns at once, so the key of the
            // first failing rule is the one reported.
            Boolean status = true;

            // validating default settings
            IUserManagement UserPasswordSelfService = (IUserManagement)Session[ElreVanUserPasswordSelfServiceInterface.Session.Management.ToString()];
            // The default server settings are read for the session's language before the checkbox
            // is looked at; the Language session entry must be set, since ToString is called on
            // it.
            UserPasswordSelfServiceCommon.MailServerSettings mailServerDefaultSettings = UserPasswordSelfServiceCommon.MailServerSettings.GetClassFromXML(UserPasswordSelfService.GetMailServerSettingsXML((Session[ElreVanUserPasswordSelfServiceInterface.Session.Language.ToString()]).ToString()));
            if (cbUseDefaultMailSettings.Checked)
            {
                // A null result means no default server is configured, so choosing the default
                // server is refused.
                if (mailServerDefaultSettings == null)
                {
                    localResourceKey = UserPasswordSelfServiceCommon.ServiceCodes.DefaultSMTPSettingsNotConfigured.ToString();
                    if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit("Default SMTP settings not configured");
                    return false;
                }
            }
            else
            {
                // A custom server needs a user name and a server name; an empty one is rejected
                // before any other check.
                if (string.IsNullOrEmpty(this.tbUserName.Text) || string.IsNullOrEmpty(this.tbSMTPServer.Text))
                {
                    // error user name is required for own SMTP settings
                    localResourceKey = UserPasswordSelfServiceCommon.ServiceCodes.SMTPServerAndUserNameRequired.ToString();
                    if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit("SMTP Server and User name both opr none are required");
                    return false;
                }
                else if (tbSMTPServer.Text.Contains('[') || tbSMTPServer.Text.Contains(']') || tbUserName.Text.Contains('[') || tbUserName.Text.Contains(']'))
                {
                    // Square brackets are refused in the server and user name, reported with the
                    // same key as the bracket check on the message fields.
                    if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit("Wrong format in SMTP Settings");
                    localResourceKey = "IDS_MC_003".ToString();
                    return false;
                }
            }

            // A non-empty body must name the OTP code placeholder, matched without regard to case,
            // so "Your code: OTPCode" passes. This rule does not return; it sets status false,
            // which skips the later checks and leaves this key as the result.
            if (!string.IsNullOrEmpty(this.tbBody.Text) && !this.tbBody.Text.ToLower().Contains("otpcode"))
            {
                // error OTP Code is required
                localResourceKey = UserPasswordSelfServiceCommon.ServiceCodes.OTPCodeIsRequired.ToString();
                status = false;
            }
            // To, subject and body are all or none: if any one is filled, all three must be, so a
            // To and Subject with an empty Body fails. Only checked while status is still true.
            if (!string.IsNullOrEmpty(this.tbBody.Text) || !string.IsNullOrEmpty(this.tbSubject.Text) || !string.IsNullOrEmpty(this.tbTo.Text))
                if (status)
                    if (string.IsNullOrEmpty(this.tbBody.Text) || string.IsNullOrEmpty(this.tbSubject.Text) || string.IsNullOrEmpty(this.tbTo.Text))
                    {
                        // error all or none of three fiedls(email to, subject and body) is required
                        localResourceKey = UserPasswordSelfServiceCommon.ServiceCodes.AllOrNoneThreeFieldsRequired.ToString();
                        if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit("All or none three fiedls(to, subject and body) is required");
                        return false;
                    }
                    else if (tbBody.Text.Contains('[') || tbBody.Text.Contains(']') || tbSubject.Text.Contains('[') || tbSubject.Text.Contains(']') || tbTo.Text.Contains('[') || tbTo.Text.Contains(']'))
                    {
                        // error special characters [ and ] are not supported
                        if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit("Wrong format in Subject, Body or TO");
                        localResourceKey ="IDS_MC_003";
                        return false;
                    }
            // validate the mail address
            if (!string.IsNullOrEmpty(this.tbUserName.Text))
                if (status)
                {
                    // The user name must look like a mail address. This also runs when the default
                    // server is chosen, as long as the box still holds text.
                    Boolean blValidMail = ValidateMail(this.tbUserName.Text);
                    if (!blValidMail) 
                    {
                        localResourceKey = UserPasswordSelfServiceCommon.ServiceCodes.UserNameNotValid.ToString();
                        if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit("User name is invalid");
                        return false;
                    }
                }
            // The logged key is empty when every rule passed.
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.Log(localResourceKey);
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit(status);
            return status;
        }

        /// <summary>
        /// Reads the settings from this page into the given settings object
        /// </summary>
        public override bool GetSelfServicePolicySettings(UserPasswordSelfServiceCommon.SelfServicePolicySettings settings, out string localResourceKey)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogEntrace();
            // status never changes here, so the method always reports success; the checks live in
            // ValidatePage.
            bool status = true;
            localResourceKey = string.Empty;
            IUserManagement UserPasswordSelfService = (IUserManagement)Session[ElreVanUserPasswordSelfServiceInterface.Session.Management.ToString()];

            // To, subject and body are saved whichever server is chosen.
            settings.mobileCodeSettings.useDefaultSMTPSettings = cbUseDefaultMailSettings.Checked;
            settings.mobileCodeSettings.body = this.tbBody.Text;
            settings.mobileCodeSettings.subject = this.tbSubject.Text;
            settings.mobileCodeSettings.to = this.tbTo.Text;
            // With the default server, stored custom SMTP settings are left as they are, so they
            // are still there if the custom server is chosen again.
            if (!settings.mobileCodeSettings.useDefaultSMTPSettings)
            {
                // Creating the object on demand lets the first switch to a custom server work when
                // none was stored.
                if(settings.mobileCodeSettings.smtpSettings == null)
                    settings.mobileCodeSettings.smtpSettings = new UserPasswordSelfServiceCommon.MailServerSettings();
                settings.mobileCodeSettings.smtpSettings.userName = this.tbUserName.Text;
                // The typed password is stored only as a secure string; a blank box keeps the
                // stored password.
                if (!string.IsNullOrEmpty(this.tbPassword.Text) || settings.mobileCodeSettings.smtpSettings.password == null)
                    settings.mobileCodeSettings.smtpSettings.password = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetSecureStringFromPasswordString(this.tbPassword.Text);
                settings.mobileCodeSettings.smtpSettings.mailServer = this.tbSMTPServer.Text;
                settings.mobileCodeSettings.smtpSettings.isSSLEnabled = this.cbUseSSL.Checked;
                // The nullable port is unwrapped directly, so the port box must hold a value when
                // a custom server is saved.
                settings.mobileCodeSettings.smtpSettings.portAddress = (int)(rntbPort.Value.Value);
            }
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit(status);
            return status;
        }
        /// <summary>
        /// Load startup script
        /// </summary>
        protected override void LoadStartUpScript()
        {
            System.Text.StringBuilder strBldScript = new System.Text.StringBuilder();
            // Adds ValidateWebControl to Page.setValidators alongside the other entries in that
            // list.
            strBldScript.Append("Page.setValidators.push(function(){ return ValidateWebControl(); });");
            strBldScript.Append("if(typeof(" + tbUserName.ClientID + ")=='object'){'" + tbUserName.ClientID + "'.sethtmlEncode('" + tbUserName.ClientID + "')}");
            strBldScript.Append("if(typeof(" + tbPassword.ClientID + ")=='object'){'" + tbPassword.ClientID + "'.sethtmlEncode('" + tbPassword.ClientID + "')}");
            strBldScript.Append("if(typeof(" + tbSMTPServer.ClientID + ")=='object'){'" + tbSMTPServer.ClientID + "'.sethtmlEncode('" + tbSMTPServer.ClientID + "')}");
            strBldScript.Append("if(typeof(" + numericTextBox.ClientID + ")=='object'){'" + numericTextBox.ClientID + "'.sethtmlEncode('" + numericTextBox.ClientID + "')}");
            strBldScript.Append("if(typeof(" + cbUseSSL.ClientID + ")=='object'){'" + cbUseSSL.ClientID + "'.sethtmlEncode('" + cbUseSSL.ClientID + "')}");
            strBldScript.Append("function isFormValid(){if (Page_Validators.length == 0 || (typeof (Page_ClientValidate) == 'function' && Page_ClientValidate())) { }}");
            // ValidateWebControl returns false and moves focus to the user name box or the server
            // box when that box is empty; otherwise it returns true.
            strBldScript.Append("function ValidateWebControl(){var TextBox_tbPassword_tbUserName = document.getElementById('" + this.tbUserName.ClientID + "'); var TextBox_tbPassword_tbSMTPServerName = document.getElementById('" + this.tbSMTPServer.ClientID + "');var flag=true;if ((TextBox_tbPassword_tbUserName.value != '' && TextBox_tbPassword_tbUserName.value != '') && (flag)){var TextBox_tbUserName_tbSMTPServerName = document.getElementById('" + this.tbSMTPServer.ClientID + "');if ((TextBox_tbUserName_tbSMTPServerName.value != '' && TextBox_tbUserName_tbSMTPServerName.value != '')&&(flag)){}else{TextBox_tbUserName_tbSMTPServerName.focus();flag=false;}}else{TextBox_tbPassword_tbUserName.focus();flag=false;}return flag;}");
            // Page_ClientValidate is wrapped so it always validates this page's mobile-code group
            // whatever group it is given. It then finds the first visible validator that fails,
            // adds a popup label if no element named after its control plus _img exists yet, and
            // stops.
            strBldScript.Append("var Page_ClientValidate_Backup=Page_ClientValidate;Page_ClientValidate=function(validationGroup){ validationGroup = '" + UserPasswordSelfServiceCommon.Constants.validationGrp_mobileCodeVerification + "';Page_ClientValidate_Backup(validationGroup);for (var i = 0; i < Page_Validators.length; i++) {var val = Page_Validators[i];if (val.controltovalidate != '' && val.visible == true && ValidatorValidate(val, validationGroup, null) == false) { if (!document.getElementById(val.controltovalidate + '_img'))CreateLabelElementPopupValidator(val.controltovalidate, validationGroup); return;}}};");
            // Keyed by this control's UniqueID and the Page type, so registering again in the same
            // request adds nothing; the final true makes the script manager add the script tags.
            ScriptManager.RegisterStartupScript(this.Page, typeof(System.Web.UI.Page), this.UniqueID, strBldScript.ToString(), true);
        }
    }
}
