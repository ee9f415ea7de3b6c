/*
 * Policy panel for email verification. It holds the time an email verification link stays valid,
 * the primary and secondary sender addresses, and, for each address, whether the default or the
 * alternate mail server is used. It also opens the MailConfiguration popup to edit the
 * verification message. SetSelfServicePolicySettings fills the controls and puts the message
 * dictionaries into Session["mSettings"], which the popup edits. GetSelfServicePolicySettings then
 * reads the controls and that session object back into the policy.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserAccountManager.Admin
{
    public partial class Emailverification : PolicySettings
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void LoadStartUpScript()
        {
            StringBuilder scriptBuilder = new StringBuilder();
            scriptBuilder.Append(" function showEmailVerificationMail() ");
            scriptBuilder.Append(" { ");
            // The popup gets the numeric value of EmailVerification as "xtp", which
            // MailConfiguration turns back into the enum with Enum.Parse.
            scriptBuilder.Append("      var newWindow = window.open('MailConfiguration.aspx?xtp=' + '");
            scriptBuilder.Append(((int)MailConfigurationType.EmailVerification).ToString());
            scriptBuilder.Append("' + '&uid=' + 'LoadNotificationSettings', 'welcome', ");
            scriptBuilder.Append("      'width=550,height=275,titlebar=yes,location=no,menubar=no,scrollbars=1,resizable=0,copyhistory=no,status=0', 'PopupWindow'); ");
            scriptBuilder.Append("      newWindow.focus(); ");
            scriptBuilder.Append("      return true; ");
            scriptBuilder.Append(" } ");
            // Using the control's UniqueID as the key keeps one registration per control instance,
            // and ScriptManager also emits the script during partial postbacks.
            ScriptManager.RegisterStartupScript(this.Page, typeof(Page), this.UniqueID, scriptBuilder.ToString(), true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetSelfServicePolicySettings(SelfServicePolicySettings settings)
        {
            this.rntbValidTime.Value = settings.EmailVerifySettings.UrlValidTime;
            // The settings start from Session["mSettings"] when it is present and otherwise
            // from the parsed default XML; only the email verification dictionary is replaced from
            // the policy.
            MailConfigurationSettings mailConfigurationSettings = (Session["mSettings"] != null) ? (Session["mSettings"] as MailConfigurationSettings) : MailConfigurationSettings.GetClassFromXML(MailConfigurationSettings.GetDefaultSettings());
            mailConfigurationSettings.DicEmailVerification = settings.EmailVerifySettings.DicEmailVerification;
            this.rtbAlterMail.Text = settings.EmailVerifySettings.PrimaryMailId;
            this.rtbSecondary.Text = settings.EmailVerifySettings.SecondaryMailId;
            // Index 0 of each radio list means the default server and index 1 means the alternate
            // one; GetSelfServicePolicySettings uses the same mapping.
            this.rbSmtpPrimary.SelectedIndex = settings.EmailVerifySettings.UseDefaultSMTPForPrimaryMail ? 0 : 1;
            this.rbSmtpSecondary.SelectedIndex = settings.EmailVerifySettings.UseDefaultSMTPForSecondaryMail ? 0 : 1;
            // This must run before the popup opens, because MailConfiguration reads its
            // dictionaries from "mSettings".
            Session["mSettings"] = mailConfigurationSettings;
       }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetSelfServicePolicySettings(SelfServicePolicySettings selfServicePolicySettings, out string localResourceKey)
        {
            bool isCleared = true;
            localResourceKey = string.Empty;
            MailConfigurationSettings mailConfigurationSettings = Session["mSettings"] as MailConfigurationSettings;
            selfServicePolicySettings.EmailVerifySettings.DicEmailVerification = mailConfigurationSettings.DicEmailVerification ;
            int validTime;
            // Text that does not parse as an integer keeps the current policy value. For example,
            // "abc" leaves UrlValidTime unchanged, while "30" sets it to 30.
            validTime = int.TryParse(this.rntbValidTime.Text, out validTime) ? validTime : selfServicePolicySettings.EmailVerifySettings.UrlValidTime;
            selfServicePolicySettings.EmailVerifySettings.UrlValidTime = validTime;
            selfServicePolicySettings.EmailVerifySettings.PrimaryMailId = this.rtbAlterMail.Text;
            selfServicePolicySettings.EmailVerifySettings.SecondaryMailId = this.rtbSecondary.Text;
            selfServicePolicySettings.EmailVerifySettings.UseDefaultSMTPForSecondaryMail = (0 == this.rbSmtpSecondary.SelectedIndex) ? true : false;
            selfServicePolicySettings.EmailVerifySettings.UseDefaultSMTPForPrimaryMail=(0 == this.rbSmtpPrimary.SelectedIndex) ? true :false;

            // The alternate server is looked up only when at least one address uses it, for the
            // domain in Session[Constants.ADMIN_DN]. A null or empty result returns false with the key
            // "ALTERNATE_MAIL_SERVER_NOTFOUND", and the policy object has already been updated by
            // then.
            if (1 == this.rbSmtpSecondary.SelectedIndex || 1 == this.rbSmtpPrimary.SelectedIndex)
            {
                IUserManagement userManagement = (IUserManagement)Session[Constants.AUTHENTICATION_SERVICE_INSTANCE];
                string userAlternateMailServer = userManagement.GetAlternateMailServerSettingsXML(Session[Constants.ADMIN_DN].ToString());
                isCleared = string.IsNullOrEmpty(userAlternateMailServer) ? false : true;
                localResourceKey = isCleared ? string.Empty : "ALTERNATE_MAIL_SERVER_NOTFOUND";
            }
            return isCleared;
        }
    }
}
