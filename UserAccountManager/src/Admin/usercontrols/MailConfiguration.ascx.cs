/*
 * Lets an administrator edit the subject and body of one notification type for each language,
 * where the type is the "xtp" query-string value. On first load the control copies that type's
 * dictionary out of the MailConfigurationSettings in Session["mSettings"] into a working copy in
 * Session["dicCurr"]. It shows the first entry of that copy and registers a client function,
 * ClientCallServer, that sends callback strings to RaiseCallbackEvent. Callbacks either return a
 * language's subject and text to the browser or write edited values into the working copy.
 * BtnOkConfig_Click then stores the working copy on the matching property of the session settings.
 * Session["mSettings"] must already hold a MailConfigurationSettings before this control loads or
 * posts back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using UserPasswordSelfServiceCommon;
using ElreVan.Utilities;
namespace UserAccountManager.Admin.usercontrols
{
    public partial class MailConfiguration : System.Web.UI.UserControl, ICallbackEventHandler
    {
        /// <summary>
        /// Reply text for the current callback, built by RaiseCallbackEvent and its helpers and
        /// handed to the browser by GetCallbackResult.
        /// </summary>
        private string callBackVal = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {

            // Languages and stored values are filled only on the first request; on postbacks the
            // dropdown and text boxes keep their view-state values, so the administrator's edits
            // are not overwritten and the dropdown items are not added twice.
            if(!Page.IsPostBack)
            {
                this.LoadLanguages();
                this.Initialise();
            }
            ClientScriptManager scriptManager = this.Page.ClientScript;
            // The returned script posts the client's "arg" string to RaiseCallbackEvent and passes
            // the result of GetCallbackResult to the client function "funcname".
            String callbackReference = scriptManager.GetCallbackEventReference(this, "arg", "funcname", "");
            String scriptBody = "function ClientCallServer(arg)\n\t" +
                                          "{" +
                                          callbackReference +
                                          "; }\n";
            // This is registered on every request, not only the first, so the callback function
            // also exists on pages rendered after a postback.
            scriptManager.RegisterClientScriptBlock(this.GetType(), "key", scriptBody, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Initialise()
        {
            // Without "xtp" nothing is loaded, and the header and text boxes keep their markup
            // defaults.
            if (Request.QueryString["xtp"] != null)
            {
                // Enum.Parse accepts either a member name or its numeric value; Emailverification
                // opens this page with the numeric value of EmailVerification.
                MailConfigurationType configurationType = (MailConfigurationType)Enum.Parse(typeof(MailConfigurationType), Request.QueryString["xtp"].ToString());
                
                MailConfigurationSettings mailConfigurationSettings = Session["mSettings"] as MailConfigurationSettings;
                Dictionary<string, string[]> dicNotification = new Dictionary<string, string[]>();

                switch (configurationType)
                {
                    case MailConfigurationType.HelpDeskResetNotification:
                        lblHeader.Text = this.GetLocalResourceObject("HELPDESK_USER_RESET_NOTIFY_MAIL").ToString();
                        dicNotification = mailConfigurationSettings.DicHelpDeskResetNotification;
                        break;
                    case MailConfigurationType.HelpDeskUnlockNotification:
                        lblHeader.Text = this.GetLocalResourceObject("HELPDESK_USER_UNLOCK_NOTIFY_MAIL").ToString();
                        dicNotification = mailConfigurationSettings.DicHelpDeskUnlockNotification;
                        break;
                    case MailConfigurationType.EnrollmentNotification:
                        lblHeader.Text = this.GetLocalResourceObject("ENROLLMENT_NOTIFY_MAIL").ToString();
                        dicNotification = mailConfigurationSettings.DicEnrollmentNotification;
                        break;
                    case MailConfigurationType.ExpiredUserNotification:
                        lblHeader.Text = this.GetLocalResourceObject("USERACCOUNTEXPIRY_NOTIFY_MAIL").ToString();
                        dicNotification = mailConfigurationSettings.DicExpiredUserNotification;
                        break;
                    case MailConfigurationType.PasswordResetNotification:
                        lblHeader.Text = this.GetLocalResourceObject("RESETPASSWORD_NOTIFY_MAIL").ToString();
                        dicNotification = mailConfigurationSettings.DicResetPwdNotification;
                        break;
                    case MailConfigurationType.PasswordChangeNotification:
                        lblHeader.Text = this.GetLocalResourceObject("PASSWORDCHANGED_NOTIFY_MAIL").ToString();
                        dicNotification = mailConfigurationSettings.DicChangePwdNotification;
                        break;
                    case MailConfigurationType.SoonToExpireManagerNotification:
                        lblHeader.Text = this.GetLocalResourceObject("SOONTOEXPIREFORMANAGER_NOTIFY_MAIL").ToString();
                        dicNotification = mailConfigurationSettings.DicSoonToExpireManagerNotification;
                        break;
                    case MailConfigurationType.SoonToExpireUserNotification:
                        lblHeader.Text = this.GetLocalResourceObject("SOON_TO_EXPIRE_NOTIFY_MAIL").ToString();
                        dicNotification = mailConfigurationSettings.DicSoonToExpireNotification;
                        break;
                    case MailConfigurationType.UnenrolledUsersNotification:
                        lblHeader.Text = this.GetLocalResourceObject("UNENROLLED_USERS_NOTIFY_MAIL").ToString();
                        dicNotification = mailConfigurationSettings.DicUnenrolledUsersNotification;
                        break;
                    case MailConfigurationType.PolicyModifyNotification:
                        lblHeader.Text = this.GetLocalResourceObject("POLICY_MODIFY_NOTIFY_MAIL").ToString();
                        dicNotification = mailConfigurationSettings.DicPolicyModifyNotification;
                        break;
                    case MailConfigurationType.EmailVerification:
                        lblHeader.Text = "Email Verification";
                        dicNotification = mailConfigurationSettings.DicEmailVerification;
                        break;
                }
                // Edits made through callbacks go into this copy, so the dictionary held by
                // "mSettings" is left unchanged until BtnOkConfig_Click assigns the copy back.
                Session["dicCurr"] = new Dictionary<string, string[]>(dicNotification);
                // This runs after LoadLanguages (see Page_Load), so the language key set here can
                // match an item already in the dropdown.
                this.LoadNotificationSetting(Session["dicCurr"] as Dictionary<string, string[]>);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadNotificationSetting(Dictionary<string, string[]> dicNotificationSettings)
        {
            if(Constants.isDebugEnabled)
                Tracer.LogEntrace();
            
            // Only the first entry in enumeration order is shown, and then the loop breaks. Index
            // 0 of the value holds the subject and index 1 holds the body text. An empty
            // dictionary leaves the controls unchanged.
            foreach(KeyValuePair<string, string[]> kvp in dicNotificationSettings)
            {
                ddlLanguage.SelectedValue = kvp.Key;
                this.tbMailText.Text = kvp.Value[1];
                this.tbSubject.Text = kvp.Value[0];
                break;
            }

            if(Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadLanguages()
        {
            if(Constants.isDebugEnabled)
                Tracer.LogEntrace();
            
            // The display name becomes the item text. The key becomes the item value, and that key
            // is also the dictionary key that callbacks send as the language.
            foreach(KeyValuePair<string, string> entry in GeneralSettings.AllLanguages)
            {
                ListItem listItem = new ListItem();
                listItem.Text = entry.Value;
                listItem.Value = entry.Key;
                ddlLanguage.Items.Add(listItem);
            }

            if(Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Adds or replaces the entry for one language, stored as [subject, text] in the same order
        /// that LoadNotificationSetting and UpdateCallBackValue read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddNewInviteSettings(Dictionary<string, string[]> dicNotification, string language, string mailSubject, string mailText)
        {
            if(Constants.isDebugEnabled)
                Tracer.LogEntrace(language, mailSubject, mailText);
            
            string[] arrNotifyValue = new string[2] { mailSubject, mailText };
            if (dicNotification.ContainsKey(language)) //if already  present in dictionary
            {
                dicNotification[language] = arrNotifyValue;//update value
            }
            else //add new key and value
            {
                dicNotification.Add(language, arrNotifyValue);
            }

            if(Constants.isDebugEnabled)
                Tracer.LogExit();
            // The dictionary is written back to "dicCurr" so that the OK click and later callbacks
            // see the edit.
            Session["dicCurr"] = dicNotification;
        }

        /// <summary>
        /// Appends "subject::::text" for the requested language after the "eventType;" prefix
        /// already in callBackVal. For example, args "en" with ["Hi","Body"] yields
        /// "onload;Hi::::Body". A language with no entry yields "onload;::::", which gives the
        /// client empty fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateCallBackValue(Dictionary<string, string[]> dicNotification, string args)
        {
            if(Constants.isDebugEnabled)
                Tracer.LogEntrace(args);
            
            if (dicNotification.ContainsKey(args)) //if already  present in dictionary
            {
                callBackVal += dicNotification[args][0];//get subject
                callBackVal += "::::" + dicNotification[args][1];//get text
            }
            else
            {
                callBackVal += string.Empty;
                callBackVal += "::::" + string.Empty;
            }
            if(Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void BtnOkConfig_Click(object sender, EventArgs e)
        {
            // currConfig is the working copy filled by callbacks; it is stored on the settings,
            // and "dicCurr" then receives a separate copy for later edits.
            MailConfigurationSettings mailConfigurationSettings = Session["mSettings"] as MailConfigurationSettings;
            Dictionary<string,string[]> currConfig = Session["dicCurr"] as Dictionary<string,string[]>;
            // The notification type is parsed again from the query string, so the OK postback must
            // still carry "xtp".
            switch ((MailConfigurationType)Enum.Parse(typeof(MailConfigurationType), Request.QueryString["xtp"].ToString()))
            {
                case MailConfigurationType.EnrollmentNotification:
                    mailConfigurationSettings.DicEnrollmentNotification = currConfig;
                    break;
                case MailConfigurationType.PasswordChangeNotification:
                    mailConfigurationSettings.DicChangePwdNotification = currConfig;
                    break;
                case MailConfigurationType.ExpiredUserNotification:
                    mailConfigurationSettings.DicExpiredUserNotification = currConfig; 
                    break;
                case MailConfigurationType.PasswordResetNotification:
                    mailConfigurationSettings.DicResetPwdNotification = currConfig;
                    break;
                case MailConfigurationType.SoonToExpireManagerNotification:
                    mailConfigurationSettings.DicSoonToExpireManagerNotification = currConfig;
                    break;
                case MailConfigurationType.SoonToExpireUserNotification:
                    mailConfigurationSettings.DicSoonToExpireNotification = currConfig;
                    break;
                case MailConfigurationType.UnenrolledUsersNotification:
                    mailConfigurationSettings.DicUnenrolledUsersNotification = currConfig;
                    break;
                case MailConfigurationType.PolicyModifyNotification:
                    mailConfigurationSettings.DicPolicyModifyNotification = currConfig;
                    break;
                case MailConfigurationType.HelpDeskResetNotification:
                    mailConfigurationSettings.DicHelpDeskResetNotification = currConfig;
                    break;
                case MailConfigurationType.HelpDeskUnlockNotification:
                    mailConfigurationSettings.DicHelpDeskUnlockNotification = currConfig;
                    break;
                case MailConfigurationType.EmailVerification:
                    mailConfigurationSettings.DicEmailVerification = currConfig;
                    break;
            }
            // Storing the settings back in session is what lets
            // Emailverification.GetSelfServicePolicySettings read the edited email verification
            // text.
            Session["mSettings"] = mailConfigurationSettings;
            Session["dicCurr"] = new Dictionary<string, string[]>(currConfig);
        }

        #region ICallbackEventHandler Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCallbackResult()
        {
            // The callback framework calls this after RaiseCallbackEvent in the same request, so
            // the value returned is the one that method just built.
            return this.callBackVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseCallbackEvent(string arg)
        {
            Dictionary<string, string[]> dicNotification = Session["dicCurr"] as Dictionary<string, string[]>;
            // The expected format is "<prefix>_<eventType>;<language>[;<subject>;<text>]". For
            // example, "btn_okclick;en;Subj;Body" gives eventType "okclick" and stores
            // ["Subj","Body"] under "en". A ';' typed inside the subject or text shifts the later
            // parts, because only parts 1 to 3 are read.
            string[] receivedVal = arg.Split(';');
            string[] eventInfo = receivedVal[0].Split('_');
            string eventType = eventInfo[eventInfo.Length - 1];
            // This resets the reply for each callback and starts it with the event type, so the
            // client can tell which request is being answered; an unknown event type returns just
            // "type;".
            callBackVal = eventType+ ';';
            switch(eventType)
            {
                case "onload":
                    this.UpdateCallBackValue(dicNotification, receivedVal[1]);
                    break;
                case "okclick":
                // Both events add or update the language entry in the working copy.
                case "addinvitenotification":
                    this.AddNewInviteSettings(dicNotification, receivedVal[1], receivedVal[2], receivedVal[3]);
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
