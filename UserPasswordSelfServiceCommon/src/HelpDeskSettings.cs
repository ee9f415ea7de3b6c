/*
 * Loads and saves help-desk reset settings: the next-logon password rule, show and unlock options,
 * a daily request limit, the target scope, controller/in-controller DN permission pairs, and reset
 * and unlock notification settings. GetXElementFromClass writes a resetPermissions element with
 * the scalar values as attributes, one resetPermission child per pair and a final
 * notificationSettings child, and LoadSettings reads that layout back. The notification
 * dictionaries are filled and written by MailConfigurationSettings, keyed by
 * MailConfigurationType. Some attributes are required on read, while others fall back to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml.Linq;
using System.Runtime.CompilerServices;

using ElreVan.ElreVanSystem.Security;
using ElreVan.Utilities;

namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// The contains details about the help desk settings 
    /// </summary>
    /// 
    [Serializable]
    public class HelpDeskSettings
    {
        #region Constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HelpDeskSettings() { }

        #endregion

        #region Load Settings 
        
        /// <summary>
        /// Takes in an xml string and returns the parsed help desk settings object.
        /// </summary>
        /// <param name="xmlString"></param>
        /// <returns> Returns an object of class helpdesksettings.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HelpDeskSettings LoadSettings(string xmlString)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // With null or empty input the initial values are returned unchanged: -1 requests per
            // day, an empty scope, and no permissions or notification entries.
            HelpDeskSettings helpDeskSettings = new HelpDeskSettings();

            // No settings which need be read.
            if (!String.IsNullOrEmpty(xmlString))
            {
                // changePwdAtNxtLogon, scope, showPassword and noOfRequestsPerDay are required; if
                // one is absent, reading Value of the null attribute throws, and malformed text
                // makes the Parse calls throw. The next-logon name is matched case-sensitively,
                // unlike the notification type below.
                XElement helpDeskSettingsElt = XElement.Parse(xmlString);

                // Change at Next Login is a must option 
                helpDeskSettings.changePwdAtNextLogon = (UserMustChangePasswordAtNextLogon)
                        Enum.Parse(typeof(UserMustChangePasswordAtNextLogon),
                        helpDeskSettingsElt.Attribute(changePwdAtNxtLogonAttribute).Value);

                helpDeskSettings.scope = helpDeskSettingsElt.Attribute(scopeAttribute).Value;

                helpDeskSettings.showPassword = bool.Parse(helpDeskSettingsElt.Attribute(showPwdAttribute).Value);

                //backward compatibility with older version of UPSMA and HD
                try
                {
                    // An absent or unparsable showUnlockOption falls back to false instead of
                    // failing the load; bool.Parse accepts "True" or "true" but not "1".
                    helpDeskSettings.showUnlock = bool.Parse(helpDeskSettingsElt.Attribute(showUnlockOption).Value);
                }
                catch (Exception)
                {                    
                    helpDeskSettings.showUnlock = false;
                }

                //backward compatibility with older version of UPSMA and HD
                try
                {
                    // Same false fallback for random password generation.
                    helpDeskSettings.enableRandomPasswordGeneration = bool.Parse(helpDeskSettingsElt.Attribute(enableRandomPasswordGenerationOption).Value);
                }
                catch (Exception)
                {
                    helpDeskSettings.enableRandomPasswordGeneration = false;
                }
                
                // Must be a valid int; the value is kept as stored, with no range check.
                helpDeskSettings.noOfRequestsPerDay = int.Parse(helpDeskSettingsElt.Attribute(noOfRequestsAttribute).Value);

                // Children are split by name: resetPermission elements become permission pairs,
                // and every other child is treated as a container of notification settings.
                foreach (XElement element in helpDeskSettingsElt.Elements())
                {
                    // Collect the reset password permissions
                    if (element.Name == resetPermissionAttribute)
                    {
                        // Each pair is (controllerDn text, inControllerDn text); both child
                        // elements must exist, or Element returns null and Value throws. Duplicate
                        // pairs are all kept, since a list is used.
                        KeyValuePair<string, string> innerDictionary = new KeyValuePair<string, string>(element.Element(controllerDn).Value, element.Element(inControllerDn).Value);
                        helpDeskSettings.permissions.Add(innerDictionary);
                    }
                    else
                    {
                        //find information about reset notifications
                        foreach (XElement notifySetting in element.Elements())
                        {
                            // Each notification setting needs a type attribute naming a
                            // MailConfigurationType, matched ignoring case. Known types other than
                            // the two help-desk ones fall through the switch and are skipped,
                            // while a name that is no member throws.
                            switch ((MailConfigurationType)Enum.Parse(typeof(MailConfigurationType), notifySetting.Attribute("type").Value, true))
                            {
                                case MailConfigurationType.HelpDeskResetNotification:                                    
                                    MailConfigurationSettings.LoadDictionary(helpDeskSettings.DicHelpDeskResetNotification, notifySetting);
                                    break;
                                case MailConfigurationType.HelpDeskUnlockNotification:                                    
                                    MailConfigurationSettings.LoadDictionary(helpDeskSettings.DicHelpDeskUnlockNotification, notifySetting);
                                    break;                               
                            }
                        }
                    }
                }
                // Unlike the try/catch fallbacks above, these two default to false only when the
                // attribute is absent; present but unparsable text throws.
                helpDeskSettings.enableResetNotification = ((helpDeskSettingsElt.Attribute(enbaleResetAttr) != null) ? bool.Parse(helpDeskSettingsElt.Attribute(enbaleResetAttr).Value) : false);
                
                helpDeskSettings.enableUnlockNotification = ((helpDeskSettingsElt.Attribute(enbaleUnlockAttr) != null) ? bool.Parse(helpDeskSettingsElt.Attribute(enbaleUnlockAttr).Value) : false);
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();

            return helpDeskSettings;
        }
        #endregion

        #region GetXElementFromClass

        
        /// <summary>
        /// This method Returns an xml string corresponding to the object in the argument.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns> String corresponding to the object of class helpdesksettings.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XElement GetXElementFromClass(HelpDeskSettings settings)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // XAttribute converts the values, so booleans are written as lowercase true/false and
            // the int in invariant form, both of which LoadSettings parses back.
            XElement element = new XElement(resetPermissionsTitle);

            // Change at Next Login is a must option
            element.Add(new XAttribute(changePwdAtNxtLogonAttribute, settings.changePwdAtNextLogon.ToString()));
            // Show Password option
            element.Add(new XAttribute(showPwdAttribute, settings.showPassword));
            // Show unlock option
            element.Add(new XAttribute(showUnlockOption, settings.showUnlock));
            // Enable reset notifciation
            element.Add(new XAttribute(enbaleResetAttr, settings.enableResetNotification));
            //Enable unlock notification
            element.Add(new XAttribute("enableUnlockNotification", settings.enableUnlockNotification));
            // Random Password Generation
            element.Add(new XAttribute(enableRandomPasswordGenerationOption, settings.enableRandomPasswordGeneration));
            // Number of requests per day.
            element.Add(new XAttribute(noOfRequestsAttribute, settings.noOfRequestsPerDay));
            // Scope selected by the admin for which help desk shall means
            element.Add(new XAttribute(scopeAttribute,settings.scope));

            XElement resetPermissionAttributeElt;

            // Collect all the information that is got from the controls pertaining to reset permissions
            foreach (KeyValuePair<string, string> permission in settings.permissions)
            {
                // One resetPermission element per pair, in list order; for example ("CN=A",
                // "OU=B") becomes a controllerDn child holding CN=A and an inControllerDn child
                // holding OU=B.
                resetPermissionAttributeElt = new XElement(resetPermissionAttribute);
                resetPermissionAttributeElt.Add(new XElement(controllerDn, permission.Key));
                resetPermissionAttributeElt.Add(new XElement(inControllerDn, permission.Value));
                element.Add(resetPermissionAttributeElt);
            }            

            // The notificationSettings element is always written, even when both dictionaries are
            // empty, and its name differs from resetPermission, so LoadSettings routes it to the
            // notification branch.
            XElement notificationSettings = new XElement(notifySettingsElt);
            MailConfigurationSettings.SaveNotficationSetting(settings.DicHelpDeskResetNotification, MailConfigurationType.HelpDeskResetNotification, notificationSettings);            
            MailConfigurationSettings.SaveNotficationSetting(settings.DicHelpDeskUnlockNotification, MailConfigurationType.HelpDeskUnlockNotification, notificationSettings);
            element.Add(notificationSettings);

            if (Constants.isDebugEnabled) Tracer.LogExit();

            return element;
        }
        #endregion

        #region Public Variables 
        public  UserMustChangePasswordAtNextLogon changePwdAtNextLogon;        
        /// <summary>
        /// Stays -1 until LoadSettings reads a stored value.
        /// </summary>
        public int noOfRequestsPerDay = -1;
        public  bool showPassword;
        public  bool showUnlock;
        public bool enableRandomPasswordGeneration;
        public bool enableResetNotification;
        public bool enableUnlockNotification;
        /// <summary>
        /// The key is the controllerDn text and the value is the inControllerDn text.
        /// </summary>
        public List<KeyValuePair<string, string>> permissions = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Must not be null when saving, because an XAttribute with a null value throws
        /// ArgumentNullException.
        /// </summary>
        public string scope = string.Empty;
        /// <summary>
        /// Filled by MailConfigurationSettings.LoadDictionary and written by
        /// MailConfigurationSettings.SaveNotficationSetting, which set its key and array layout.
        /// </summary>
        public Dictionary<string, string []> DicHelpDeskResetNotification = new Dictionary<string, string[]>();
        public Dictionary<string, string[]> DicHelpDeskUnlockNotification = new Dictionary<string, string[]>();
        #endregion 
            

        #region Constants

        /// <summary>
        /// Names of the stored format; they must stay unchanged for previously saved settings to
        /// load, since several of them are required on read.
        /// </summary>
        private static readonly string resetPermissionsTitle = "resetPermissions";
        private static readonly string changePwdAtNxtLogonAttribute = "changePwdAtNxtLogon";
        private static readonly string showPwdAttribute = "showPassword";
        private static readonly string showUnlockOption = "showUnlockOption";
        private static readonly string enableRandomPasswordGenerationOption = "enableRandomPasswordGeneration";
        private static readonly string noOfRequestsAttribute = "noOfRequestsPerDay";
        private static readonly string scopeAttribute = "scope";
        private static readonly string resetPermissionAttribute = "resetPermission";
        private static readonly string controllerDn = "controllerDn";
        private static readonly string inControllerDn = "inControllerDn";
        private static readonly string enbaleResetAttr = "enableResetNotification";
        private static readonly string enbaleUnlockAttr = "enableUnlockNotification";
        private static readonly string notifySettingsElt = "notificationSettings";
        #endregion
    }

}
