/*
 * Holds the tool's global settings and moves them between fields and one XML file at
 * Constants.SettingsXmlPath. LoadClassFromXML reads the file through LoadXML, turns it back into a
 * string and hands it to GetClassFromXML, which fills a new Settings from root attributes. SaveXml
 * writes every field back as attributes of a settings root, plus a languagePreference child. Some
 * attributes are required and make loading throw when absent, while the others each fall back to a
 * fixed default. Administrator language preferences are keyed by lower-case logon name, so
 * GetAdminPreferredLanaguage matches regardless of case.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Globalization;
using System.Resources;


namespace UserPasswordSelfServiceCommon
{
    [Serializable]
    public class Settings
    {
        /// <summary>
        /// Backing store for AllLanguages; it is cleared and refilled on every get, so nothing
        /// stored in it survives a read.
        /// </summary>
        private Dictionary<string, string> allLanguages = new Dictionary<string, string>();
        /// <summary>
        /// Entries match the keys of AllLanguages; each language has an Options and a Questions
        /// entry.
        /// </summary>
        public string[] availableLanguages = new string[] { "English Options", "English Questions", "Spanish Options", "Spanish Questions", "Polish Options", "Polish Questions" };

        #region Xelement Names
        /// <summary>
        /// GetClassFromXML and SaveXml share these names. Changing one so that writing and reading
        /// no longer agree makes saved values fail to load or fall back to defaults.
        /// </summary>
        private static readonly string settings = "settings";
        private static readonly string userMustChangePasswordAtNextLogon = "userMustChangePasswordAtNextLogon";
        private static readonly string showPAssword = "showPAssword";
        private static readonly string allowSameAnswers = "allowSameAnswers";
        private static readonly string noOfCustomQuestions = "noOfCustomQuestions";
        private static readonly string noOfQuestions = "noOfQuestions";
        private static readonly string isCaseSensitive = "isCaseSensitive";
        private static readonly string resetLockoutThreshold = "resetLockoutThreshold";
        private static readonly string resetLockoutDuration = "resetLockoutDuration";
        private static readonly string successfulResetLockTime = "successfulResetLockTime";
        private static readonly string unlockWithoutQuestions = "unlockWithoutQuestions";
        private static readonly string minCustomQuestionLength = "minCustomQuestionLength";
        private static readonly string minAnswerLength = "minAnswerLength";
        private static readonly string changePasswordFeature = "changePasswordFeature";
        private static readonly string passwordResetFeature = "passwordResetFeature";
        private static readonly string unlockAccountFeature = "unlockAccountFeature";
        private static readonly string headerText = "headerText";
        private static readonly string headerImage = "headerImage";
        private static readonly string headerType = "headerType";
        private static readonly string languages = "languages";
        private static readonly string soonToExpireManagerDays = "soonToExpireManagerDays";
        private static readonly string soonToExpireDays = "soonToExpireDays";
        private static readonly string enablePasswordResetNotification = "enablePasswordResetNotification";
        private static readonly string enablePasswordChangeNotification = "enablePasswordChangeNotification";
        private static readonly string enableExpireUserNotification = "enableExpireUserNotification";
        private static readonly string enableSoonToExpireUserNotification = "enableSoonToExpireUserNotification";
        private static readonly string enableSoonToExpireManagerNotification = "enableSoonToExpireManagerNotification";
        
        /// <summary>
        /// Layout of the administrator block: a languagePreference element holding languageSetting
        /// children, each with logonName and language attributes.
        /// </summary>
        private static readonly string languagePreference = "languagePreference";
        private static readonly string logonName = "logonName";
        private static readonly string language = "language";
        private static readonly string languageSetting = "languageSetting";
        #endregion

        #region Variable definitions

        public UserMustChangePasswordAtNextLogon changePasswordAtNextLogon;

        public bool showPassword;
        public bool AllowSameAnswers;

        public int NoOfCustomQuestions;
        public int NoOfQuestions;

        /// <summary>
        /// This and the other initializers only matter for a Settings not read from XML, such as
        /// when no settings file exists; GetClassFromXML overwrites every field it handles.
        /// </summary>
        public bool IsCaseSensitive = true;

        public int ResetLockoutThreshold;
        public int ResetLockoutDuration = 10;
        public int SuccessfulResetLockTime;
        public bool UnlockWithoutQuestions;

        public int MinCustomQuestionLength;
        public int MinAnswerLength;

        /// <summary>
        /// A comma-separated list of availableLanguages entries, for example "English
        /// Options,English Questions", which is also the fallback when the languages attribute is
        /// missing.
        /// </summary>
        public string supportedLanguages = string.Empty;
        public string languageQuestions = string.Empty;

        public bool PasswordResetFeature = true;
        public bool ChangePasswordFeature = true;
        public bool UnlockAccountFeature = true;

        public HeaderDisplayType HeaderType;
        public string HeaderText = string.Empty;
        public string HeaderImage = string.Empty;

        /// <summary>
        /// These start true for a fresh Settings, but GetClassFromXML sets each one to false when
        /// its attribute is missing or not a boolean. A file lacking them therefore loads with
        /// notifications off.
        /// </summary>
        public bool EnablePasswordResetNotification = true;
        public bool EnablePasswordChangeNotification = true;
        public bool EnableExpireUserNotification = true;
        public bool EnableSoonToExpireUserNotification = true;
        public bool EnableSoonToExpireManagerNotification = true;


        // Administrator Preference related
        public Dictionary<string, string> DictAdminLanguagePref = new Dictionary<string, string>();

        public int SoonToExpireDays;
        public int SoonToExpireManagerDays;
        
        #endregion

        /// <summary>
        /// Returns the same dictionary instance each time after rebuilding it, mapping each
        /// availableLanguages entry to a display name, for example "Spanish Questions" to
        /// "Español". Changes a caller makes are discarded on the next get.
        /// </summary>
        public Dictionary<string, string> AllLanguages
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                allLanguages.Clear();
                allLanguages.Add("English Options", "English");
                allLanguages.Add("English Questions", "English");
                allLanguages.Add("Spanish Options", "Español");
                allLanguages.Add("Spanish Questions", "Español");
                allLanguages.Add("Polish Options", "Polski");
                allLanguages.Add("Polish Questions", "Polski");
                return allLanguages;
            }
        }


        #region Load Dictionaries and objects


        /// <summary>
        /// Returns null when the file does not exist, so callers can fall back to defaults; a file
        /// that exists but is not well-formed XML makes XElement.Load throw.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static XElement LoadXML()
        {
            if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogEntrace();}


            XElement xElement = null;
            if (System.IO.File.Exists(Constants.SettingsXmlPath))
                xElement = XElement.Load(Constants.SettingsXmlPath);
            if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogExit();}

            return xElement;
        }


        /// <summary>
        /// Attributes read outside a try are required: userMustChangePasswordAtNextLogon,
        /// showPAssword, allowSameAnswers, the question counts, isCaseSensitive, the lockout
        /// threshold and duration, and the two minimum lengths. If one is missing, Attribute
        /// returns null and .Value throws; if one has a bad value, Parse throws; either way the
        /// whole load is aborted. Every later attribute sits in its own try, so a bad value there
        /// only resets that field.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Settings GetClassFromXML(string xmlString)
        {
            if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogEntrace();}

            XElement xElement = XElement.Parse(xmlString);

            string currCulture = CultureInfo.CurrentCulture.DisplayName;

    
            Settings settings = new Settings();
            if (xElement != null)
            {
                // Enum.Parse matches the member name, which is what SaveXml writes through
                // ToString.
                settings.changePasswordAtNextLogon = (UserMustChangePasswordAtNextLogon)Enum.Parse(typeof(UserMustChangePasswordAtNextLogon), xElement.Attribute(userMustChangePasswordAtNextLogon).Value);
                settings.showPassword = bool.Parse(xElement.Attribute(showPAssword).Value);
                settings.AllowSameAnswers = bool.Parse(xElement.Attribute(allowSameAnswers).Value);
                settings.NoOfCustomQuestions = int.Parse(xElement.Attribute(noOfCustomQuestions).Value);
                settings.NoOfQuestions = int.Parse(xElement.Attribute(noOfQuestions).Value);
                settings.IsCaseSensitive = bool.Parse(xElement.Attribute(isCaseSensitive).Value);

                settings.ResetLockoutThreshold = int.Parse(xElement.Attribute(resetLockoutThreshold).Value);
                settings.ResetLockoutDuration = int.Parse(xElement.Attribute(resetLockoutDuration).Value);
                // Example: successfulResetLockTime absent or "abc" loads as 0, while "30" loads as
                // 30.
                try
                {
                    settings.SuccessfulResetLockTime = int.Parse(xElement.Attribute(successfulResetLockTime).Value);
                }
                catch
                {
                    settings.SuccessfulResetLockTime = 0;
                }
                try
                {
                    settings.UnlockWithoutQuestions = bool.Parse(xElement.Attribute(unlockWithoutQuestions).Value);
                }
                catch
                {
                    settings.UnlockWithoutQuestions = false;
                }

                settings.MinCustomQuestionLength = int.Parse(xElement.Attribute(minCustomQuestionLength).Value);
                settings.MinAnswerLength = int.Parse(xElement.Attribute(minAnswerLength).Value);

                try
                {
                    settings.ChangePasswordFeature = bool.Parse(xElement.Attribute(changePasswordFeature).Value);
                }
                catch { settings.ChangePasswordFeature = true; }

                try
                {
                    settings.PasswordResetFeature = bool.Parse(xElement.Attribute(passwordResetFeature).Value);
                }
                catch { settings.PasswordResetFeature = true; }

                try
                {
                    settings.UnlockAccountFeature = bool.Parse(xElement.Attribute(unlockAccountFeature).Value);
                }
                catch { settings.UnlockAccountFeature = true; }


                // Missing header text falls back to the product title constant, but a present
                // empty attribute stays empty.
                try
                {
                    settings.HeaderText = xElement.Attribute(headerText).Value;
                }
                catch { settings.HeaderText = Constants.ElreVanSelfServicePasswordReset; }

                try
                {
                    settings.HeaderImage = xElement.Attribute(headerImage).Value;
                }
                catch { settings.HeaderImage = string.Empty; }


                // Falls back to LogoAndTitle when the attribute is missing or names no
                // HeaderDisplayType member.
                try
                {
                    settings.HeaderType = (HeaderDisplayType)Enum.Parse(typeof(HeaderDisplayType), xElement.Attribute(headerType).Value);
                }
                catch
                {
                    settings.HeaderType = HeaderDisplayType.LogoAndTitle;
                }

                try
                {
                    settings.supportedLanguages = xElement.Attribute(languages).Value;
                }
                catch
                {
                    settings.supportedLanguages = "English Options,English Questions";
                }

              // Day counts fall back to 4 for managers and 14 for users when missing or not
              // integers, so soonToExpireDays="abc" loads as 14.
              try
                {
                    settings.SoonToExpireManagerDays = int.Parse(xElement.Attribute(soonToExpireManagerDays).Value);
                }
                catch
                {
                    settings.SoonToExpireManagerDays = 4;
                }

              try
              {
                  settings.SoonToExpireDays = int.Parse(xElement.Attribute(soonToExpireDays).Value);
              }
              catch
              {
                  settings.SoonToExpireDays = 14;
              }

            
              // Only an explicit boolean string enables a notification; bool.Parse accepts any
              // casing of true or false.
              try
              {
                  settings.EnablePasswordResetNotification = bool.Parse(xElement.Attribute(enablePasswordResetNotification).Value);
              }
              catch
              {
                  settings.EnablePasswordResetNotification = false; ;
              }
              try
              {
                  settings.EnablePasswordChangeNotification = bool.Parse(xElement.Attribute(enablePasswordChangeNotification).Value);
              }
              catch
              {
                  settings.EnablePasswordChangeNotification = false;
              }
              try
              {
                  settings.EnableExpireUserNotification = bool.Parse(xElement.Attribute(enableExpireUserNotification).Value);
              }
              catch
              {
                  settings.EnableExpireUserNotification = false;
              }

              try
              {
                  settings.EnableSoonToExpireUserNotification = bool.Parse(xElement.Attribute(enableSoonToExpireUserNotification).Value);
              }
              catch
              {
                  settings.EnableSoonToExpireUserNotification = false;
              }


              try
              {
                  settings.EnableSoonToExpireManagerNotification = bool.Parse(xElement.Attribute(enableSoonToExpireManagerNotification).Value);
              }
              catch
              {
                  settings.EnableSoonToExpireManagerNotification = false;
              }



                // The block is optional. Each child must carry both logonName and language or the
                // load throws, and two children with the same logonName make Dictionary.Add throw.
                // Keys are taken as written, and SaveXml writes them lower-cased.
                XElement adminPrefElt = xElement.Element(languagePreference);
                if (adminPrefElt != null)
                {
                    foreach (XElement prefElt in adminPrefElt.Elements())
                    {

                        settings.DictAdminLanguagePref.Add(prefElt.Attribute(logonName).Value, prefElt.Attribute(language).Value);
                    }
                }
            }

            if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogExit();}

            return settings;
        }

        /// <summary>
        /// With no file, the result is a fresh Settings with its initializers, for example
        /// ResetLockoutDuration 10 and all features and notifications on. Otherwise the loaded
        /// element is serialized and reparsed by GetClassFromXML.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Settings LoadClassFromXML()
        {
            if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogEntrace();}

            XElement xElement = LoadXML();

            Settings settings = new Settings();
            if (xElement != null)
                settings = Settings.GetClassFromXML(xElement.ToString());

            if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogExit();}

            return settings;
        }

        #endregion


        /// <summary>
        /// Looks up the lower-cased logon name, which matches the lower-case keys SaveXml writes,
        /// and returns "English" when there is no entry. Example: with admin1 mapped to Polski,
        /// "ADMIN1" returns Polski and "other" returns English. A null logonName throws on ToLower.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetAdminPreferredLanaguage(string logonName)
        {
            if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogEntrace();}

            string retVal = "English";
            if (DictAdminLanguagePref.ContainsKey(logonName.ToLower()))
                retVal = DictAdminLanguagePref[logonName.ToLower()];

            if (Constants.isDebugEnabled) { ElreVan.Utilities.Tracer.Log("Admin Pref Lang for {0}", retVal); }

            if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogExit();}

            return retVal;
        }

        /// <summary>
        /// Rebuilds the whole file from the current fields, overwriting it. Because every attribute
        /// GetClassFromXML reads is written, the next load uses saved values instead of fallbacks.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SaveXml()
        {
            if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogEntrace();}

            XElement xElement = new XElement(settings);
            xElement.Add(new XAttribute(userMustChangePasswordAtNextLogon, changePasswordAtNextLogon.ToString()));
            xElement.Add(new XAttribute(showPAssword, showPassword));
            xElement.Add(new XAttribute(allowSameAnswers, AllowSameAnswers));
            xElement.Add(new XAttribute(noOfCustomQuestions, NoOfCustomQuestions));
            xElement.Add(new XAttribute(noOfQuestions, NoOfQuestions));
            xElement.Add(new XAttribute(isCaseSensitive, IsCaseSensitive));
            xElement.Add(new XAttribute(resetLockoutThreshold, ResetLockoutThreshold));
            xElement.Add(new XAttribute(resetLockoutDuration, ResetLockoutDuration));
            
            xElement.Add(new XAttribute(unlockWithoutQuestions, UnlockWithoutQuestions));
            xElement.Add(new XAttribute(successfulResetLockTime, SuccessfulResetLockTime));
            xElement.Add(new XAttribute(minCustomQuestionLength, MinCustomQuestionLength));
            xElement.Add(new XAttribute(minAnswerLength, MinAnswerLength));
            xElement.Add(new XAttribute(languages, supportedLanguages));

            xElement.Add(new XAttribute(changePasswordFeature, ChangePasswordFeature));
            xElement.Add(new XAttribute(passwordResetFeature, PasswordResetFeature));
            xElement.Add(new XAttribute(unlockAccountFeature, UnlockAccountFeature));

            // Written by member name, which Enum.Parse reads back.
            xElement.Add(new XAttribute(headerType, HeaderType));
            xElement.Add(new XAttribute(headerText, HeaderText));
            xElement.Add(new XAttribute(headerImage, HeaderImage));

            xElement.Add(new XAttribute(enablePasswordResetNotification, EnablePasswordResetNotification));
            xElement.Add(new XAttribute(enablePasswordChangeNotification, EnablePasswordChangeNotification));
            xElement.Add(new XAttribute(enableExpireUserNotification, EnableExpireUserNotification));
            xElement.Add(new XAttribute(enableSoonToExpireUserNotification, EnableSoonToExpireUserNotification));
            xElement.Add(new XAttribute(enableSoonToExpireManagerNotification, EnableSoonToExpireManagerNotification));
            xElement.Add(new XAttribute(soonToExpireDays, SoonToExpireDays));
            xElement.Add(new XAttribute(soonToExpireManagerDays, SoonToExpireManagerDays));

            XElement adminPrefElt = new XElement(languagePreference);
            foreach (KeyValuePair<string, string> pair in DictAdminLanguagePref)
            {
                XElement langElt = new XElement(languageSetting);

                // Keys are lower-cased on write. Two keys that differ only in case would produce
                // two elements with the same logonName, and reading them back would make
                // Dictionary.Add throw.
                langElt.Add(new XAttribute(logonName, pair.Key.ToLower()));
                langElt.Add(new XAttribute(language, pair.Value));
                adminPrefElt.Add(langElt);
            }
            xElement.Add(adminPrefElt);

            // Creates the folder only when the file is missing, so a first save into a new folder
            // does not fail; CreateDirectory does nothing if the folder already exists.
            if (!System.IO.File.Exists(Constants.SettingsXmlPath))
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Constants.SettingsXmlPath));
            
            xElement.Save(Constants.SettingsXmlPath);

            if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogExit();}
        }
    }
}
