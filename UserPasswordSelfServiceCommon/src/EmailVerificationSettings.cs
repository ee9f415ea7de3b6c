/*
 * Reads and writes the e-mail verification settings as one XML element. Its attributes hold the
 * URL valid time in minutes, the primary and secondary recipients, and whether each recipient uses
 * the default SMTP settings. GetClassFromXmString fills a new object from that XML, and
 * GetXmlStringFromClass writes the same attribute names back, so the two round-trip. Per-type mail
 * entries travel as child elements. MailConfigurationSettings loads them into DicEmailVerification
 * and saves them from it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ElreVan.Utilities;

namespace UserPasswordSelfServiceCommon
{
    public class EmailVerificationSettings
    {
        /// <summary>
        /// The reader and the writer share these names, so changing one stops existing XML from
        /// reading back.
        /// </summary>
        private static readonly string rootEltName = "emailVerificationSettings";

        private static readonly string validTimeAttr = "urlValidTimeinMin";

        private static readonly string primaryMailAttr = "toPrimaryMail";

        private static readonly string secondaryMailAttr = "toSecondaryMailId";

        private static readonly string useDefSMTPSecondaryAttr = "UseDefaultSMTPForSecondaryMail";

        private static readonly string useDefSMTPPrimaryAttr = "UseDefaultSMTPForPrimaryMail";
        #region members
        /// <summary>
        /// These defaults are what a null or empty XML string produces, because
        /// GetClassFromXmString then returns the fresh object untouched.
        /// </summary>
        public int UrlValidTime = 20;
        public string PrimaryMailId = string.Empty;
        public string SecondaryMailId = string.Empty;
        public Dictionary<string,string[]> DicEmailVerification = new Dictionary<string,string[]>();       
        public bool UseDefaultSMTPForPrimaryMail = true;
        public bool UseDefaultSMTPForSecondaryMail = true;
        #endregion

        public static EmailVerificationSettings GetClassFromXmString(string xmlString)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(xmlString);
            EmailVerificationSettings settings = new EmailVerificationSettings();
            if (!string.IsNullOrEmpty(xmlString))
            {
                XElement emailVerificationElt = XElement.Parse(xmlString);
                // TryParse writes 0 on failure, so the ternary puts back 20: "30" gives 30, and
                // "abc" gives 20.
                settings.UrlValidTime = Int32.TryParse(emailVerificationElt.Attribute(validTimeAttr).Value,
                    out settings.UrlValidTime) ? settings.UrlValidTime : 20;

                // A missing mail attribute yields an empty string through a throwaway XAttribute.
                settings.PrimaryMailId = (emailVerificationElt.Attribute(primaryMailAttr)
                    ?? new XAttribute(primaryMailAttr, string.Empty)).Value;

                settings.SecondaryMailId = (emailVerificationElt.Attribute(secondaryMailAttr)
                    ?? new XAttribute(secondaryMailAttr, string.Empty)).Value;

                // A missing SMTP flag defaults to true. A present value goes through bool.Parse,
                // which accepts "true" or "false" in any case and throws on anything else.
                settings.UseDefaultSMTPForPrimaryMail = bool.Parse((emailVerificationElt.Attribute(useDefSMTPPrimaryAttr)
                    ?? new XAttribute(useDefSMTPPrimaryAttr, true.ToString())).Value);
                settings.UseDefaultSMTPForSecondaryMail = bool.Parse((emailVerificationElt.Attribute(useDefSMTPSecondaryAttr)
                    ?? new XAttribute(useDefSMTPSecondaryAttr, true.ToString())).Value);
                
                // Every child element is passed on, whatever its name.
                foreach (XElement element in emailVerificationElt.Elements())
                    MailConfigurationSettings.LoadDictionary(settings.DicEmailVerification, element);
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();

            return settings;
        }

        public static string GetXmlStringFromClass(EmailVerificationSettings settings)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
           
            XElement emailVerificationElt = new XElement(rootEltName);
            // XAttribute writes the int and the bools in XML form, such as 20 and true, which the
            // reader parses back.
            emailVerificationElt.Add(new XAttribute(validTimeAttr, settings.UrlValidTime));
            emailVerificationElt.Add(new XAttribute (primaryMailAttr, settings.PrimaryMailId));
            emailVerificationElt.Add(new XAttribute (secondaryMailAttr, settings.SecondaryMailId));

            emailVerificationElt.Add(new XAttribute(useDefSMTPPrimaryAttr, settings.UseDefaultSMTPForPrimaryMail));
            emailVerificationElt.Add(new XAttribute(useDefSMTPSecondaryAttr, settings.UseDefaultSMTPForSecondaryMail));
            // The dictionary entries are appended as child elements, tagged with the
            // EmailVerification type.
            MailConfigurationSettings.SaveNotficationSetting(settings.DicEmailVerification,
            MailConfigurationType.EmailVerification, emailVerificationElt);
            if (Constants.isDebugEnabled)
                Tracer.LogExit(emailVerificationElt.ToString());
            return emailVerificationElt.ToString();
        }
    }
}
