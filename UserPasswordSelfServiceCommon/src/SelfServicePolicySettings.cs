/*
 * Holds one password self-service policy as public fields and converts it to and from a single
 * Policy XML element. The element's attributes carry the scalar settings, and its two child
 * elements carry the mail configuration and the email verification settings. GetXElementFromClass
 * writes that element, and GetClassFromXElement reads it back, filling any missing attribute with
 * a fixed default. Several policies are stored together as one string of "[name]xml" pieces.
 * DictionaryOfResetPolicy splits that string into a name-to-XML dictionary,
 * GetStringFromDictOfResetPolicy joins it again, and GetRequiredPolicyElement picks one policy by
 * name. ArrangePolicyByRank and GetMaximumRank parse each stored policy fully, only to read its
 * Rank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using ElreVan.ElreVanSystem.Security;
using System.Security;

namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Settings live in public fields so the static helpers below can fill and read them directly.
    /// Every helper brackets its work with Tracer entry and exit calls, but only when
    /// Constants.isDebugEnabled is set.
    /// </summary>
    [Serializable]
    public class SelfServicePolicySettings
    {
        /// <summary>
        /// Name of the root element that GetXElementFromClass creates. GetClassFromXElement does
        /// not check the root name, so it reads attributes from whatever root element it is given.
        /// </summary>
        private static readonly string titleElt = "Policy";

        //attributes

        private static readonly string policyIdAttr = "policyId";
        /// <summary>
        /// The attribute names below are the persisted format. Renaming one makes previously stored
        /// policies fall back to the default for that setting on the next read.
        /// </summary>
        private static readonly string enableSecQnsAttribute = "enableSecurityQuestions";
        private static readonly string resetLockoutThresholdAttribute = "ResetLockoutThreshold";
        private static readonly string resetLockoutDurationAttribute = "ResetLockoutDuration";
        private static readonly string successfullResetLockTimeAttribute = "SuccessfulResetLockTime";
        private static readonly string unlockWithoutQnsAttribute = "UnlockWithoutQuestions";
        private static readonly string userMustChangePwdAtNxtLogonAttribute = "changePwdAtNextLogon";
        private static readonly string enableOnPwdResetAttribute = "EnabledOnPasswordReset";
        private static readonly string unlockOnPwdResetAttribute = "UnlockOnPasswordReset";
        private static readonly string bgndNoiseLevelAttribute = "BackNoiseCaptcha";
        private static readonly string lineNoiseLevelAttribute = "LinenoiseCaptcha";
        private static readonly string warphingLevelAttribute = "WarphingLevel";
        private static readonly string charLengthAttribute = "CharLengthCaptcha";
        private static readonly string noOfQnsOnResetAttribute = "noOfQnsToAnswerOnReset";
        private static readonly string noOfQnsOnUnlockAttribute = "noOfQnsToAnswerOnUnlock";

        private static readonly string selfUpdateMgmtAttribute = "SelfUpdateElement";
        private static readonly string includeScopeAttribute = "utilizers";
        private static readonly string rankAttribute = "Rank";
        private static readonly string qnsAttribute = "Questions";
        private static readonly string noOfQnsAttribute = "noOfQuestions";
        private static readonly string noOfCustomQnsAttribute = "noOfCustomQuestions";
        private static readonly string customQnMinAnsLengthAttribute = "customQuestionMinAnsLength";
        /// <summary>
        /// The attribute name and the isCaseInSensitive field it maps to are written and read as a
        /// pair, so their wording must stay in step.
        /// </summary>
        private static readonly string isCaseSensitiveAttribute = "isCaseInSensitive";
        private static readonly string allowSameAnsAttribute = "allowSameAnswers";
        private static readonly string showPwdAttribute = "showPassword";

        private static readonly string enableMobileCodeAttribute = "enableMobileCodeVerification";
        private static readonly string mobileCodeToAttribute = "MobileCodeTo";
        private static readonly string mobileCodeSubjectAttribute = "MobileCodeSubject";
        private static readonly string mobileCodeBodyAttribute = "MobileCodeBody";
        private static readonly string useDefaultSmtpAttribute = "UseDefaultSMTPSettings";
        private static readonly string mobileCodeUserNameAttribute = "MobileCodeUserName";
        private static readonly string mobileCodePwdAttribute = "MobileCodePassword";
        private static readonly string mobileCodeSmtpServerAttribute = "MobileCodeSmtpServer";
        private static readonly string mobileCodeSmtpPortAttribute = "MobileCodeSmtpPort";
        private static readonly string mobileCodeSmtpUseSLLAttribute = "MobileCodeSmtpUseSSL";
        private static readonly string selfupdateLayout = "layout";
        private static readonly string enableCaptchaAttribute = "EnableCaptcha";
        private static readonly string enableAudioCaptchaAttribute = "EnableAudioCaptcha";
        /// <summary>
        /// Used only when custom SMTP settings are read and the server attribute is missing.
        /// </summary>
        private static readonly string defaultSmtpServer = "smtp.live.com";
        /// <summary>
        /// One string default shared by the three captcha level fields. It is applied both by the
        /// field initializers and as the parse fallback, so a new object and a policy missing these
        /// attributes agree.
        /// </summary>
        private static readonly string defaultLevelValue = "0-255";
        private static readonly string generalSettingTitle = "generalSettings";
        private static readonly string enablePwdResetNotification = "EnablePasswordResetNotification";
        private static readonly string enablePwdChangeNotification = "EnablePasswordChangeNotification";
        private static readonly string enableUserExpireNotification = "EnableExpireUserNotification";
        private static readonly string enableEnrollmentNotification = "EnableEnrollmentNotification";
        private static readonly string enableSoonToExpireUserNotification = "EnableSoonToExpireUserNotification";
        private static readonly string enableSoonToExpireManagerNotification = "EnableSoonToExpireManagerNotification";
        private static readonly string enableReenroll = "EnableReenroll";
        private static readonly string soonToExpireDays = "SoonToExpireDays";
        private static readonly string soonToExpireDaysForManager = "SoonToExpireManagerDays";
        private static readonly string mailConfigTitle = "MailConfigSettings";

        private static readonly string policyNameAttr = "policyName";

        private static readonly string enableSelectedResetMethods = "EnableSelectedPasswordResetMethods";
        private static readonly string selectedResetMethods = "SelectedResetMethods";
        private static readonly string orderedResetMethods = "OrderedResetMethods";
        private static readonly string noOfResetMethods = "NoOfResetMethods";


        /// <summary>
        /// Field initializers give a freshly constructed policy its defaults. The parse fallbacks
        /// in GetClassFromXElement mostly repeat them, so a change to a default usually has to be
        /// made in both places.
        /// </summary>
        public string policyId = string.Empty;
        public bool enableSecurityQuestions = true; public int ResetLockoutThreshold = 3;
        public int ResetLockoutDuration = 10;
        public int SuccessfulResetLockTime;
        public bool UnlockWithoutQuestions;
        public UserMustChangePasswordAtNextLogon changePwdAtNextLogon;
        public bool EnabledOnPasswordReset;
        public bool UnlockOnPasswordReset;
        public string BackNoiseCaptcha = SelfServicePolicySettings.defaultLevelValue;
        public string LinenoiseCaptcha = SelfServicePolicySettings.defaultLevelValue;
        public string WarphingLevel = SelfServicePolicySettings.defaultLevelValue;
        public int CharLengthCaptcha = 4;
        /// <summary>
        /// Starts at -1 here and also parses as -1 when the attribute is absent.
        /// </summary>
        public int noOfQnsToAnswerOnReset = -1;
        public int noOfQnsToAnswerOnUnlock = -1;
        public bool EnableCaptcha = true;
        public bool EnableAudioCaptcha;
        public string SelfUpdateElement = string.Empty;
        /// <summary>
        /// A new object starts with Rank 1, but a policy string without a Rank attribute parses as
        /// 0. That affects ArrangePolicyByRank and GetMaximumRank.
        /// </summary>
        public string Questions = string.Empty; public int Rank = 1; public string policyName = string.Empty; public string utilizers = string.Empty;
        public string layout = string.Empty;
        public int noOfQuestions = 1; public bool allowSameAnswers = true; public bool showPassword = true; public bool isCaseInSensitive = true;
        public int noOfCustomQuestions;
        public int customQuestionMinAnsLength = 3;

        public bool enableMobileCodeVerification;
        /// <summary>
        /// Created eagerly because both the reader and the writer dereference it without a null
        /// check. Its smtpSettings member is only populated when useDefaultSMTPSettings is false.
        /// </summary>
        public MobileCodeVerificationSettings mobileCodeSettings = new MobileCodeVerificationSettings();

        public bool EnablePasswordResetNotification;
        public bool EnablePasswordChangeNotification;
        public bool EnableExpireUserNotification;
        public bool EnableSoonToExpireUserNotification;
        public bool EnableSoonToExpireManagerNotification;
        public bool EnableEnrollmentNotification;
        public bool EnableReenroll;
       
        /// <summary>
        /// These two day counts use the same values as their parse fallbacks (14 and 4).
        /// </summary>
        public int SoonToExpireDays = 14;
        public int SoonToExpireManagerDays = 4;

        public string MailConfigTitle = string.Empty;
        public string SettingAttribute = string.Empty;
        public string TypeAttribute = string.Empty;
        public string LangAttribute = string.Empty;
        public string SubjectAttribute = string.Empty;
        public string MailTextAttribute = string.Empty;

        /// <summary>
        /// Both objects are replaced wholesale when a policy is parsed, and each is written back as
        /// a child element of the policy.
        /// </summary>
        public MailConfigurationSettings ConfigSettings = new MailConfigurationSettings();
        public EmailVerificationSettings EmailVerifySettings = new EmailVerificationSettings();

        /// <summary>
        /// Parsed leniently: a missing or non-numeric attribute yields 0 instead of throwing.
        /// </summary>
        public int NoOfResetMethods = 1;
        public bool EnableSelectedPasswordResetMethods = true;

       /// <summary>
       /// Maps each reset method to whether it is selected. It is persisted as two
       /// semicolon-separated lists, one giving every method in enumeration order and one giving
       /// only the selected methods.
       /// </summary>
       public Dictionary<PasswordResetMethods, bool> OrderedResetFeatures = new Dictionary<PasswordResetMethods, bool>();


       /// <summary>
       /// Returns null for a null or empty string. Otherwise it builds a new object and overwrites
       /// each field from the matching attribute. Malformed XML, a bool attribute that is not
       /// "true" or "false", a non-numeric int, or an unknown enum name throws rather than falling
       /// back.
       /// </summary>
       public static SelfServicePolicySettings GetClassFromXElement(string strXElement)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();
            SelfServicePolicySettings policySettings = null;
            if (!string.IsNullOrEmpty(strXElement))
            {
                policySettings = new SelfServicePolicySettings();
                XElement xElement = XElement.Parse(strXElement);
                if (xElement != null)
                {
                    // Every read uses the pattern (attribute ?? new XAttribute(name,
                    // default)).Value. The throwaway XAttribute only turns the default into the
                    // same string form as a stored value, so a single Parse call handles both the
                    // present and the missing case.
                    policySettings.enableSecurityQuestions = bool.Parse((xElement.Attribute(enableSecQnsAttribute) ?? new XAttribute(enableSecQnsAttribute, true)).Value);

                    policySettings.policyName = (xElement.Attribute(policyNameAttr) ?? new XAttribute(policyNameAttr, string.Empty)).Value;

                    // Rank falls back to 0 here, not to the field's initial value of 1.
                    policySettings.Rank = int.Parse((xElement.Attribute(rankAttribute) ?? new XAttribute(rankAttribute, 0)).Value);

                    policySettings.ResetLockoutThreshold = int.Parse((xElement.Attribute(resetLockoutThresholdAttribute) ?? new XAttribute(resetLockoutThresholdAttribute, 3)).Value);
                    policySettings.ResetLockoutDuration = int.Parse((xElement.Attribute(resetLockoutDurationAttribute) ?? new XAttribute(resetLockoutDurationAttribute, 10)).Value);
                    policySettings.SuccessfulResetLockTime = int.Parse((xElement.Attribute(successfullResetLockTimeAttribute) ?? new XAttribute(successfullResetLockTimeAttribute, 0)).Value);
                    policySettings.UnlockWithoutQuestions = bool.Parse((xElement.Attribute(unlockWithoutQnsAttribute) ?? new XAttribute(unlockWithoutQnsAttribute, false)).Value);

                    // Enum.Parse is called without ignoreCase, so the stored name must match the
                    // member name's case exactly. GetXElementFromClass writes it in exactly that
                    // form via the enum's ToString.
                    policySettings.changePwdAtNextLogon = (UserMustChangePasswordAtNextLogon)Enum.Parse(typeof(UserMustChangePasswordAtNextLogon), (xElement.Attribute(userMustChangePwdAtNxtLogonAttribute) ?? new XAttribute(userMustChangePwdAtNxtLogonAttribute, UserMustChangePasswordAtNextLogon.Show)).Value);

                    policySettings.EnabledOnPasswordReset = bool.Parse((xElement.Attribute(enableOnPwdResetAttribute) ?? new XAttribute(enableOnPwdResetAttribute, false)).Value);
                    policySettings.UnlockOnPasswordReset = bool.Parse((xElement.Attribute(unlockOnPwdResetAttribute) ?? new XAttribute(unlockOnPwdResetAttribute, false)).Value);

                    // Both question counts fall back to -1 when absent, matching the field
                    // initializers.
                    policySettings.noOfQnsToAnswerOnReset = int.Parse((xElement.Attribute(noOfQnsOnResetAttribute) ?? new XAttribute(noOfQnsOnResetAttribute, -1)).Value);
                    policySettings.noOfQnsToAnswerOnUnlock = int.Parse((xElement.Attribute(noOfQnsOnUnlockAttribute) ?? new XAttribute(noOfQnsOnUnlockAttribute, -1)).Value);


                    policySettings.policyId = (xElement.Attribute(policyIdAttr) ?? new XAttribute(policyIdAttr, string.Empty)).Value;
                    policySettings.Questions = (xElement.Attribute(qnsAttribute) ?? new XAttribute(qnsAttribute, string.Empty)).Value;
                    policySettings.utilizers = (xElement.Attribute(includeScopeAttribute) ?? new XAttribute(includeScopeAttribute, string.Empty)).Value;
                    policySettings.layout = (xElement.Attribute(selfupdateLayout) ?? new XAttribute(selfupdateLayout, string.Empty)).Value;
                    policySettings.SelfUpdateElement = (xElement.Attribute(selfUpdateMgmtAttribute) ?? new XAttribute(selfUpdateMgmtAttribute, string.Empty)).Value;

                    policySettings.isCaseInSensitive = bool.Parse((xElement.Attribute(isCaseSensitiveAttribute) ?? new XAttribute(isCaseSensitiveAttribute, true)).Value);
                    policySettings.allowSameAnswers = bool.Parse((xElement.Attribute(allowSameAnsAttribute) ?? new XAttribute(allowSameAnsAttribute, true)).Value);
                    policySettings.noOfCustomQuestions = int.Parse((xElement.Attribute(noOfCustomQnsAttribute) ?? new XAttribute(noOfCustomQnsAttribute, 0)).Value);

                    policySettings.noOfQuestions = int.Parse((xElement.Attribute(noOfQnsAttribute) ?? new XAttribute(noOfQnsAttribute, 1)).Value);
                    policySettings.customQuestionMinAnsLength = int.Parse((xElement.Attribute(customQnMinAnsLengthAttribute) ?? new XAttribute(customQnMinAnsLengthAttribute, 3)).Value);  
                   
                    policySettings.showPassword = bool.Parse((xElement.Attribute(showPwdAttribute) ?? new XAttribute(showPwdAttribute, true)).Value);
                    // The captcha levels are kept as raw strings and are not validated here.
                    policySettings.BackNoiseCaptcha = (xElement.Attribute(bgndNoiseLevelAttribute) ?? new XAttribute(bgndNoiseLevelAttribute, defaultLevelValue)).Value;
                    policySettings.LinenoiseCaptcha = (xElement.Attribute(lineNoiseLevelAttribute) ?? new XAttribute(lineNoiseLevelAttribute, defaultLevelValue)).Value;
                    policySettings.WarphingLevel = (xElement.Attribute(warphingLevelAttribute) ?? new XAttribute(warphingLevelAttribute, defaultLevelValue)).Value;
                    policySettings.CharLengthCaptcha = int.Parse((xElement.Attribute(charLengthAttribute) ?? new XAttribute(charLengthAttribute, 4)).Value);
                    policySettings.EnableCaptcha = bool.Parse((xElement.Attribute(enableCaptchaAttribute) ?? new XAttribute(enableCaptchaAttribute, false)).Value);
                    policySettings.EnableAudioCaptcha = bool.Parse((xElement.Attribute(enableAudioCaptchaAttribute) ?? new XAttribute(enableAudioCaptchaAttribute, false)).Value);

                    policySettings.mobileCodeSettings.to = (xElement.Attribute(mobileCodeToAttribute) ?? new XAttribute(mobileCodeToAttribute, string.Empty)).Value;
                    policySettings.mobileCodeSettings.subject = (xElement.Attribute(mobileCodeSubjectAttribute) ?? new XAttribute(mobileCodeSubjectAttribute, string.Empty)).Value;
                    policySettings.mobileCodeSettings.body = (xElement.Attribute(mobileCodeBodyAttribute) ?? new XAttribute(mobileCodeBodyAttribute, string.Empty)).Value;
                    // The choice of default or custom SMTP decides whether the five SMTP
                    // attributes below are read at all. With defaults on, smtpSettings stays null
                    // and any stored SMTP attributes are ignored.
                    policySettings.mobileCodeSettings.useDefaultSMTPSettings = bool.Parse((xElement.Attribute(useDefaultSmtpAttribute)??new XAttribute(useDefaultSmtpAttribute,false)).Value);
                    policySettings.mobileCodeSettings.smtpSettings = policySettings.mobileCodeSettings.useDefaultSMTPSettings ? null : new MailServerSettings();

                    if (policySettings.mobileCodeSettings.smtpSettings != null)
                    {
                        policySettings.mobileCodeSettings.smtpSettings.userName = (xElement.Attribute(mobileCodeUserNameAttribute) ?? new XAttribute(mobileCodeUserNameAttribute, string.Empty)).Value;
                        // An absent password attribute yields an empty SecureString instead of
                        // null. A present one is converted by SecureStringUtil, which is the
                        // counterpart of the call used when writing.
                        policySettings.mobileCodeSettings.smtpSettings.password = xElement.Attribute(mobileCodePwdAttribute) != null ? SecureStringUtil.GetSecureStringFromPasswordString(xElement.Attribute(mobileCodePwdAttribute).Value) : new SecureString();
                        policySettings.mobileCodeSettings.smtpSettings.mailServer = (xElement.Attribute(mobileCodeSmtpServerAttribute) ?? new XAttribute(mobileCodeSmtpServerAttribute, defaultSmtpServer)).Value;
                        policySettings.mobileCodeSettings.smtpSettings.isSSLEnabled = bool.Parse((xElement.Attribute(mobileCodeSmtpUseSLLAttribute) ?? new XAttribute(mobileCodeSmtpUseSLLAttribute, true)).Value);
                        // A missing port attribute parses as 0.
                        policySettings.mobileCodeSettings.smtpSettings.portAddress = int.Parse((xElement.Attribute(mobileCodeSmtpPortAttribute) ?? new XAttribute(mobileCodeSmtpPortAttribute, 0)).Value);
                    }

                    policySettings.EnablePasswordResetNotification = bool.Parse((xElement.Attribute(enablePwdResetNotification)??new XAttribute(enablePwdResetNotification,false)).Value);
                    policySettings.EnableEnrollmentNotification = bool.Parse((xElement.Attribute(enableEnrollmentNotification)?? new XAttribute(enableEnrollmentNotification,false)).Value);
                    policySettings.EnablePasswordChangeNotification = bool.Parse((xElement.Attribute(enablePwdChangeNotification)??new XAttribute(enablePwdChangeNotification,false)).Value);
                    policySettings.EnableExpireUserNotification = bool.Parse((xElement.Attribute(enableUserExpireNotification)??new XAttribute(enableUserExpireNotification,false)).Value);
                    policySettings.EnableSoonToExpireUserNotification = bool.Parse((xElement.Attribute(enableSoonToExpireUserNotification)?? new XAttribute(enableSoonToExpireUserNotification,false)).Value);
                    policySettings.EnableSoonToExpireManagerNotification = bool.Parse((xElement.Attribute(enableSoonToExpireManagerNotification)??new XAttribute(enableSoonToExpireManagerNotification,false)).Value);
                    policySettings.SoonToExpireDays = int.Parse((xElement.Attribute(soonToExpireDays)??new XAttribute(soonToExpireDays,14)).Value);
                    policySettings.SoonToExpireManagerDays = int.Parse((xElement.Attribute(soonToExpireDaysForManager)??new XAttribute(soonToExpireDaysForManager,4)).Value);
                    policySettings.EnableReenroll = bool.Parse((xElement.Attribute(enableReenroll) ?? new XAttribute(enableReenroll, false)).Value);


                    // TryParse writes straight into the field, and the conditional then keeps that
                    // value or forces 0. Example: "3" gives 3, while "abc" or a missing attribute
                    // gives 0.
                    policySettings.NoOfResetMethods = int.TryParse(xElement.Attribute(noOfResetMethods) != null ? xElement.Attribute(noOfResetMethods).Value : "0", out policySettings.NoOfResetMethods) ? policySettings.NoOfResetMethods : 0;
                    // Without an OrderedResetMethods attribute the dictionary is left empty, even
                    // if SelectedResetMethods is present.
                    if (xElement.Attribute(orderedResetMethods) != null)
                    {
                        // Example: OrderedResetMethods "A;B;C" with SelectedResetMethods "A;;C"
                        // gives A=true, B=false, C=true. The empty slot that the writer leaves for
                        // B is dropped by RemoveEmptyEntries. Enum.Parse ignores case, but
                        // Contains compares the raw strings exactly. A method name repeated in the
                        // ordered list just overwrites its own entry.
                        string[] selectedMethods = (xElement.Attribute(selectedResetMethods) ?? new XAttribute(selectedResetMethods, string.Empty)).Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string method in xElement.Attribute(orderedResetMethods).Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                            policySettings.OrderedResetFeatures[(PasswordResetMethods)Enum.Parse(typeof(PasswordResetMethods), method, true)] = selectedMethods != null && selectedMethods.Contains(method);
                    }
                    // The fallback is written as true.ToString(), that is "True", which bool.Parse
                    // accepts just like the lowercase "true" that XAttribute writes for bool
                    // values.
                    policySettings.EnableSelectedPasswordResetMethods = bool.Parse((xElement.Attribute(enableSelectedResetMethods) ?? new XAttribute(enableSelectedResetMethods, true.ToString())).Value);



                    // Child elements are dispatched by name. The one named after
                    // MailConfigurationSettings.mailConfigTitle fills ConfigSettings, and every
                    // other child is handed to EmailVerificationSettings, so with several such
                    // children the last one wins. If a child is missing, the defaults from the
                    // field initializers stay.
                    foreach (XElement element in xElement.Elements())
                    {

                        if (element.Name == MailConfigurationSettings.mailConfigTitle)
                        {
                            policySettings.ConfigSettings = MailConfigurationSettings.GetClassFromXML(element.ToString());
                        }
                        else
                        {
                            policySettings.EmailVerifySettings = EmailVerificationSettings.GetClassFromXmString(element.ToString());
                        }
                    }
                }
            }
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
            return policySettings;




        }

        /// <summary>
        /// Returns the policy serialized as one Policy element, or an empty string for null input.
        /// String values reach XAttribute directly, so policyId, policyName and the other plain
        /// string fields must be non-null or the XAttribute constructor throws. mobileCodeSettings
        /// and ConfigSettings must also be set.
        /// </summary>
        public static string GetXElementFromClass(SelfServicePolicySettings selfServicePolicy)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();

            XElement title = new XElement(titleElt);


            // The Policy element created above is simply discarded in this case.
            if (selfServicePolicy == null)
            {
                if (Constants.isDebugEnabled)
                    ElreVan.Utilities.Tracer.LogExit("Returned empty result due invalid input");
                return string.Empty;
            }

            // Bool values passed straight to XAttribute are written lowercase ("true"), while
            // those passed through ToString are written "True". bool.Parse in the reader accepts
            // both forms.
            title.Add(new XAttribute(policyIdAttr, selfServicePolicy.policyId));
            title.Add(new XAttribute(policyNameAttr, selfServicePolicy.policyName));
            title.Add(new XAttribute(enableSecQnsAttribute, selfServicePolicy.enableSecurityQuestions));
            title.Add(new XAttribute(resetLockoutThresholdAttribute, selfServicePolicy.ResetLockoutThreshold));
            title.Add(new XAttribute(resetLockoutDurationAttribute, selfServicePolicy.ResetLockoutDuration));
            title.Add(new XAttribute(successfullResetLockTimeAttribute, selfServicePolicy.SuccessfulResetLockTime));
            title.Add(new XAttribute(unlockWithoutQnsAttribute, selfServicePolicy.UnlockWithoutQuestions));
            // The enum is written as its member name, which the case-sensitive Enum.Parse in the
            // reader expects.
            title.Add(new XAttribute(userMustChangePwdAtNxtLogonAttribute, selfServicePolicy.changePwdAtNextLogon));
            title.Add(new XAttribute(enableOnPwdResetAttribute, selfServicePolicy.EnabledOnPasswordReset));
            title.Add(new XAttribute(unlockOnPwdResetAttribute, selfServicePolicy.UnlockOnPasswordReset));
            title.Add(new XAttribute(bgndNoiseLevelAttribute, selfServicePolicy.BackNoiseCaptcha));
            title.Add(new XAttribute(enableAudioCaptchaAttribute, selfServicePolicy.EnableAudioCaptcha));
            title.Add(new XAttribute(enableCaptchaAttribute, selfServicePolicy.EnableCaptcha));
            title.Add(new XAttribute(lineNoiseLevelAttribute, selfServicePolicy.LinenoiseCaptcha));
            title.Add(new XAttribute(warphingLevelAttribute, selfServicePolicy.WarphingLevel));
            title.Add(new XAttribute(charLengthAttribute, selfServicePolicy.CharLengthCaptcha));
            title.Add(new XAttribute(noOfQnsOnResetAttribute, selfServicePolicy.noOfQnsToAnswerOnReset));
            title.Add(new XAttribute(noOfQnsOnUnlockAttribute, selfServicePolicy.noOfQnsToAnswerOnUnlock));
            title.Add(new XAttribute(selfUpdateMgmtAttribute, selfServicePolicy.SelfUpdateElement));
            title.Add(new XAttribute(includeScopeAttribute, selfServicePolicy.utilizers));
            title.Add(new XAttribute(selfupdateLayout, selfServicePolicy.layout));
            title.Add(new XAttribute(rankAttribute, selfServicePolicy.Rank));
            title.Add(new XAttribute(qnsAttribute, selfServicePolicy.Questions));
            title.Add(new XAttribute(noOfQnsAttribute, selfServicePolicy.noOfQuestions));
            title.Add(new XAttribute(noOfCustomQnsAttribute, selfServicePolicy.noOfCustomQuestions));
            title.Add(new XAttribute(customQnMinAnsLengthAttribute, selfServicePolicy.customQuestionMinAnsLength));
            title.Add(new XAttribute(isCaseSensitiveAttribute, selfServicePolicy.isCaseInSensitive.ToString()));
            title.Add(new XAttribute(allowSameAnsAttribute, selfServicePolicy.allowSameAnswers.ToString()));
            title.Add(new XAttribute(showPwdAttribute, selfServicePolicy.showPassword.ToString()));


            title.Add(new XAttribute(enableReenroll, selfServicePolicy.EnableReenroll));

            title.Add(new XAttribute(enablePwdResetNotification, selfServicePolicy.EnablePasswordResetNotification));

            title.Add(new XAttribute(enablePwdChangeNotification, selfServicePolicy.EnablePasswordChangeNotification));
            title.Add(new XAttribute(enableUserExpireNotification, selfServicePolicy.EnableExpireUserNotification));
            title.Add(new XAttribute(enableEnrollmentNotification, selfServicePolicy.EnableEnrollmentNotification));
            title.Add(new XAttribute(enableSoonToExpireUserNotification, selfServicePolicy.EnableSoonToExpireUserNotification));
            title.Add(new XAttribute(enableSoonToExpireManagerNotification, selfServicePolicy.EnableSoonToExpireManagerNotification));
            title.Add(new XAttribute(soonToExpireDays, selfServicePolicy.SoonToExpireDays));
            title.Add(new XAttribute(soonToExpireDaysForManager, selfServicePolicy.SoonToExpireManagerDays));  


            // The mobile-code strings are guarded because a null value would make the XAttribute
            // constructor throw. Null and empty both become an empty attribute.
            title.Add(new XAttribute(mobileCodeToAttribute, !string.IsNullOrEmpty(selfServicePolicy.mobileCodeSettings.to) ? selfServicePolicy.mobileCodeSettings.to : string.Empty));
            title.Add(new XAttribute(mobileCodeSubjectAttribute, !string.IsNullOrEmpty(selfServicePolicy.mobileCodeSettings.subject) ? selfServicePolicy.mobileCodeSettings.subject : string.Empty));
            title.Add(new XAttribute(mobileCodeBodyAttribute, !string.IsNullOrEmpty(selfServicePolicy.mobileCodeSettings.body) ? selfServicePolicy.mobileCodeSettings.body : string.Empty));
            title.Add(new XAttribute(useDefaultSmtpAttribute, selfServicePolicy.mobileCodeSettings.useDefaultSMTPSettings.ToString()));

            // Two parallel lists keep every method in dictionary enumeration order, while
            // enabledMethods holds a blank for each unselected one. Example: {A:true, B:false,
            // C:true} writes "A;B;C" and "A;;C".
            List<string> orderedMethods = new List<string>();
            List<string> enabledMethods = new List<string>();
            foreach (KeyValuePair<PasswordResetMethods, bool> method in selfServicePolicy.OrderedResetFeatures)
            {
                orderedMethods.Add(method.Key.ToString());
                enabledMethods.Add(method.Value ? method.Key.ToString() : string.Empty);
            }
            title.Add(new XAttribute(orderedResetMethods, string.Join(";", orderedMethods.ToArray())));
            title.Add(new XAttribute(selectedResetMethods, string.Join(";", enabledMethods.ToArray())));
            title.Add(new XAttribute(noOfResetMethods, selfServicePolicy.NoOfResetMethods));
            title.Add(new XAttribute(enableSelectedResetMethods,selfServicePolicy.EnableSelectedPasswordResetMethods));  

            // The SMTP attributes are written only when custom SMTP is chosen, and in that case
            // smtpSettings must be non-null. This mirrors the reader, which creates smtpSettings
            // only for this case.
            if (!selfServicePolicy.mobileCodeSettings.useDefaultSMTPSettings)
            {
                title.Add(new XAttribute(mobileCodeUserNameAttribute, selfServicePolicy.mobileCodeSettings.smtpSettings.userName));
                title.Add(new XAttribute(mobileCodePwdAttribute, SecureStringUtil.GetPasswordStringFromSecureString(selfServicePolicy.mobileCodeSettings.smtpSettings.password)));
                title.Add(new XAttribute(mobileCodeSmtpServerAttribute, selfServicePolicy.mobileCodeSettings.smtpSettings.mailServer));
                title.Add(new XAttribute(mobileCodeSmtpPortAttribute, selfServicePolicy.mobileCodeSettings.smtpSettings.portAddress));
                title.Add(new XAttribute(mobileCodeSmtpUseSLLAttribute, selfServicePolicy.mobileCodeSettings.smtpSettings.isSSLEnabled.ToString()));
            }

            // The two nested helpers return XML strings that are parsed back into elements so they
            // can be attached as children. Their element names are what GetClassFromXElement uses
            // to tell them apart.
            title.Add(XElement.Parse(selfServicePolicy.ConfigSettings.GetXElementFromClass()));
            title.Add(XElement.Parse(EmailVerificationSettings.GetXmlStringFromClass(selfServicePolicy.EmailVerifySettings)));

            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();

            return title.ToString();
        }

        /// <summary>
        /// setOfPolicy is either an object[] of policies or a single policy. Each item's ToString
        /// must look like "[name]xml". Example: "[Default]&lt;Policy ... /&gt;" gives the name
        /// "Default" and the XML "&lt;Policy ... /&gt;". Returns the parsed XML of the first
        /// case-insensitive name match, or null when setOfPolicy is null or nothing matches.
        /// </summary>
        public static XElement GetRequiredPolicyElement(object setOfPolicy, string reqPolicyName)
        {

            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();

            XElement reqElement = null;

            if (setOfPolicy != null)
            {
                object[] policies = setOfPolicy as object[];

                string elrevanPolicy = string.Empty; string OtherPolicySettings = string.Empty; string policyName = string.Empty;
                if (policies != null) // Multiple policy
                {
                    foreach (object policy in policies)
                    {
                        elrevanPolicy = policy.ToString();
                        // Everything after the first ']' is the policy XML.
                        OtherPolicySettings = elrevanPolicy.Substring(elrevanPolicy.IndexOf(']') + 1);
                        // The name is the text between the first character (assumed to be '[') and
                        // the first ']'. An item without any ']' makes IndexOf return -1, and
                        // Remove(-1) then throws ArgumentOutOfRangeException.
                        policyName = elrevanPolicy.Remove(elrevanPolicy.IndexOf(']')).Substring(1);
                        // reqPolicyName is dereferenced here, so a null name throws as soon as
                        // there is a policy to compare.
                        if (reqPolicyName.Equals(policyName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            reqElement = XElement.Parse(OtherPolicySettings);
                            // Stops at the first match, so a later policy with the same name is
                            // never returned.
                            break;
                        }
                    }
                }
                else // Single policy
                {
                    elrevanPolicy = setOfPolicy.ToString();
                    OtherPolicySettings = elrevanPolicy.Substring(elrevanPolicy.IndexOf(']') + 1);
                    policyName = elrevanPolicy.Remove(elrevanPolicy.IndexOf(']')).Substring(1);
                    if (reqPolicyName.Equals(policyName, StringComparison.InvariantCultureIgnoreCase))
                        reqElement = XElement.Parse(OtherPolicySettings);
                }
            }
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
            return reqElement;
        }

        /// <summary>
        /// Splits the combined "[name]xml[name]xml" string into a name-to-XML dictionary. Example:
        /// "[A]&lt;x/&gt;[B]&lt;y/&gt;" gives {A:"&lt;x/&gt;", B:"&lt;y/&gt;"}. A null or empty
        /// string gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> DictionaryOfResetPolicy(string policies)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(policies);
            Dictionary<string, string> PolicyDictionary = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(policies))
            {
                // Index 0 holds whatever came before the first '[' and is skipped by starting the
                // loop at 1.
                string[] policyWise = policies.Split('[');
                string[] policyNameWithSettings;
                for (int i = 1; i < policyWise.Length; i++)
                {
                    // Only the first two ']'-separated parts are used, so a ']' inside the
                    // settings cuts the XML short. A piece with no ']' throws
                    // IndexOutOfRangeException at [1].
                    policyNameWithSettings = policyWise[i].Split(']');
                    // Add throws ArgumentException on a duplicate policy name, exactly as written
                    // (this comparison is case-sensitive).
                    PolicyDictionary.Add(policyNameWithSettings[0], policyNameWithSettings[1]);
                }
            }
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(PolicyDictionary.Count);
            return PolicyDictionary;
        }

        /// <summary>
        /// Maps each policy name to its Rank, inserted in ascending rank order. Each value is fully
        /// parsed by GetClassFromXElement, so one malformed policy throws for the whole set.
        /// Example: ranks {A:3, B:1, C:3} are inserted as B, A, C, because OrderBy is stable and
        /// equal ranks keep their input order.
        /// </summary>
        public static Dictionary<string, int> ArrangePolicyByRank(Dictionary<string, string> input)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(input.Count);
            Dictionary<string, int> policyWithRank = new Dictionary<string, int>();
            Dictionary<string, int> sortedResult = new Dictionary<string, int>();
            foreach (KeyValuePair<string, string> pair in input)
                policyWithRank.Add(pair.Key, SelfServicePolicySettings.GetClassFromXElement(pair.Value).Rank);
            // The lambda looks each rank up in policyWithRank, so that dictionary must be complete
            // before the deferred query is enumerated by the loop below.
            var order = policyWithRank.Keys.OrderBy(k => policyWithRank[k]);
            foreach (var key in order)
                sortedResult.Add(key, policyWithRank[key]);
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
            return sortedResult;
        }
        /// <summary>
        /// Inverse of DictionaryOfResetPolicy: concatenates "[key]value" for every entry in
        /// enumeration order. An empty dictionary gives an empty string.
        /// </summary>
        public static string GetStringFromDictOfResetPolicy(Dictionary<string, string> input)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(input.Count);
            string result = string.Empty;
            foreach (KeyValuePair<string, string> pair in input)
                result += "[" + pair.Key + "]" + pair.Value;
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(result);
            return result;
        }
        /// <summary>
        /// Returns the highest Rank among the stored policies. The running value starts at 0, so an
        /// empty dictionary, or one whose ranks are all 0 or negative, returns 0. Example: ranks 2,
        /// 5 and 3 return 5.
        /// </summary>
        public static int GetMaximumRank(Dictionary<string, string> input)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(input.Count);
            int maxTank = 0;
            foreach (KeyValuePair<string, string> pair in input)
            {
                // Each policy string is parsed in full just to read its Rank. A policy with no
                // Rank attribute counts as 0 here.
                int temp = SelfServicePolicySettings.GetClassFromXElement(pair.Value).Rank;
                if (maxTank < temp)
                    maxTank = temp;
            }

            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(maxTank);
            return maxTank;
        }
    }
}
