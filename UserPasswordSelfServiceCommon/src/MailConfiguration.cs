/*
 * Keeps the subject and body template of each notification e-mail, per language, in eleven
 * dictionaries, one per MailConfigurationType value, each mapping a language key to a two-element
 * array {subject, text}. Entries come in three ways: through AddNewSetting, which takes the type
 * as text; through GetClassFromXML, which parses a flat XML list of setting elements; or through
 * GetDefaultSettings, which builds the built-in "default" entries and returns them already
 * serialized. GetMailSubjectAndText and GetMailContent read a template back, falling back to the
 * "default" key when the requested language is missing. GetXElementFromClass writes every
 * dictionary out in the same XML shape that GetClassFromXML reads, so saving and loading
 * round-trip.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using ElreVan.Utilities;

namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// The member names, not their numeric values, are what the XML "type" attribute stores and
    /// what AddNewSetting, GetClassFromXML and LoadDictionary parse back case-insensitively.
    /// Renaming a member therefore makes stored settings that use the old name fail to load, while
    /// reordering members changes nothing here.
    /// </summary>
    public enum MailConfigurationType
    {
        PasswordChangeNotification,

        ExpiredUserNotification,

        PasswordResetNotification,

        SoonToExpireManagerNotification,

        SoonToExpireUserNotification,

        UnenrolledUsersNotification,

        EnrollmentNotification,

        PolicyModifyNotification,

        HelpDeskResetNotification,

        HelpDeskUnlockNotification,

        EmailVerification
    }
    /// <summary>
    /// Holds one dictionary per notification type, and every method reaches them through the
    /// private fields. A dictionary swapped in through a property setter is therefore the one that
    /// all later reads, writes and serializations use.
    /// </summary>
    [Serializable]
    /// <summary>
    /// Mail configuration settings
    /// </summary>
    public class MailConfigurationSettings
    {
        /// <summary>
        /// Dictionary that holds notifications for reset password. Key : language, Value : {0: mail subject, 1: mail text}
        /// </summary>
        private Dictionary<string, string[]> dicResetPwdNotification = new Dictionary<string, string[]>();

        /// <summary>
        /// Dictionary that holds notifications for change password. Key : language, Value : {0: mail subject, 1: mail text}
        /// </summary>
        private Dictionary<string, string[]> dicChangePwdNotification = new Dictionary<string, string[]>();

        /// <summary>
        /// Dictionary that holds notifications for expired user. Key : language, Value : {0: mail subject, 1: mail text}
        /// </summary>
        private Dictionary<string, string[]> dicExpiredUserNotification = new Dictionary<string, string[]>();

        /// <summary>
        /// Dictionary that holds notifications for soon to expire user. Key : language, Value : {0: mail subject, 1: mail text}
        /// </summary>
        private Dictionary<string, string[]> dicSoonToExpireNotification = new Dictionary<string, string[]>();

        /// <summary>
        /// Dictionary that holds notifications for soon to expire manager user. Key : language, Value : {0: mail subject, 1: mail text}
        /// </summary>
        private Dictionary<string, string[]> dicSoonToExpireManagerNotification = new Dictionary<string, string[]>();

        /// <summary>
        /// Dictionary that holds notifications for unenrolled users. Key : language, Value : {0: mail subject, 1: mail text}
        /// </summary>
        private Dictionary<string, string[]> dicUnenrolledUsersNotification = new Dictionary<string, string[]>();

        /// <summary>
        /// Dictionary that holds notifications for enrollment. Key : language, Value : {0: mail subject, 1: mail text}
        /// </summary>
        private Dictionary<string, string[]> dicEnrollmentNotification = new Dictionary<string, string[]>();

        /// <summary>
        /// Dictionary that holds notifications for policy modification. Key : language, Value : {0: mail subject, 1: mail text}
        /// </summary>
        private Dictionary<string, string[]> dicPolicyModifyNotification = new Dictionary<string, string[]>();

        /// <summary>
        /// Dictionary that holds notifications for help desk reset. Key : language, Value : {0: mail subject, 1: mail text}
        /// </summary>
        private Dictionary<string, string[]> dicHelpDeskResetNotification = new Dictionary<string, string[]>();

        /// <summary>
        /// Dictionary that holds notifications for help desk unlock. Key : language, Value : {0: mail subject, 1: mail text}
        /// </summary>
        private Dictionary<string, string[]> dicHelpDeskUnlockNotification = new Dictionary<string, string[]>();

        /// <summary>
        /// Dictionary that holds notifications for email verification. Key : language, Value : {0: mail subject, 1: mail text}
        /// </summary>
        private Dictionary<string, string[]> dicEmailVerification = new Dictionary<string, string[]>();

        /// <summary>
        /// The getters hand out the live dictionary, so changes a caller makes to it change these
        /// settings. The setters replace it outright, and setting null here makes later adds,
        /// lookups and GetXElementFromClass throw NullReferenceException for that type.
        /// </summary>
        public Dictionary<string, string[]> DicEnrollmentNotification
        {
            get { return dicEnrollmentNotification; }
            set { dicEnrollmentNotification = value; }
        }
        public Dictionary<string, string[]> DicResetPwdNotification
        {
            get { return dicResetPwdNotification; }
            set { dicResetPwdNotification = value; }
        }
        public Dictionary<string, string[]> DicChangePwdNotification
        {
            get { return dicChangePwdNotification; }
            set { dicChangePwdNotification = value; }
        }
        public Dictionary<string, string[]> DicExpiredUserNotification
        {
            get { return dicExpiredUserNotification; }
            set { dicExpiredUserNotification = value; }
        }
        public Dictionary<string, string[]> DicSoonToExpireNotification
        {
            get { return dicSoonToExpireNotification; }
            set { dicSoonToExpireNotification = value; }
        }
        public Dictionary<string, string[]> DicSoonToExpireManagerNotification
        {
            get { return dicSoonToExpireManagerNotification; }
            set { dicSoonToExpireManagerNotification = value; }
        }
        public Dictionary<string, string[]> DicUnenrolledUsersNotification
        {
            get { return dicUnenrolledUsersNotification; }
            set { dicUnenrolledUsersNotification = value; }
        }
        public Dictionary<string, string[]> DicPolicyModifyNotification
        {
            get { return dicPolicyModifyNotification; }
            set { dicPolicyModifyNotification = value; }
        }
        public Dictionary<string, string[]> DicHelpDeskResetNotification
        {
            get { return dicHelpDeskResetNotification; }
            set { dicHelpDeskResetNotification = value; }
        }
        public Dictionary<string, string[]> DicHelpDeskUnlockNotification
        {
            get { return dicHelpDeskUnlockNotification; }
            set { dicHelpDeskUnlockNotification = value; }
        }

        public Dictionary<string, string[]> DicEmailVerification
        {
            get { return dicEmailVerification; }
            set { dicEmailVerification = value; }
        }

        /// <summary>
        /// add new configuration
        /// </summary>
        /// <param name="notificationType">notification type</param>
        /// <param name="language">language</param>
        /// <param name="mailSubject">mail subject</param>
        /// <param name="mailText">mail text</param>
        public void AddNewSetting(string notificationType, string language, string mailSubject, string mailText)
        {
            // Tracing is gated on Constants.isDebugEnabled throughout the class, except in
            // LoadDictionary.
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // Enum.Parse ignores case here, so "passwordresetnotification" selects
            // PasswordResetNotification. An unknown name throws ArgumentException before anything
            // is stored. A numeric string such as "42" parses to an undefined value that falls to
            // the default branch and stores nothing.
            MailConfigurationType mailCfgType = (MailConfigurationType)Enum.Parse(typeof(MailConfigurationType), notificationType, true);
            // Field names do not mirror enum names one to one: SoonToExpireUserNotification goes
            // to dicSoonToExpireNotification and PasswordResetNotification to
            // dicResetPwdNotification.
            switch (mailCfgType)
            {
                case MailConfigurationType.EnrollmentNotification:
                    AddNotificationSetting(language, mailSubject, mailText, dicEnrollmentNotification);
                    break;
                case MailConfigurationType.PasswordChangeNotification:
                    AddNotificationSetting(language, mailSubject, mailText, dicChangePwdNotification);
                    break;
                case MailConfigurationType.ExpiredUserNotification:
                    AddNotificationSetting(language, mailSubject, mailText, dicExpiredUserNotification);
                    break;
                case MailConfigurationType.PasswordResetNotification:
                    AddNotificationSetting(language, mailSubject, mailText, dicResetPwdNotification);
                    break;
                case MailConfigurationType.SoonToExpireManagerNotification:
                    AddNotificationSetting(language, mailSubject, mailText, dicSoonToExpireManagerNotification);
                    break;
                case MailConfigurationType.SoonToExpireUserNotification:
                    AddNotificationSetting(language, mailSubject, mailText, dicSoonToExpireNotification);
                    break;
                case MailConfigurationType.UnenrolledUsersNotification:
                    AddNotificationSetting(language, mailSubject, mailText, dicUnenrolledUsersNotification);
                    break;
                case MailConfigurationType.PolicyModifyNotification:
                    AddNotificationSetting(language, mailSubject, mailText, dicPolicyModifyNotification);
                    break;
                case MailConfigurationType.HelpDeskResetNotification:
                    AddNotificationSetting(language, mailSubject, mailText, dicHelpDeskResetNotification);
                    break;
                case MailConfigurationType.HelpDeskUnlockNotification:
                    AddNotificationSetting(language, mailSubject, mailText, dicHelpDeskUnlockNotification);
                    break;
                case MailConfigurationType.EmailVerification:
                    AddNotificationSetting(language, mailSubject, mailText, dicEmailVerification);
                    break;
                default:
                    break;
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();

        }


        /// <summary>
        /// Get the Mail configuration Setting Dictionary
        /// </summary>
        /// <param name="mailConfigurationType"></param>
        /// <returns></returns>
        public Dictionary<string, string[]> GetMailConfigSettingDictionary(MailConfigurationType mailConfigurationType)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(new object[] { mailConfigurationType });
            // This fresh dictionary is returned only for a value outside the enum. It is detached
            // from the instance, so anything a caller adds to it is lost.
            Dictionary<string, string[]> dictionary = new Dictionary<string, string[]>();
            // Known types return the same dictionary object the class holds, not a copy, so a
            // caller editing the result edits these settings.
            switch (mailConfigurationType)
            {
                case MailConfigurationType.EnrollmentNotification:
                    dictionary = DicEnrollmentNotification;
                    break;
                case MailConfigurationType.PasswordChangeNotification:
                    dictionary = DicChangePwdNotification;
                    break;
                case MailConfigurationType.ExpiredUserNotification:
                    dictionary = DicExpiredUserNotification;
                    break;
                case MailConfigurationType.PasswordResetNotification:
                    dictionary = DicResetPwdNotification;
                    break;
                case MailConfigurationType.SoonToExpireManagerNotification:
                    dictionary = DicSoonToExpireManagerNotification;
                    break;
                case MailConfigurationType.SoonToExpireUserNotification:
                    dictionary = DicSoonToExpireNotification;
                    break;
                case MailConfigurationType.UnenrolledUsersNotification:
                    dictionary = DicUnenrolledUsersNotification;
                    break;
                case MailConfigurationType.PolicyModifyNotification:
                    dictionary = DicPolicyModifyNotification;
                    break;
                case MailConfigurationType.HelpDeskResetNotification:
                    dictionary = DicHelpDeskResetNotification;
                    break;
				case MailConfigurationType.HelpDeskUnlockNotification:
					dictionary = DicHelpDeskUnlockNotification;
					break;
                case MailConfigurationType.EmailVerification:
                    dictionary = DicEmailVerification;
                    break;

            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
            return dictionary;
        }


        /// <summary>
        /// Get Default Settings (Change Password, Reset Password, ...)
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultSettings()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // A fresh instance starts with empty dictionaries, so each Add below with the key
            // "default" cannot collide with an existing key.
            MailConfigurationSettings settingObj = new MailConfigurationSettings();
            #region change password
            string[] notif;
            notif = new string[2];
            // The {n} markers are composite format items. If they are filled with String.Format,
            // the argument list must reach the highest index used: at least two arguments for this
            // subject, while the body uses only {0}.
            notif[0] = "Password {0} - {1} - has been successfully modified.";
            notif[1] = "The password for user {0} has been updated." + Environment.NewLine + "Please, do not reply to this system message.";

            settingObj.dicChangePwdNotification.Add("default", notif);
            #endregion

            #region reset password
            notif = new string[2];
            notif[0] = "Password {0} - {1} - has been reset.";
            notif[1] = "The password for user {0} has been reset for a prior request." + Environment.NewLine +
                        "Please, do not reply to this system message.";
            settingObj.dicResetPwdNotification.Add("default", notif);
            #endregion

            #region notify manager about soon to expire password
            notif = new string[2];
            // {3:D} and {3:t} format the same fourth argument twice, with the long date and short
            // time patterns, so that argument must accept those format strings, as a DateTime
            // does. The body skips {1}, which String.Format allows.
            notif[0] = "Password for your subordinate {0} - {1} - will expire in {2} day(s).";
            notif[1] = "The password for your subordinate {0} will expire in {2} day(s)." + Environment.NewLine +
                        "The expiration date will be {3:D} at {3:t}." + Environment.NewLine +
                        "Please, do not reply to this system message.";
            settingObj.dicSoonToExpireManagerNotification.Add("default", notif);
            #endregion

            #region notify user about soon to expire account
            notif = new string[2];
            // The user variant keeps the manager variant's argument positions: {0} in the subject,
            // {2} for the day count and {3} for the expiry date, with {1} unused. This lets both
            // be filled from one argument list.
            notif[0] = "Your password - {0} - will expire in {2} day(s).";
            notif[1] = "Your password will expire in {2} day(s)." + Environment.NewLine +
                        "The expiration date is {3:D} at {3:t}." + Environment.NewLine +
                        "Please, do not reply to this system message.";
            settingObj.dicSoonToExpireNotification.Add("default", notif);
            #endregion

            #region unenrolled users notification
            notif = new string[2];
            notif[0] = "Your registration is still incomplete.";
            // In the link line, {0} sits in the host position, {1} in the path and {2} in the
            // username query value, in that order.
            notif[1] = "Your registration in Self-Service Password Reset & change (UPSS) is still incomplete." + Environment.NewLine +
                        "Please use http://{0}/{1}?username={2} to finish registration." + Environment.NewLine +
                        "Please, do not reply to this system message.";
            settingObj.dicUnenrolledUsersNotification.Add("default", notif);
            #endregion

            #region enrollment notification
            notif = new string[2];
            notif[0] = "Your registration is complete.";
            notif[1] = "Your registration in Self-Service Password Reset & change (UPSS) is complete." + Environment.NewLine +
                        "You are enrolled by your questions and answers." + Environment.NewLine +
                        "Please, do not reply to this system message.";
            settingObj.dicEnrollmentNotification.Add("default", notif);
            #endregion

            #region help desk reset password
            notif = new string[2];
            // Help-desk templates put the account in {0}, the date in {1} and the help-desk user
            // name in {2}, as the labels in the body show. The subjects use only {0}.
            notif[0] = "Password for user account {0} has been reset";
            notif[1] = "The password for user account {0} has been reset." + Environment.NewLine + Environment.NewLine +
                        "Date: {1}" + Environment.NewLine +
                        "Help Desk username: {2}";
            settingObj.dicHelpDeskResetNotification.Add("default", notif);
            #endregion

            #region help desk unlock account
            notif = new string[2];
            notif[0] = "Account {0} has been unlocked";
            notif[1] = "Account {0} has been unlocked." + Environment.NewLine + Environment.NewLine +
                        "Date: {1}" + Environment.NewLine +
                        "Help Desk username: {2}";
            settingObj.dicHelpDeskUnlockNotification.Add("default", notif);
            #endregion

            //email verification
            notif = new string[2];
            // The body's {0}, {1} and {2} sit next to the address, subject and content labels
            // respectively.
            notif[0] = "Email verification";
            notif[1] = "Hi," + Environment.NewLine +
                        "You are using UPSS SSPR to manage your account and you're asked to verify your email address which is &quot;{0}&quot;." + Environment.NewLine +
                        "Please make sure your password works" + Environment.NewLine +
                        "Verify mail subject: {1}" + Environment.NewLine +
                        "Mail content: {2}" + Environment.NewLine +
                        "If this is you, please feedback.";
            settingObj.dicEmailVerification.Add("default", notif);

            // ExpiredUserNotification and PolicyModifyNotification get no default entry here. They
            // therefore add no setting element to the returned XML, and lookups for them return
            // empty strings unless stored settings supply one.
            string settingsStr = settingObj.GetXElementFromClass();
            if (Constants.isDebugEnabled) Tracer.LogExit();
            return settingsStr;
        }


        /// <summary>
        /// Get Dictionary object from type
        /// </summary>
        /// <param name="mailConfigurationType">type</param>
        /// <returns></returns>
        private Dictionary<string, string[]> GetDictionary(MailConfigurationType mailConfigurationType)
        {
            // Same mapping as GetMailConfigSettingDictionary, but read from the fields directly.
            // GetClassFromXML uses it to decide which dictionary each parsed element goes into.
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // An out-of-range type gets this throw-away dictionary, so GetClassFromXML silently
            // drops an element whose type parses to an undefined numeric value.
            Dictionary<string, string[]> dictionary = new Dictionary<string, string[]>();
            switch (mailConfigurationType)
            {
                case MailConfigurationType.EnrollmentNotification:
                    dictionary = dicEnrollmentNotification;
                    break;
                case MailConfigurationType.PasswordChangeNotification:
                    dictionary = dicChangePwdNotification;
                    break;
                case MailConfigurationType.ExpiredUserNotification:
                    dictionary = dicExpiredUserNotification;
                    break;
                case MailConfigurationType.PasswordResetNotification:
                    dictionary = dicResetPwdNotification;
                    break;
                case MailConfigurationType.SoonToExpireManagerNotification:
                    dictionary = dicSoonToExpireManagerNotification;
                    break;
                case MailConfigurationType.SoonToExpireUserNotification:
                    dictionary = dicSoonToExpireNotification;
                    break;
                case MailConfigurationType.UnenrolledUsersNotification:
                    dictionary = dicUnenrolledUsersNotification;
                    break;
                case MailConfigurationType.PolicyModifyNotification:
                    dictionary = dicPolicyModifyNotification;
                    break;
                case MailConfigurationType.HelpDeskResetNotification:
                    dictionary = dicHelpDeskResetNotification;
                    break;
                case MailConfigurationType.HelpDeskUnlockNotification:
                    dictionary = dicHelpDeskUnlockNotification;
                    break;
                case MailConfigurationType.EmailVerification:
                    dictionary = DicEmailVerification;
                    break;
                default:
                    //Do nothing
                    break;
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
            return dictionary;
        }


        /// <summary>
        /// Get the mail subject and text from type
        /// </summary>
        /// <param name="mailConfigurationType">setting type</param>
        /// <param name="language">language</param>
        /// <param name="subject">out mail subject</param>
        /// <param name="mailText">out mail text</param>
        public void GetMailSubjectAndText(MailConfigurationType mailConfigurationType, string language, out string subject, out string mailText)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // Out parameters must be assigned on every path; these empty strings are what an
            // out-of-range type returns.
            subject = string.Empty;
            mailText = string.Empty;
            // Each enum member needs a case in AddNewSetting, GetMailConfigSettingDictionary,
            // GetDictionary, this switch and GetXElementFromClass. Without one, its templates are
            // silently ignored on that path.
            switch (mailConfigurationType)
            {
                case MailConfigurationType.PasswordChangeNotification:
                    GetMailContent(dicChangePwdNotification, language, out subject, out mailText);
                    break;
                case MailConfigurationType.EnrollmentNotification:
                    GetMailContent(dicEnrollmentNotification, language, out subject, out mailText);
                    break;
                case MailConfigurationType.ExpiredUserNotification:
                    GetMailContent(dicExpiredUserNotification, language, out subject, out mailText);
                    break;
                case MailConfigurationType.PasswordResetNotification:
                    GetMailContent(dicResetPwdNotification, language, out subject, out mailText);
                    break;
                case MailConfigurationType.SoonToExpireManagerNotification:
                    GetMailContent(dicSoonToExpireManagerNotification, language, out subject, out mailText);
                    break;
                case MailConfigurationType.SoonToExpireUserNotification:
                    GetMailContent(dicSoonToExpireNotification, language, out subject, out mailText);
                    break;
                case MailConfigurationType.UnenrolledUsersNotification:
                    GetMailContent(dicUnenrolledUsersNotification, language, out subject, out mailText);
                    break;
                case MailConfigurationType.PolicyModifyNotification:
                    GetMailContent(dicPolicyModifyNotification, language, out subject, out mailText);
                    break;
                case MailConfigurationType.HelpDeskResetNotification:
                    GetMailContent(dicHelpDeskResetNotification, language, out subject, out mailText);
                    break;
				case MailConfigurationType.HelpDeskUnlockNotification:
					GetMailContent(dicHelpDeskUnlockNotification, language, out subject, out mailText);
					break;
                case MailConfigurationType.EmailVerification:
                    GetMailContent(dicEmailVerification, language, out subject, out mailText);
                    break;
                default:
                    //Do nothing
                    break;
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Get Mail subject and text from a dictionary that holds mail contents
        /// </summary>
        /// <param name="dicMailContent">dictionary that holds mail settings</param>
        /// <param name="language">Wanted language</param>
        /// <param name="subject">formated out string</param>
        /// <param name="mailText">formated out string</param>
        public static void GetMailContent(Dictionary<string, string[]> dicMailContent, string language, out string subject, out string mailText)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            subject = string.Empty;
            mailText = string.Empty;
            // Lookup is exact and case-sensitive, since the class's own dictionaries use the
            // default string comparer. With keys "default" and "fr", asking for "fr" returns the
            // French pair, while "FR" or "de" fall back to "default". A null language makes
            // ContainsKey throw ArgumentNullException.
            if (dicMailContent.ContainsKey(language))
            {
                // Index 0 is the subject and index 1 the text. An array shorter than two, which
                // AddNotificationSetting never creates but a caller editing a dictionary directly
                // could, throws IndexOutOfRangeException here.
                subject = dicMailContent[language][0];
                mailText = dicMailContent[language][1];
            }
            else   // if not found specific language, then return default
            {
                // Reassigning the parameter changes only the local copy; the caller's language
                // value is untouched.
                language = "default";
                // When neither the requested language nor "default" is present, both outputs stay
                // empty instead of throwing.
                if (dicMailContent.ContainsKey(language))
                {
                    subject = dicMailContent[language][0];
                    mailText = dicMailContent[language][1];
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Add notification setting
        /// </summary>
        /// <param name="language">language</param>
        /// <param name="mailSubject">mail subject</param>
        /// <param name="mailText">mail text</param>
        /// <param name="dic">dictionary</param>
        private static void AddNotificationSetting(string language, string mailSubject, string mailText, Dictionary<string, string[]> dic)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(new object[] { language });
            // Each call creates its own two-element array, so languages never share an array and
            // replacing one language leaves the others intact.
            string[] notif = new string[2] { mailSubject, mailText };
            // An existing language key is overwritten, so when the same type and language arrive
            // twice the later one wins; for example, two "fr" reset entries leave only the second.
            if (dic.ContainsKey(language))
                dic[language] = notif;
            else
                dic.Add(language, notif);

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Refresh all dictionary configuration settings
        /// </summary>
        private void RefreshDictCongfigurationSettings()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // Clears the dictionaries in place rather than replacing them, so references obtained
            // earlier from the property getters see the emptied contents.
            this.dicChangePwdNotification.Clear();
            this.dicExpiredUserNotification.Clear();
            this.dicResetPwdNotification.Clear();
            this.dicSoonToExpireManagerNotification.Clear();
            this.dicSoonToExpireNotification.Clear();
            this.dicPolicyModifyNotification.Clear();
            this.dicEnrollmentNotification.Clear();
            this.dicUnenrolledUsersNotification.Clear();
            this.dicHelpDeskResetNotification.Clear();
            this.dicHelpDeskUnlockNotification.Clear();
            this.dicEmailVerification.Clear();
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        /// <summary>
        /// Get the xml formated string
        /// </summary>
        /// <returns></returns>
        public string GetXElementFromClass()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // The root is named by mailConfigTitle and holds one flat setting element per (type,
            // language) pair, with no grouping element per type.
            XElement mailConfigXElt = new XElement(mailConfigTitle);
            // Elements come out grouped by type in the order of these calls, and within one type
            // in the dictionary's enumeration order. GetClassFromXML does not depend on either
            // order, except that a repeated (type, language) pair keeps its last occurrence.
            SaveNotficationSetting(this.dicChangePwdNotification, MailConfigurationType.PasswordChangeNotification, mailConfigXElt);
            SaveNotficationSetting(this.dicExpiredUserNotification, MailConfigurationType.ExpiredUserNotification, mailConfigXElt);
            SaveNotficationSetting(this.dicResetPwdNotification, MailConfigurationType.PasswordResetNotification, mailConfigXElt);
            SaveNotficationSetting(this.dicSoonToExpireManagerNotification, MailConfigurationType.SoonToExpireManagerNotification, mailConfigXElt);
            SaveNotficationSetting(this.dicSoonToExpireNotification, MailConfigurationType.SoonToExpireUserNotification, mailConfigXElt);
            SaveNotficationSetting(this.dicUnenrolledUsersNotification, MailConfigurationType.UnenrolledUsersNotification, mailConfigXElt);
            SaveNotficationSetting(this.dicEnrollmentNotification, MailConfigurationType.EnrollmentNotification, mailConfigXElt);
            SaveNotficationSetting(this.dicPolicyModifyNotification, MailConfigurationType.PolicyModifyNotification, mailConfigXElt);
            SaveNotficationSetting(this.dicHelpDeskResetNotification, MailConfigurationType.HelpDeskResetNotification, mailConfigXElt);
			SaveNotficationSetting(this.dicHelpDeskUnlockNotification, MailConfigurationType.HelpDeskUnlockNotification, mailConfigXElt);
            SaveNotficationSetting(this.dicEmailVerification, MailConfigurationType.EmailVerification, mailConfigXElt);
            if (Constants.isDebugEnabled) Tracer.LogExit();
            // ToString returns indented XML text. For a single reset entry this is a
            // MailConfiguration root holding one setting element, whose type attribute is
            // PasswordResetNotification, lang is default, and mailsubject and mailtext hold the
            // two strings.
            return mailConfigXElt.ToString();
        }

        /// <summary>
        /// Save notification to root
        /// </summary>
        /// <param name="dic">notification dictionary</param>
        /// <param name="type">notification type</param>
        /// <param name="root">xml-root</param>
        public static void SaveNotficationSetting(Dictionary<string, string[]> dic, MailConfigurationType type, XElement root)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            XElement tmp;
            // An empty dictionary adds nothing, so a type with no entries leaves no trace in the
            // XML.
            foreach (KeyValuePair<string, string[]> rp in dic)
            {
                // The enum value is written by its member name, which Enum.Parse reads back. A
                // null subject or text makes the XAttribute constructor throw
                // ArgumentNullException, and elements already added to root stay there.
                tmp = new XElement(settingAttribute,
                            new XAttribute(typeAttribute, type),
                            new XAttribute(langAttribute, rp.Key),
                            new XAttribute(subjectAttribute, rp.Value[0]),
                            new XAttribute(mailTextAttribute, rp.Value[1])
                            );
                root.Add(tmp);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Get Class from xml formated string
        /// </summary>
        /// <param name="xmlString">xml-formated string</param>
        /// <returns></returns>
        public static MailConfigurationSettings GetClassFromXML(string xmlString)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // Null or empty input returns this empty instance without any built-in defaults, so
            // lookups on it give empty strings.
            MailConfigurationSettings resetSet = new MailConfigurationSettings();
            if (!string.IsNullOrEmpty(xmlString))
            {
                // Malformed XML throws XmlException out of this method. Parse never returns null,
                // so the following check always passes.
                XElement mailConfig = XElement.Parse(xmlString);
                if (mailConfig != null)
                {
                    // for each reset setting in Mail configuration node
                    foreach (XElement elt in mailConfig.Elements())
                    {
                        // Every child element is read whatever its name, and the root's own name
                        // is not checked. A child missing any of the four attributes throws
                        // NullReferenceException and an unknown type name throws
                        // ArgumentException, and since nothing is caught here the whole load
                        // fails.
                        MailConfigurationType type = (MailConfigurationType)Enum.Parse(typeof(MailConfigurationType), elt.Attribute(typeAttribute).Value, true);
                        // Entries go into the new instance's own dictionaries, which is why the
                        // instance method GetDictionary is called on resetSet.
                        Dictionary<string, string[]> dic = resetSet.GetDictionary(type);

                        string language = elt.Attribute(langAttribute).Value;
                        string subject = elt.Attribute(subjectAttribute).Value;
                        string mailText = elt.Attribute(mailTextAttribute).Value;

                        AddNotificationSetting(language, subject, mailText, dic);
                    }
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
            return resetSet;
        }

        /// <summary>
        /// load dictionary
        /// </summary>
        /// <param name="dic">dictionary</param>
        /// <param name="elt">xml element</param>
        public static void LoadDictionary(Dictionary<string, string[]> dic, XElement elt)
        {
            // Unlike the other methods, this tracing runs whether or not debugging is enabled, and
            // elt.ToString() is evaluated every time. A null elt therefore throws here, before the
            // try.
            Tracer.LogEntrace(new object[] { elt.ToString() });
            try
            {
                // The type is parsed so that an unknown name fails before anything is added. The
                // entry always lands in the dic passed in, whatever type the element names, so the
                // caller must pass the matching dictionary.
                MailConfigurationType type = (MailConfigurationType)Enum.Parse(typeof(MailConfigurationType), elt.Attribute(typeAttribute).Value, true);
                string language = elt.Attribute(langAttribute).Value;
                string subject = elt.Attribute(subjectAttribute).Value;
                string mailText = elt.Attribute(mailTextAttribute).Value;
                AddNotificationSetting(language, subject, mailText, dic);
            }
            catch (Exception exp)
            {
                // Any failure, such as a missing attribute or a bad type name, is logged and
                // swallowed, leaving dic unchanged. Callers cannot tell a skipped element from a
                // loaded one.
                Tracer.LogException(exp);
            }

            Tracer.LogExit();
        }

        #region Constants

        /// <summary>
        /// These names define the XML shape that GetXElementFromClass writes and that
        /// GetClassFromXML and LoadDictionary read. XML names are case-sensitive, so changing one
        /// makes previously saved settings unreadable. Only the root name is public, and the
        /// readers never check it.
        /// </summary>
        public static readonly string mailConfigTitle = "MailConfiguration";
        private static readonly string settingAttribute = "setting";
        private static readonly string typeAttribute = "type";
        private static readonly string langAttribute = "lang";
        private static readonly string subjectAttribute = "mailsubject";
        private static readonly string mailTextAttribute = "mailtext";

        #endregion
    }
}
