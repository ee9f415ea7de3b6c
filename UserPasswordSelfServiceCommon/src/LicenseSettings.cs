/*
 * Converts a license record to and from XML text. GetStringFromClass builds a LicenseSettings root
 * holding the product name, domain, machine and license code, plus one LicenseDetail element per
 * feature entry with its values stored as attributes. Save writes that same text to a file.
 * GetClassFromString rebuilds the domain, the machine and the feature list from such text, and
 * reports through its out code when the text has no ProductName element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ElreVan.Utilities;

namespace UserPasswordSelfServiceCommon
{
    [Serializable]
    public class LicenseSettings
    {
        string domainName = null;
        string machineName = null;
        string licenseCode = null;
        public string DomainName
        {
            get { return domainName; }
            set { domainName = value; }
        }
        public string MachineName
        {
            get { return machineName; }
            set { machineName = value; }
        }
        public string LicenseCode
        {
            get { return licenseCode; }
            set { licenseCode = value; }
        }

        /// <summary>
        /// Holds one entry per LicenseDetail element. The constructor stores the caller's list
        /// itself rather than a copy, so later changes to that list show up here.
        /// </summary>
        public List<LicenseFeatureParameters> LicDetails = new List<LicenseFeatureParameters>();

        public LicenseSettings()
        { }

        public LicenseSettings(string domainName,string machineName,string licenseCode ,List<LicenseFeatureParameters> licDetails)
        {
            DomainName = domainName;
            MachineName = machineName;
            this.licenseCode = licenseCode;            
            LicDetails = licDetails;
        }
        string licenseKey = null;

        public  string LicenseKey
        {
            get { return licenseKey; }
            set { licenseKey = value; }
        }

        public string GetStringFromClass()
        {
            XElement licEle = new XElement("LicenseSettings",
                new XElement("ProductName", Constants.ElreVanPasswordResetSuite),
                new XElement("DomainName", DomainName),
                new XElement("MachineName", MachineName),
                new XElement("LicenseCode", LicenseCode));

            XElement licDetailsEle = new XElement("LicenseDetails");
            // An empty list still produces an empty LicenseDetails element, which
            // GetClassFromString then reads back as zero entries.
            foreach (LicenseFeatureParameters lic in LicDetails)
            {
                XElement licElment = new XElement("LicenseDetail");
                licElment.Add(new XAttribute("LicenseFeature", lic.LicFeatureType));
                licElment.Add(new XAttribute("NoOfLicenses", lic.NoOfLics));
                licElment.Add(new XAttribute("ValidFrom", lic.ValidFrom));
                licElment.Add(new XAttribute("ValidUntil", lic.ValidUntil));
                licElment.Add(new XAttribute("LicenseKey", lic.LicenseKey));
                licElment.Add(new XAttribute("AppliedScopes", lic.AppliedScopes));
                licElment.Add(new XAttribute("ExcludedScopes", lic.ExcludedScopes));

                licDetailsEle.Add(licElment);
            }
            licEle.Add(licDetailsEle);
            Tracer.LogExit(licEle.ToString());
            return licEle.ToString();
        }

        public void Save(string filePath)
        {
            // Parsing the generated text back into an element keeps the file the same shape as the
            // string form. XElement.Save replaces any existing file at filePath.
            XElement licEle = XElement.Parse(GetStringFromClass());
            licEle.Save(filePath);            
        }

        public static LicenseSettings GetClassFromString(string licEltString, out ServiceCodes code)
        {
            // Only the presence of ProductName is checked, not its text. Malformed XML makes Parse
            // throw before any code is set.
            code = ServiceCodes.Success;
            LicenseSettings lsetting = null;
            XElement xTree = XElement.Parse(licEltString);

            if (xTree.Element("ProductName") == null)

                code = ServiceCodes.LicenseNotApplicable;

            else
            {
                lsetting = new LicenseSettings();
                // A missing DomainName, MachineName or LicenseDetails element causes a
                // NullReferenceException here rather than a service code.
                lsetting.DomainName = xTree.Element("DomainName").Value;
                lsetting.MachineName = xTree.Element("MachineName").Value;

                List<LicenseFeatureParameters> licDetails = new List<LicenseFeatureParameters>();
                foreach (var element in xTree.Element("LicenseDetails").Elements())
                {
                    LicenseFeatureParameters lic = new LicenseFeatureParameters();

                    // Both dates are parsed with the invariant culture, so the attribute text must
                    // be in a form that culture accepts, or Parse throws FormatException.
                    lic.ValidFrom = DateTime.Parse(element.Attribute("ValidFrom").Value, System.Globalization.CultureInfo.InvariantCulture);
                    lic.ValidUntil = DateTime.Parse(element.Attribute("ValidUntil").Value, System.Globalization.CultureInfo.InvariantCulture);
                    // The enum name is matched ignoring case, so a name that differs only in
                    // letter case still maps to its member. An unknown name throws
                    // ArgumentException.
                    lic.LicFeatureType = (LicenseFeatureTypes)Enum.Parse(typeof(LicenseFeatureTypes), element.Attribute("LicenseFeature").Value, true);

                    lic.NoOfLics = element.Attribute("NoOfLicenses").Value;

                    lic.LicenseKey = element.Attribute("LicenseKey").Value;
                    // The scope attributes are optional. The fallback attribute yields an empty
                    // string when either is absent, while the other attributes above are required
                    // and throw if missing.
                    lic.AppliedScopes = (element.Attribute("AppliedScopes") ?? new XAttribute("AppliedScopes", string.Empty)).Value;
                    lic.ExcludedScopes = (element.Attribute("ExcludedScopes") ?? new XAttribute("ExcludedScopes", string.Empty)).Value;

                    licDetails.Add(lic);
                }

                lsetting.LicDetails = licDetails;
            }

            return lsetting;
        }
    }
}
