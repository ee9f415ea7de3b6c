/*
 * Keeps the general settings of a password tool as public fields with defaults, and turns them
 * into an XML string and back. GetClassFromXElement parses that string. It fills each field from
 * an attribute of the root element, or from a fallback when the attribute is absent. It hands
 * nested parts (excluded objects, special instructions, alternate mail server) to the parsers of
 * their own classes. GetXElemetFromClass writes the same fields back, using the same private
 * static names, so those names are the shared format of both directions. Admin language choices
 * and per-language invitation mail texts travel as lists of child elements. GetLicenseFeatureType
 * splits an integer code into its set bits and maps each bit value to a FunctionalMode member
 * through GetEnabledFeatureFromIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ElreVan.Utilities;

namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Every value is a public field with its own default, so null or empty input gives an instance
    /// holding exactly those defaults. The XML names are private static strings used by both the
    /// reader and the writer, so renaming one changes the stored format in both directions and
    /// older stored text would then fall back to defaults.
    /// </summary>
    public class GeneralSettings
    {
        // Common Settings
        /// <summary>
        /// All Available Languages
        /// </summary>
        public static Dictionary<string,string> AllLanguages
        {
            get 
            {
                // A new dictionary is built on every read, keyed by language code with an English
                // display name, so a caller that changes the returned dictionary does not affect
                // what the next caller gets.
                Dictionary<string, string> availableLang = new Dictionary<string, string>()
                {
                    {"en","English"},
                    {"es","Spanish"},
                    {"pt","Portugese"},
                    {"fr","French"},
                    {"de","German"},
                    {"it","Italian"},
                    {"zh-CN","Simplified Chinese"},
                    {"ja","Japanese"},
                    {"ru","Russian"}
                };
                return availableLang;
            }
        }

        /// <summary>
        /// List of available languages
        /// </summary>
        public string[] availableLanguages = new string[] { "Deutsch", "Español", "Français",
                                                "English", "Italiano", "Português",
                                                "Nederlands", "日本", "简体中文"
                                                };

        /// <summary>
        /// Enables the Password reset notifications
        /// </summary>
        public bool EnablePasswordResetNotification = false;

        /// <summary>
        /// Enables the Password change notifications
        /// </summary>
        public bool EnablePasswordChangeNotification = false;

        /// <summary>
        /// Enables the User expire notifications
        /// </summary>
        public bool EnableExpireUserNotification = false;

        /// <summary>
        /// Enables the Soon to Expire Users notification
        /// </summary>
        public bool EnableSoonToExpireUserNotification = false;

        /// <summary>
        /// Enables the Soom to Expire notification to Manager
        /// </summary>
        public bool EnableSoonToExpireManagerNotification = false;

        /// <summary>
        /// Enables Enroll User Notification
        /// </summary>
        public bool EnableEnrollmentNotification = false;
         
        /// <summary>
        /// If set to true, Enrolment is allowed even if its partially enrolled, i.e. Secret answer is saved but MobilePhone/emailAddress is not stored to soon to expire AD attributes
        /// </summary>
        public bool EnableReenroll = false;


        /// <summary>
        /// number of days before reaching passwod expiry
        /// </summary>
        public int SoonToExpireDays = 14;

        /// <summary>
        /// Number of expiration days before sending manager mail
        /// </summary>
        public int SoonToExpireManagerDays = 4;

        /// <summary>
        /// Header text display type to be displayed in the portal
        /// </summary>
        public HeaderDisplayType HeaderType;

        /// <summary>
        /// Read from and written to the EnablePasswordComplexityInstruction attribute; it reads as
        /// false when the attribute is absent, the same as this field's default.
        /// </summary>
        public bool EnablePasswordComplexityInstruction;

        /// <summary>
        /// Special Instruction Setting class object
        /// </summary>
        public SpecialInstructionSettings specialInstructions;

        /// <summary>
        /// Mail Server Settings
        /// </summary>
        public MailServerSettings smtpSettings;

        /// <summary>
        /// Alternate Mail Server Settings
        /// </summary>
        public MailServerSettings AlternateMailServerSettings;

        /// <summary>
        /// Excluded objects setting class reference
        /// </summary>
        public ExcludedObjects excludedObjects;

        /// <summary>
        /// Installation Mode Type[Setup,Configuration]
        /// </summary>
        public InstallationMode installationMode;

        // Admin Settings
        /// <summary>
        /// Protected Group Guid
        /// </summary>
        public string adminGroupGuid = String.Empty;

        /// <summary>
        /// Protected Group Name
        /// </summary>
        public string adminGroup = String.Empty;

        /// <summary>
        /// Setting Element name to store general settings object details into string
        /// </summary>
        private static readonly string generalSettingTitle = "GeneralSetting";
        /// <summary>
        /// Setting Element name to store Password Reset Notification key
        /// </summary>
        private static readonly string enablePwdResetNotification = "EnablePasswordResetNotification";
        /// <summary>
        /// Setting Element name to store Password Change Notification key
        /// </summary>
        private static readonly string enablePwdChangeNotification = "EnablePasswordChangeNotification";
        /// <summary>
        /// Setting Element name to store Enable User Expire Notification key
        /// </summary>
        private static readonly string enableUserExpireNotification = "EnableExpireUserNotification";
        /// <summary>
        /// Setting Element name to store Enable Enroll Notification key
        /// </summary>
        private static readonly string enableEnrollmentNotification = "EnableEnrollmentNotification";
        /// <summary>
        /// Setting Element name to store Enable Soon Expire Notification To User key
        /// </summary>
        private static readonly string enableSoonToExpireUserNotification = "EnableSoonToExpireUserNotification";
        /// <summary>
        /// Setting Element name to store Enable Soon Expire Notification To Manager key
        /// </summary>
        private static readonly string enableSoonToExpireManagerNotification = "EnableSoonToExpireManagerNotification";
        /// <summary>
        /// Setting Element name to store Enable Re-Enrollment permission key
        /// </summary>
        private static readonly string enableReenroll = "EnableReenroll";
        /// <summary>
        /// Setting attribute name to store Soon To Expire Days
        /// </summary>
        private static readonly string soonToExpireDays = "SoonToExpireDays";
        /// <summary>
        /// Setting attribute name to store Soon To Expire Days for manager notification
        /// </summary>
        private static readonly string soonToExpireDaysForManager = "SoonToExpireManagerDays";
        /// <summary>
        /// Setting attribute name to store protected user group Guid
        /// </summary>
        private static readonly string groupGuid = "ProtectedUserGroupGuid";
        /// <summary>
        /// Setting attribute name to store protected user group name
        /// </summary>
        private static readonly string groupName = "ProtectedUserGroupName";
        
        /// <summary>
        /// Setting attribute name to store installed features code
        /// </summary>
        private static readonly string functionalMode = "InstalledFeatureCode";
        /// <summary>
        /// Setting attribute name to store Enable Account Unlock Feature key
        /// </summary>
        private static readonly string unlockFeature = "UnlockAccountFeature";
        /// <summary>
        /// Setting attribute name to store Enable Password Reset Feature key
        /// </summary>
        private static readonly string resetFeature = "PasswordResetFeature";
        /// <summary>
        /// Setting attribute name to store Enable Change Password Feature key
        /// </summary>
        private static readonly string changePwdFeature = "ChangePasswordFeature";
        /// <summary>
        /// Setting attribute name to store Enable Enroll Feature key
        /// </summary>
        private static readonly string enrollFeature = "EnrollementFeature";
        /// <summary>
        /// Setting attribute name to store Enable Self Update Feature key
        /// </summary>
        private static readonly string selfUpdateFeature = "SelfUpdatePolicyFeature";
        /// <summary>
        /// Setting attribute name to store supported languages
        /// </summary>
        private static readonly string languages = "SupportedLanguages";
        /// <summary>
        /// Setting attribute name to store header text
        /// </summary>
        private static readonly string headerText = "HeaderText";
        /// <summary>
        /// Setting attribute name to store header image
        /// </summary>
        private static readonly string headerImage = "HeaderImage";
        /// <summary>
        /// Setting attribute name to store header type
        /// </summary>
        private static readonly string headerType = "HeaderType";
        /// <summary>
        /// Setting attribute name to store excluded object setting
        /// </summary>
        private static readonly string excludedObjectSettings = "ExcludedObjectSettings";
        /// <summary>
        /// Setting Element name to store Admin Preferred Language
        /// </summary>
        private static readonly string preferredLanguages = "PreferredAdminLanguageSettings";
        /// <summary>
        /// Setting Element name to store language setting of admin user
        /// </summary>
        private static readonly string langSettings = "LanguageSetting";
        /// <summary>
        /// Amdin logon name
        /// </summary>
        private static readonly string logonName = "LogonName";
        /// <summary>
        /// preferred language of admin user
        /// </summary>
        private static readonly string language = "PreferredLanguage";
        /// <summary>
        /// Setting attribute name to store installed date
        /// </summary>
        private static readonly string installedDate = "InstalledDate";
        /// <summary>
        /// Setting attribute name to store selected attributes
        /// </summary>
        private static readonly string attributes = "Attributes";
        /// <summary>
        /// Setting attribute name to store signin feature settings
        /// </summary>
        private static readonly string allowUSersToLogInwithSystemCredential = "AllowUsersToLoginWithImmediateCredential";

        /// <summary>
        /// Setting attribute name to store enable password complexity instruction
        /// </summary>
        private static readonly string passwordComplexityInstruction = "EnablePasswordComplexityInstruction";
        /// <summary>
        /// Setting attribute name to store special instruction settings
        /// </summary>
        private static readonly string specialInstructionElt = "SpecialInstructions";
        /// <summary>
        /// Element name to store language wise invite settings
        /// </summary>
        private static readonly string inviteElt = "LanguageWiseInviteSettings";
        /// <summary>
        /// Element name to store language wise mail body and subject for invitation
        /// </summary>
        private static readonly string settingAttribute = "Setting";
        /// <summary>
        /// type mail notification configuration language wise setting
        /// </summary>
        private static readonly string typeAttribute = "Type";
        /// <summary>
        /// language key to store language wise mail configuration
        /// </summary>
        private static readonly string langAttribute = "Language";
        /// <summary>
        /// Mail subject setting to store language wise invitation mail
        /// </summary>
        private static readonly string subjectAttribute = "SubjectText";
        /// <summary>
        /// Mail text setting to store language wise invitation mail
        /// </summary>
        private static readonly string mailTextAttribute = "MailText";
        /// <summary>
        /// Element name to store install mode
        /// </summary>
        private static readonly string installMode = "InstallMode";
        /// <summary>
        /// Element name to store allow to search for self service users
        /// </summary>
        private static readonly string allowSearchForSSUsers = "AllowSearchForSelfServiceUsers";

        /// <summary>
        /// Element name to store allow to search for help desk users
        /// </summary>
        private static readonly string allowSearchForHDUsers = "AllowSearchForHelpDeskUsers";

        /// <summary>
        /// Element name to store allow to search for self update users
        /// </summary>
        private static readonly string allowSearchForSUUsers = "AllowSearchForSelfUpdateUsers";

        /// <summary>
        /// Parses the interface, creates and return Application setting class reference which encapsulates different settings functionaly 
        /// </summary>
        public static GeneralSettings GetClassFromXElement(string strXElement)
        {
            // Logs entry with the raw input text only when debug tracing is on; the matching exit
            // trace comes just before the return.
            if (Constants.isDebugEnabled) Tracer.LogEntrace(strXElement);
            // Created before the input is checked, so null or empty input returns an instance with
            // only field defaults, and the nested objects such as excludedObjects,
            // specialInstructions and AlternateMailServerSettings stay null.
            GeneralSettings objSettings = new GeneralSettings();
            if (!String.IsNullOrEmpty(strXElement))
            {
                // XElement.Parse throws XmlException on text that is not well-formed XML, and that
                // exception leaves this method.
                XElement xelement = XElement.Parse(strXElement);
                if (xelement != null)
                {
                    // Each value below follows one pattern: take the attribute, or when it is
                    // absent build a throwaway attribute holding the fallback and read its Value.
                    // A missing InstallMode falls back to Setup. Enum.Parse ignores case here but
                    // throws on a name that is no InstallationMode member.
                    objSettings.installationMode = (InstallationMode)Enum.Parse(typeof(InstallationMode),
                                                (xelement.Attribute(GeneralSettings.installMode) ?? new XAttribute(GeneralSettings.installMode, InstallationMode.Setup)).Value, true);
                    objSettings.adminGroup = (xelement.Attribute(GeneralSettings.groupName) ?? new XAttribute(GeneralSettings.groupName, String.Empty)).Value;
                    objSettings.adminGroupGuid = (xelement.Attribute(GeneralSettings.groupGuid) ?? new XAttribute(GeneralSettings.groupGuid, String.Empty)).Value;
                    // These fallbacks are written as false.ToString(), which gives False.
                    // bool.Parse accepts that and also the lowercase true and false that
                    // XAttribute writes for bool values, but it throws on any other text.
                    objSettings.EnableEnrollmentNotification = bool.Parse((xelement.Attribute(GeneralSettings.enableEnrollmentNotification) ?? new XAttribute(GeneralSettings.enableEnrollmentNotification, false.ToString())).Value);
                    objSettings.EnableExpireUserNotification = bool.Parse((xelement.Attribute(GeneralSettings.enableUserExpireNotification) ?? new XAttribute(GeneralSettings.enableUserExpireNotification, false.ToString())).Value);
                    objSettings.EnablePasswordChangeNotification = bool.Parse((xelement.Attribute(GeneralSettings.enablePwdChangeNotification) ?? new XAttribute(GeneralSettings.enablePwdChangeNotification, false.ToString())).Value);
                    objSettings.EnablePasswordResetNotification = bool.Parse((xelement.Attribute(GeneralSettings.enablePwdResetNotification) ?? new XAttribute(GeneralSettings.enablePwdResetNotification, false.ToString())).Value);
                    objSettings.EnableSoonToExpireManagerNotification = bool.Parse((xelement.Attribute(GeneralSettings.enableSoonToExpireManagerNotification) ?? new XAttribute(GeneralSettings.enableSoonToExpireManagerNotification, false.ToString())).Value);
                    objSettings.EnableSoonToExpireUserNotification = bool.Parse((xelement.Attribute(GeneralSettings.enableSoonToExpireUserNotification) ?? new XAttribute(GeneralSettings.enableSoonToExpireUserNotification, false.ToString())).Value);
                    // Missing day counts fall back to 14 and 4, the same as the field defaults;
                    // Int32.Parse throws when the stored text is not an integer.
                    objSettings.SoonToExpireDays = Int32.Parse((xelement.Attribute(GeneralSettings.soonToExpireDays) ?? new XAttribute(GeneralSettings.soonToExpireDays, 14)).Value);
                    objSettings.SoonToExpireManagerDays = Int32.Parse((xelement.Attribute(GeneralSettings.soonToExpireDaysForManager) ?? new XAttribute(GeneralSettings.soonToExpireDaysForManager, 4)).Value);

                    // InstalledFeaturesCode comes from one of three paths: a value Enum.Parse
                    // accepts, a plain integer parse in the catch, or the fixed 7 when the
                    // attribute is absent. That 7 differs from the field's own default of 1.
                    FunctionalMode fm;
                    if (xelement.Attribute(GeneralSettings.functionalMode) != null)
                    {
                        try
                        {
                            // Enum.Parse accepts a member name in any case or a numeric string. A
                            // numeric string is returned as that value even when no member has it,
                            // so a stored code such as 7 comes back as (FunctionalMode)7.
                            fm = (FunctionalMode)Enum.Parse(typeof(FunctionalMode),
                                                xelement.Attribute(GeneralSettings.functionalMode).Value, true);

                            // A value equal to All is replaced by the integer of ImportFeatures,
                            // and any other value is kept as its integer, because GetHashCode on
                            // an enum returns its underlying int value. Only the attribute of this
                            // parsed element is rewritten; the input string stays as it was.
                            if (fm == FunctionalMode.All)
                                xelement.Attribute(GeneralSettings.functionalMode).Value = ((int)FunctionalMode.ImportFeatures).ToString();
                            else
                                xelement.Attribute(GeneralSettings.functionalMode).Value = fm.GetHashCode().ToString();
                            // The rewritten attribute text is parsed back to get the stored code,
                            // so the field always holds an integer here, never a member name.
                            objSettings.InstalledFeaturesCode = Int32.Parse(xelement.Attribute(GeneralSettings.functionalMode).Value);
                        }
                        catch
                        {
                            // Reached when Enum.Parse throws. The attribute exists on this path,
                            // so its raw text is parsed as an integer, and text that Int32.Parse
                            // rejects leaves the method as an exception.
                            objSettings.InstalledFeaturesCode = Int32.Parse((xelement.Attribute(GeneralSettings.functionalMode) ?? new XAttribute(GeneralSettings.functionalMode, 1)).Value);
                        }
                    }
                    else
                        objSettings.InstalledFeaturesCode = 7;
                    // A missing InstalledDate is filled with the current local time in invariant
                    // culture format, so two reads of settings without this attribute give two
                    // different dates.
                    objSettings.InstalledDate = (xelement.Attribute(GeneralSettings.installedDate) ?? new XAttribute(GeneralSettings.installedDate, DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture))).Value;
                    // The feature switches and search permissions below fall back to true, except
                    // EnableReenroll, which falls back to false. new XAttribute(name, true) stores
                    // the text true, which bool.Parse reads back.
                    objSettings.EnableReenroll = bool.Parse((xelement.Attribute(GeneralSettings.enableReenroll) ?? new XAttribute(GeneralSettings.enableReenroll, false)).Value);
                    objSettings.ChangePasswordFeature = bool.Parse((xelement.Attribute(GeneralSettings.changePwdFeature) ?? new XAttribute(GeneralSettings.changePwdFeature, true)).Value);
                    objSettings.PasswordResetFeature = bool.Parse((xelement.Attribute(GeneralSettings.resetFeature) ?? new XAttribute(GeneralSettings.resetFeature, true)).Value);
                    objSettings.UnlockAccountFeature = bool.Parse((xelement.Attribute(GeneralSettings.unlockFeature) ?? new XAttribute(GeneralSettings.unlockFeature, true)).Value);
                    objSettings.EnrollementFeature = bool.Parse((xelement.Attribute(GeneralSettings.enrollFeature) ?? new XAttribute(GeneralSettings.enrollFeature, true)).Value);
                    objSettings.SelfUpdatePolicyFeature = bool.Parse((xelement.Attribute(GeneralSettings.selfUpdateFeature) ?? new XAttribute(GeneralSettings.selfUpdateFeature, true)).Value);
                    // A missing SupportedLanguages reads as an empty string, not the -1 that a
                    // newly constructed instance carries.
                    objSettings.supportedLanguages = (xelement.Attribute(GeneralSettings.languages) ?? new XAttribute(GeneralSettings.languages, String.Empty)).Value;
                    objSettings.selectedAttributes = (xelement.Attribute(GeneralSettings.attributes) ?? new XAttribute(GeneralSettings.attributes, String.Empty)).Value;
                    objSettings.AllowSearchForHelpDesk = bool.Parse((xelement.Attribute(GeneralSettings.allowSearchForHDUsers) ?? new XAttribute(GeneralSettings.allowSearchForHDUsers, true)).Value);
                    objSettings.AllowSearchForSelfService = bool.Parse((xelement.Attribute(GeneralSettings.allowSearchForSSUsers) ?? new XAttribute(GeneralSettings.allowSearchForSSUsers, true)).Value);
                    objSettings.AllowSearchForSelfUpdate = bool.Parse((xelement.Attribute(GeneralSettings.allowSearchForSUUsers) ?? new XAttribute(GeneralSettings.allowSearchForSUUsers, true)).Value);
                    objSettings.HeaderText = (xelement.Attribute(GeneralSettings.headerText) ?? new XAttribute(GeneralSettings.headerText, String.Empty)).Value;
                    objSettings.HeaderImage = (xelement.Attribute(GeneralSettings.headerImage) ?? new XAttribute(GeneralSettings.headerImage, String.Empty)).Value;
                    if (xelement.Attribute(GeneralSettings.headerType) != null)
                        objSettings.HeaderType = (HeaderDisplayType)Enum.Parse(typeof(HeaderDisplayType), xelement.Attribute(GeneralSettings.headerType).Value, true);
                    // Each child of PreferredAdminLanguageSettings needs LogonName and
                    // PreferredLanguage attributes; if one is missing, Attribute returns null and
                    // .Value throws NullReferenceException.
                    XElement XpreferredLanguages = xelement.Element(preferredLanguages);
                    if (XpreferredLanguages != null)
                    {
                        foreach (XElement languageSettings in XpreferredLanguages.Elements())
                        {
                            // When two children share a logon name, the later one replaces the
                            // earlier one. Keys are compared case-sensitively here, while
                            // GetXElemetFromClass writes them lowercased.
                            objSettings.DictAdminLanguagePref[languageSettings.Attribute(logonName).Value] = languageSettings.Attribute(language).Value;
                        }
                    }

                    // When the alternate mail server element is absent, an empty one is put in its
                    // place. MailServerSettings.GetClassFromXML is therefore always called. It
                    // gets the XML text of the inner mailserversettings element, or of an empty
                    // element with that name.
                    XElement alternateMailServersetting = xelement.Element(SettingsElements.alternatemailserversettings.ToString())??new XElement(SettingsElements.alternatemailserversettings.ToString(), String.Empty);
                    if (alternateMailServersetting != null)
                    {
                        objSettings.AlternateMailServerSettings = MailServerSettings.GetClassFromXML((alternateMailServersetting.Element(SettingsElements.mailserversettings.ToString()) ?? new XElement(SettingsElements.mailserversettings.ToString(), String.Empty)).ToString());
                    }
                    // Excluded objects are kept as text inside an attribute value, not as a child
                    // element. ExcludedObjects.GetClassFromXElement gets that unescaped text, or
                    // an empty string when the attribute is absent.
                    objSettings.excludedObjects = ExcludedObjects.GetClassFromXElement((xelement.Attribute(excludedObjectSettings) ?? new XAttribute(excludedObjectSettings, String.Empty)).Value);
                    objSettings.EnablePasswordComplexityInstruction = bool.Parse((xelement.Attribute(passwordComplexityInstruction) ?? new XAttribute(passwordComplexityInstruction, false)).Value);
                    // Special instructions are always parsed: the full XML text of the
                    // SpecialInstructions element is passed on, or of an empty element with that
                    // name when none is present.
                    objSettings.specialInstructions = SpecialInstructionSettings.GetClassFromXmlString((xelement.Element(specialInstructionElt) ?? new XElement(specialInstructionElt, String.Empty)).ToString());
                    // Every child named LanguageWiseInviteSettings is merged into the one
                    // InviteSettings dictionary. Each Setting child becomes a key of its Language
                    // and an array of subject then body, the index order GetXElemetFromClass
                    // reads. The Type attribute the writer adds to each entry is not read here.
                    foreach (XElement element in xelement.Elements())
                    {
                        if (element.Name == inviteElt)
                        {
                            foreach (XElement setting in element.Elements())
                            {
                                // Missing Language, SubjectText or MailText attributes become
                                // empty strings, so two entries without a language both map to the
                                // empty key.
                                string language = (setting.Attribute(GeneralSettings.langAttribute) ?? new XAttribute(GeneralSettings.langAttribute, String.Empty)).Value;
                                string subject = (setting.Attribute(GeneralSettings.subjectAttribute) ?? new XAttribute(GeneralSettings.subjectAttribute, String.Empty)).Value;
                                string body = (setting.Attribute(GeneralSettings.mailTextAttribute) ?? new XAttribute(GeneralSettings.mailTextAttribute, String.Empty)).Value;
                                // Add throws ArgumentException on a repeated language, including a
                                // repeat across two separate LanguageWiseInviteSettings elements.
                                objSettings.InviteSettings.Add(language, new string[] { subject, body });
                            }
                        }
                    }

                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
            return objSettings;

        }
        /// <summary>
        /// Creates and return pasrable interface XML string from application setting class instance
        /// </summary>
        public static string GetXElemetFromClass(GeneralSettings generalSettings)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // Builds a GeneralSetting root with scalar values as attributes and lists or nested
            // settings as child elements. The reader does not check the root name; only the
            // attribute and child names matter to it.
            XElement generalSetting = new XElement(GeneralSettings.generalSettingTitle);
            // XAttribute writes bool values as lowercase true or false and int values as decimal
            // text, which the reader's bool.Parse and Int32.Parse accept. A null attribute value
            // throws ArgumentNullException, so string fields such as adminGroupGuid, adminGroup
            // and selectedAttributes must not be null.
            generalSetting.Add(new XAttribute(GeneralSettings.enableReenroll, generalSettings.EnableReenroll));
            generalSetting.Add(new XAttribute(GeneralSettings.enablePwdResetNotification, generalSettings.EnablePasswordResetNotification));
            generalSetting.Add(new XAttribute(GeneralSettings.enablePwdChangeNotification, generalSettings.EnablePasswordChangeNotification));
            generalSetting.Add(new XAttribute(GeneralSettings.enableUserExpireNotification, generalSettings.EnableExpireUserNotification));
            generalSetting.Add(new XAttribute(GeneralSettings.enableEnrollmentNotification, generalSettings.EnableEnrollmentNotification));
            generalSetting.Add(new XAttribute(GeneralSettings.enableSoonToExpireUserNotification, generalSettings.EnableSoonToExpireUserNotification));
            generalSetting.Add(new XAttribute(GeneralSettings.enableSoonToExpireManagerNotification, generalSettings.EnableSoonToExpireManagerNotification));
            // The day counts are written as plain integers and read back with Int32.Parse, so any
            // int value, including zero or negative ones, round-trips unchanged.
            generalSetting.Add(new XAttribute(GeneralSettings.soonToExpireDays, generalSettings.SoonToExpireDays));
            generalSetting.Add(new XAttribute(GeneralSettings.soonToExpireDaysForManager, generalSettings.SoonToExpireManagerDays));
            generalSetting.Add(new XAttribute(GeneralSettings.groupGuid, generalSettings.adminGroupGuid));
            generalSetting.Add(new XAttribute(GeneralSettings.groupName, generalSettings.adminGroup));
            // InstalledDate is written as stored, so a date filled in by the reader's fallback
            // becomes fixed once these settings are saved.
            generalSetting.Add(new XAttribute(GeneralSettings.installedDate, generalSettings.InstalledDate));
            // The code is written as its integer. When read back, Enum.Parse returns that same
            // integer, unless it equals All, in which case the integer of ImportFeatures is
            // stored.
            generalSetting.Add(new XAttribute(GeneralSettings.functionalMode, generalSettings.InstalledFeaturesCode));
            generalSetting.Add(new XAttribute(GeneralSettings.unlockFeature, generalSettings.UnlockAccountFeature));
            generalSetting.Add(new XAttribute(GeneralSettings.resetFeature, generalSettings.PasswordResetFeature));
            generalSetting.Add(new XAttribute(GeneralSettings.changePwdFeature, generalSettings.ChangePasswordFeature));
            generalSetting.Add(new XAttribute(GeneralSettings.enrollFeature, generalSettings.EnrollementFeature));
            generalSetting.Add(new XAttribute(GeneralSettings.selfUpdateFeature, generalSettings.SelfUpdatePolicyFeature));
            generalSetting.Add(new XAttribute(GeneralSettings.attributes, generalSettings.selectedAttributes));
            generalSetting.Add(new XAttribute(GeneralSettings.allowSearchForSUUsers, generalSettings.AllowSearchForSelfUpdate));
            generalSetting.Add(new XAttribute(GeneralSettings.allowSearchForSSUsers, generalSettings.AllowSearchForSelfService));
            generalSetting.Add(new XAttribute(GeneralSettings.allowSearchForHDUsers, generalSettings.AllowSearchForHelpDesk));

            generalSetting.Add(new XAttribute(GeneralSettings.languages, generalSettings.supportedLanguages));
            // HeaderText, HeaderImage and HeaderType are written here and read back by
            // GetClassFromXElement.
            generalSetting.Add(new XAttribute(GeneralSettings.headerText, generalSettings.HeaderText));
            generalSetting.Add(new XAttribute(GeneralSettings.headerImage, generalSettings.HeaderImage));
            generalSetting.Add(new XAttribute(GeneralSettings.headerType, generalSettings.HeaderType));
            // The text returned by ExcludedObjects.GetXElementFromClass becomes an attribute
            // value. Its markup is escaped on write, and reading the attribute's Value gives back
            // the original text.
            generalSetting.Add(new XAttribute(GeneralSettings.excludedObjectSettings, ExcludedObjects.GetXElementFromClass(generalSettings.excludedObjects)));


            // Logon names are lowercased on write. Two keys that differ only in case produce two
            // LanguageSetting elements with the same LogonName, of which the reader keeps the
            // last. An empty dictionary still writes an empty PreferredAdminLanguageSettings
            // element.
            XElement xpreferredLanguages = new XElement(preferredLanguages);
            foreach (KeyValuePair<string, string> pair in generalSettings.DictAdminLanguagePref)
            {
                XElement xelm = new XElement(langSettings);
                xelm.Add(new XAttribute(logonName, pair.Key.ToLower()));
                xelm.Add(new XAttribute(language, pair.Value));
                xpreferredLanguages.Add(xelm);
            }
            generalSetting.Add(xpreferredLanguages);


            // XElement.Parse turns the returned text into an element so that it nests as a child;
            // text that is not well-formed XML throws here.
            generalSetting.Add(XElement.Parse(SpecialInstructionSettings.GetXElementAsStringFromClass(generalSettings.specialInstructions)));
            generalSetting.Add(new XAttribute(passwordComplexityInstruction, generalSettings.EnablePasswordComplexityInstruction));

            // InstallMode is written by member name, which the reader's case-insensitive
            // Enum.Parse turns back into the same member.
            generalSetting.Add(new XAttribute(installMode, generalSettings.installationMode.ToString()));

            // A LanguageWiseInviteSettings element is always written, and it stays empty when
            // there are no invitation texts.
            XElement invitation = new XElement(inviteElt);
            foreach (KeyValuePair<string, string[]> pair in generalSettings.InviteSettings)
            {
                // Each entry's array is read at index 0 as subject and index 1 as body. An array
                // shorter than two throws IndexOutOfRangeException, and a null subject or body
                // throws in XAttribute. Every entry is tagged with the UnenrolledUsersNotification
                // type.
                XElement invitationText = new XElement(settingAttribute,
                    new XAttribute(typeAttribute, MailConfigurationType.UnenrolledUsersNotification),
                    new XAttribute(langAttribute, pair.Key),
                    new XAttribute(subjectAttribute, pair.Value[0]),
                    new XAttribute(mailTextAttribute, pair.Value[1]));
                invitation.Add(invitationText);
            }
            generalSetting.Add(invitation);
            // The alternate mail server is written only when set, as the
            // alternatemailserversettings/mailserversettings pair that the reader looks for.
            if (generalSettings.AlternateMailServerSettings != null)
            {
                XElement alternateMailServerSetting = XElement.Parse(MailServerSettings.GetMailServerSettingXElement(generalSettings.AlternateMailServerSettings));
                generalSetting.Add(new XElement(SettingsElements.alternatemailserversettings.ToString(), new XElement(SettingsElements.mailserversettings.ToString(), alternateMailServerSetting.Attributes())));
            }


            if (Constants.isDebugEnabled) Tracer.LogExit(generalSetting.ToString());
            // Returns the element as text, indented by XElement.ToString; this is the input form
            // that GetClassFromXElement expects.
            return generalSetting.ToString();
        }

        /// <summary>
        /// Get enabled functional name based on index value
        /// </summary>
        private static string GetEnabledFeatureFromIndex(int index)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(index);
            string stringMode = string.Empty;
            // Builds the binary text 1 followed by index zeros, which is 2 to the power of index.
            // For index 3 the text is 1000, and Convert.ToInt32 with base 2 gives 8.
            string bitPrefix = "1";
            for (int i = 0; i < index; i++)
                bitPrefix += "0";
            int decimalValue = Convert.ToInt32(bitPrefix, 2);
            // Enum.GetName returns the name of the FunctionalMode member with this value, or null
            // when there is none. GetLicenseFeatureType skips that null instead of failing.
            stringMode = Enum.GetName(typeof(FunctionalMode), decimalValue);
            if (Constants.isDebugEnabled) Tracer.LogExit(stringMode);
            return stringMode;
        }

        /// <summary>
        /// Decodes a licence code into the FunctionalMode members whose bit is set, in ascending
        /// bit order. A code of 0 gives the text 0 and so an empty list, and set bits with no
        /// matching member are left out.
        /// </summary>
        public static List<FunctionalMode> GetLicenseFeatureType(int licenseCode)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(licenseCode);
            List<FunctionalMode> mode = new List<FunctionalMode>();
            // Convert.ToString with base 2 gives the bits most significant first, so the loop runs
            // from the last character. binary.Length - 1 - i is the position of that bit. For 5
            // the text is 101: i = 2 is position 0 (value 1), i = 1 is a zero and is skipped, and
            // i = 0 is position 2 (value 4).
            string binary = Convert.ToString(licenseCode, 2);
            for (int i = binary.Length - 1; i >= 0; i--)
            {
                if (1 == int.Parse(binary[i].ToString()))
                {
                    string stringMode = GetEnabledFeatureFromIndex(binary.Length - 1 - i);
                    if (!String.IsNullOrEmpty(stringMode))
                    {
                        // The name from GetEnabledFeatureFromIndex is parsed back into the member.
                        // This adds one entry per set bit, and each member appears at most once
                        // because each bit position is visited once.
                        FunctionalMode fm = (FunctionalMode)Enum.Parse(typeof(FunctionalMode), stringMode, true);
                        mode.Add(fm);
                    }
                }

            }
            if (Constants.isDebugEnabled) Tracer.LogExit(mode.Count);
            return mode;

        }

        /// <summary>
        /// Bit code of installed features, which GetLicenseFeatureType splits into FunctionalMode
        /// values. It starts at 1 on a new instance, but GetClassFromXElement sets it to 7 when the
        /// InstalledFeatureCode attribute is absent.
        /// </summary>
        public int InstalledFeaturesCode = 1;
        /// <summary>
        /// Dictionary object to store admin and preferrable language
        /// </summary>
        public Dictionary<string, string> DictAdminLanguagePref = new Dictionary<string, string>();

        /// <summary>
        /// Date of installation
        /// </summary>
        public string InstalledDate = String.Empty;

        /// <summary>
        /// Enable or Disable Password Reset Feature
        /// </summary>
        public bool PasswordResetFeature = true;

        /// <summary>
        /// Enable or Disable Change Password Feature
        /// </summary>
        public bool ChangePasswordFeature = true;

        /// <summary>
        /// Enable or Desable Unlock Account Feature
        /// </summary>
        public bool UnlockAccountFeature = true;

        /// <summary>
        /// Enable or Desable Enrollment Feature
        /// </summary>
        public bool EnrollementFeature = true;

        /// <summary>
        /// Enable or Desable Self Update Feature
        /// </summary>
        public bool SelfUpdatePolicyFeature = true;

        /// <summary>
        /// Supported language list in predefine format
        /// </summary>
        public string supportedLanguages = "-1";

        /// <summary>
        /// selected attributes from list of all allowable attributes.
        /// </summary>
        public string selectedAttributes = string.Empty;

        /// <summary>
        /// If User is allowed to Search himself for Self Service App.
        /// </summary>
        public bool AllowSearchForSelfService = true;

        /// <summary>
        /// If User is allowed to Search himself for Help Desk App.
        /// </summary>
        public bool AllowSearchForHelpDesk = true;

        /// <summary>
        /// If User is allowed to Search himself for Self Update App.
        /// </summary>
        public bool AllowSearchForSelfUpdate = true;

        /// <summary>
        /// Header Text to be displayed in the portal
        /// </summary>
        public string HeaderText = String.Empty;

        /// <summary>
        /// Header image to be displayed in the portal
        /// </summary>
        public string HeaderImage = String.Empty;

        /// <summary>
        /// Invitation mail message dictionary format
        /// first element(key) is language specific, and second element is array in format of {subject,message}
        /// </summary>
        public Dictionary<string, string[]> InviteSettings = new Dictionary<string, string[]>();
    }
}
