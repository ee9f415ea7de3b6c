/*
 * The service object behind IUserManagement and IHelpDeskManagement. This file holds the scope and
 * installation details and the settings kept in the general settings store of Common's
 * DataManagement (savesettings with one child per SettingsElements name). The directory
 * look-ups, sign-in and the licence are in the other parts of the class.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement : MarshalByRefObject, IUserManagement, IHelpDeskManagement
    {
        /// <summary>
        /// The attribute of the general settings that holds the encrypted installation date.
        /// </summary>
        private const string InstalledDateAttribute = "InstalledDate";

        private static readonly object storeLock = new object();
        private readonly ServiceSettings settings;

        public UserManagement(ServiceSettings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Published for the life of the program.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// On the first start, when the store holds no general settings, records the evaluation
        /// mode, the installed features, the supported languages, the administrators' group and
        /// the installation date. Settings that exist are never rewritten here.
        /// </summary>
        public void InstallGeneralSettings()
        {
            lock (storeLock)
            {
                XElement store = LoadStore();
                if (store.Element(SettingsElements.generalsettings.ToString()) != null)
                    return;
                GeneralSettings gs = GeneralSettings.GetClassFromXElement(new XElement(SettingsElements.generalsettings.ToString()).ToString());
                gs.installationMode = InstallationMode.EvaluationMode;
                gs.InstalledFeaturesCode = (int)(FunctionalMode.SelfService | FunctionalMode.HelpDesk | FunctionalMode.SelfUpdate);
                gs.supportedLanguages = string.Join(";", GeneralSettings.AllLanguages.Keys.ToArray());
                gs.adminGroup = settings.AdminGroup;
                gs.adminGroupGuid = GetGuidFromSamAccountName(settings.AdminGroup, GetDomainName());
                gs.InstalledDate = DataManagement.EncryptInstalledDate(DateTime.Now.ToString(CultureInfo.InvariantCulture));
                XElement general = XElement.Parse(GeneralSettings.GetXElemetFromClass(gs));
                general.Name = SettingsElements.generalsettings.ToString();
                store.Add(general);
                SaveStore(store);
            }
        }

        private XElement LoadStore()
        {
            string value = DataManagement.LoadDataFromActiveDirectory(GetScopeDistinguishedName(), Constants.GeneralSettingClassStoreName, Constants.ClassStoreAttribute);
            return string.IsNullOrEmpty(value) ? new XElement("savesettings") : XElement.Parse(value);
        }

        private void SaveStore(XElement store)
        {
            DataManagement.SaveDataToActiveDirectory(Constants.GeneralSettingClassStoreName, Constants.ClassStoreAttribute, store.ToString());
        }

        private string GetStoreChild(SettingsElements name)
        {
            lock (storeLock)
            {
                XElement child = LoadStore().Element(name.ToString());
                return child == null ? string.Empty : child.ToString();
            }
        }

        /// <summary>
        /// The child element of a settings part that is kept inside a wrapper of that part's name.
        /// </summary>
        private string GetWrappedStoreChild(SettingsElements name)
        {
            lock (storeLock)
            {
                XElement child = LoadStore().Element(name.ToString());
                return child == null || child.FirstNode == null ? string.Empty : child.Elements().First().ToString();
            }
        }

        private void SetStoreChild(XElement value)
        {
            lock (storeLock)
            {
                XElement store = LoadStore();
                XElement old = store.Element(value.Name);
                if (old != null)
                    old.Remove();
                store.Add(value);
                SaveStore(store);
            }
        }

        private GeneralSettings GetGeneralSettings()
        {
            return GeneralSettings.GetClassFromXElement(GetGeneralSettingsXML(GetScopeDistinguishedName()));
        }

        #region Scope and installation
        public string GetScopeDistinguishedName()
        {
            if (!string.IsNullOrEmpty(settings.ScopeDN))
                return settings.ScopeDN;
            return Domain.GetCurrentDomain().GetDirectoryEntry().Properties["distinguishedName"].Value.ToString();
        }

        public string GetDomainName()
        {
            return string.IsNullOrEmpty(settings.DomainName) ? GetInstalledDomain() : settings.DomainName;
        }

        public string GetInstalledDomain()
        {
            return Domain.GetCurrentDomain().Name;
        }

        public string GetInstalledMachine()
        {
            return Constants.GetCurrentMachineName();
        }

        public List<string> GetSupportedLanguages(string scopeDn)
        {
            Dictionary<string, string> all = GeneralSettings.AllLanguages;
            return GeneralSettings.GetClassFromXElement(GetGeneralSettingsXML(scopeDn)).supportedLanguages.Split(';').Where(all.ContainsKey).ToList();
        }

        public bool IsMultiDC()
        {
            return Domain.GetCurrentDomain().DomainControllers.Count > 1;
        }
        #endregion

        #region Settings
        public string GetGeneralSettingsXML(string scopeDn)
        {
            return GetStoreChild(SettingsElements.generalsettings);
        }

        /// <summary>
        /// Stores the general settings as given, except the installation date, which stays the one
        /// recorded on the first start.
        /// </summary>
        public void SaveGeneralSettingsXml(string xml, string scopeDn, string adminUser, string adminPassword, string adminDomain)
        {
            lock (storeLock)
            {
                XElement general = XElement.Parse(xml);
                general.Name = SettingsElements.generalsettings.ToString();
                XElement stored = LoadStore().Element(general.Name);
                general.SetAttributeValue(InstalledDateAttribute, stored == null ? null : (string)stored.Attribute(InstalledDateAttribute));
                SetStoreChild(general);
            }
        }

        public string GetMailServerSettingsXML(string scopeDn)
        {
            return GetWrappedStoreChild(SettingsElements.mailserversettings);
        }

        public void SaveMailServerSettingsXml(string xml, string scopeDn, string adminUser, string adminDomain, string adminPassword)
        {
            SetStoreChild(new XElement(SettingsElements.mailserversettings.ToString(), XElement.Parse(xml)));
        }

        public string GetAlternateMailServerSettingsXML(string scopeDn)
        {
            return GetWrappedStoreChild(SettingsElements.alternatemailserversettings);
        }

        public void SaveAlternateMailServerSettingsXml(string xml, string scopeDn, string adminUser, string adminDomain, string adminPassword)
        {
            SetStoreChild(new XElement(SettingsElements.alternatemailserversettings.ToString(), XElement.Parse(xml)));
        }
        #endregion

        #region Self-service policies and self-update layouts
        /// <summary>
        /// All policies as one string of [name]xml parts, empty when none was created.
        /// </summary>
        public string GetAllSelfServicePoliciesSettingXML(string scopeDn, string adminUser, string adminDomain, string adminPassword)
        {
            return DataManagement.LoadDataFromActiveDirectory(scopeDn, Constants.SelfServicePolicyClassStoreName, Constants.SelfServicePolicySettingsAttribute) ?? string.Empty;
        }

        /// <summary>
        /// All self-update layouts, stored in the same [name]xml form as the policies.
        /// </summary>
        public string GetAllSelfUpdateSettingXML(string scopeDn, string userName, string domain, string password)
        {
            return DataManagement.LoadDataFromActiveDirectory(scopeDn, Constants.SelfUpdateClassStoreName, Constants.ClassStoreAttribute) ?? string.Empty;
        }
        #endregion
    }
}
