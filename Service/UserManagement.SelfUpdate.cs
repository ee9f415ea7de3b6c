/*
 * The self-update part of the service object: the layouts that administrators design (kept in the
 * self-update class store as [name]xml parts, like the policies), the tool box of fields and the
 * named regular expressions that the layout editor offers, and a user's own values of the
 * attributes a layout names, read from and written to the user's directory entry.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement
    {
        /// <summary>
        /// The value that stands for "not set" in a field's settings (regExp, options, lengths).
        /// </summary>
        private const string NotSet = "none";

        /// <summary>
        /// The state folder's copy of a file that ships beside the program (the tool box, the
        /// regular expressions): read from the state folder once saved there, else the shipped one.
        /// </summary>
        private string StateFileOrShipped(string shippedPath, bool forWriting)
        {
            string statePath = Path.Combine(settings.StateFolder, Path.GetFileName(shippedPath));
            return forWriting || File.Exists(statePath) ? statePath : shippedPath;
        }

        #region Tool box and regular expressions
        public string GetToolBoxXml()
        {
            return File.ReadAllText(StateFileOrShipped(Constants.ToolBoxXmlPath, false));
        }

        public void SetToolBoxXml(string xml)
        {
            lock (storeLock)
                XElement.Parse(xml).Save(StateFileOrShipped(Constants.ToolBoxXmlPath, true));
        }

        /// <summary>
        /// The named regular expressions: a RegExps element with one RegExp child per name, its
        /// text the expression.
        /// </summary>
        public Dictionary<string, string> GetRegExpDictionary()
        {
            string path = StateFileOrShipped(Constants.RegExpXmlPath, false);
            Dictionary<string, string> regExps = new Dictionary<string, string>();
            if (File.Exists(path))
                foreach (XElement regExp in XElement.Load(path).Elements("RegExp"))
                    regExps[(string)regExp.Attribute("name")] = regExp.Value;
            return regExps;
        }

        public void SetRegExpDictionary(Dictionary<string, string> regExpDictionary)
        {
            lock (storeLock)
                new XElement("RegExps", regExpDictionary.Select(pair => new XElement("RegExp", new XAttribute("name", pair.Key), pair.Value)))
                    .Save(StateFileOrShipped(Constants.RegExpXmlPath, true));
        }
        #endregion

        #region Layouts
        private Dictionary<string, string> GetAllLayouts(string scopeDn)
        {
            return SelfServicePolicySettings.DictionaryOfResetPolicy(GetAllSelfUpdateSettingXML(scopeDn, null, null, null));
        }

        private static void SaveLayouts(Dictionary<string, string> layouts)
        {
            DataManagement.SaveDataToActiveDirectory(Constants.SelfUpdateClassStoreName, Constants.ClassStoreAttribute, SelfServicePolicySettings.GetStringFromDictOfResetPolicy(layouts));
        }

        /// <summary>
        /// One layout's XML, or empty when no layout has that name.
        /// </summary>
        public string GetSelfUpdateXml(string layoutName, string scopeDn)
        {
            string xml;
            return GetAllLayouts(scopeDn).TryGetValue(layoutName ?? string.Empty, out xml) ? xml : string.Empty;
        }

        /// <summary>
        /// Adds an imported layout under the given name, ranked after the others. Refused with
        /// LayoutNameAlreadyExists when a layout has that name in any letter case, and with
        /// InvalidLayoutFormat when the XML is no self-update layout.
        /// </summary>
        public bool AddSelfUpdateLayoutSettings(string layoutName, string layoutXml, string scopeDn, string adminUser, string adminDomain, string adminPassword, out ServiceCodes code)
        {
            lock (storeLock)
            {
                Dictionary<string, string> layouts = GetAllLayouts(scopeDn);
                if (layouts.Keys.Any(name => name.Equals(layoutName, StringComparison.OrdinalIgnoreCase)))
                {
                    code = ServiceCodes.LayoutNameAlreadyExists;
                    return false;
                }
                XElement element;
                try
                {
                    element = XElement.Parse(layoutXml);
                }
                catch (System.Xml.XmlException)
                {
                    element = null;
                }
                if (element == null || element.Name != "SelfUpdate" || element.Attribute("layout") == null || layoutName.IndexOfAny(new[] { '[', ']' }) >= 0)
                {
                    code = ServiceCodes.InvalidLayoutFormat;
                    return false;
                }
                NewSelfUpdateManagement layout = NewSelfUpdateManagement.GetClassFromXElement(layoutXml);
                layout.layout = layoutName;
                layout.rank = NewSelfUpdateManagement.GetMaximumRank(layouts) + 1;
                layouts.Add(layoutName, NewSelfUpdateManagement.GetXElementFromClass(layout));
                SaveLayouts(layouts);
                code = ServiceCodes.Success;
                return true;
            }
        }

        public void SaveAllSelfUpdateSettings(string allLayouts, string scopeDn, string adminUser, string adminPassword, string adminDomain)
        {
            lock (storeLock)
                DataManagement.SaveDataToActiveDirectory(Constants.SelfUpdateClassStoreName, Constants.ClassStoreAttribute, allLayouts);
        }

        /// <summary>
        /// Swaps the ranks of two layouts; nothing changes when either name is unknown.
        /// </summary>
        public void ExchangeRankOfSelfUpdateLayouts(string scopeDn, string layoutA, string layoutB, string adminUser, string adminPassword, string adminDomain)
        {
            lock (storeLock)
            {
                Dictionary<string, string> layouts = GetAllLayouts(scopeDn);
                if (!layouts.ContainsKey(layoutA) || !layouts.ContainsKey(layoutB))
                    return;
                NewSelfUpdateManagement a = NewSelfUpdateManagement.GetClassFromXElement(layouts[layoutA]);
                NewSelfUpdateManagement b = NewSelfUpdateManagement.GetClassFromXElement(layouts[layoutB]);
                int rank = a.rank;
                a.rank = b.rank;
                b.rank = rank;
                layouts[layoutA] = NewSelfUpdateManagement.GetXElementFromClass(a);
                layouts[layoutB] = NewSelfUpdateManagement.GetXElementFromClass(b);
                SaveLayouts(layouts);
            }
        }
        #endregion

        #region A user's own values
        private static IEnumerable<NewAttributeManagement> LayoutFields(NewSelfUpdateManagement layout)
        {
            return layout.tabManagements.SelectMany(tab => tab.groupManagement).SelectMany(group => group.attributeManagement);
        }

        private DirectoryEntry GetUserEntry(string userName)
        {
            SearchResult result = FindBySamAccountName(userName);
            if (result == null)
                throw new ArgumentException("No such user: " + userName);
            return result.GetDirectoryEntry();
        }

        /// <summary>
        /// The user's values of the attributes the layout names, by attribute name; attributes
        /// without a value are left out. A photo comes as its bytes, a user search box (such as
        /// manager) as the GUID of the object its DN names.
        /// </summary>
        public Dictionary<string, object> GetUsersSelfUpdateValues(string userName, string scopeDn, string authenticatedUser, string layoutXml)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            using (DirectoryEntry user = GetUserEntry(userName))
                foreach (NewAttributeManagement field in LayoutFields(NewSelfUpdateManagement.GetClassFromXElement(layoutXml)))
                {
                    object value = user.Properties[field.ldap].Value;
                    if (value == null || values.ContainsKey(field.ldap))
                        continue;
                    if (field.format == NewFormat.Usersearchbox)
                        value = GetGuidFromDN(value.ToString());
                    values.Add(field.ldap, value is byte[] ? value : value.ToString());
                }
            return values;
        }

        /// <summary>
        /// Writes the given values to the user's own entry. Only editable fields of the layout are
        /// written; a text that its field's regular expression refuses stops the whole save with
        /// UnauthorizedAccessException, which names the field. An empty value clears the attribute.
        /// The audit records the names of the attributes written.
        /// </summary>
        public void SetUsersAllData(string userName, string scopeDn, string authenticatedUser, string policyXml, string layoutName, string clientIp, Dictionary<string, object> values)
        {
            Dictionary<string, NewAttributeManagement> fields = new Dictionary<string, NewAttributeManagement>(StringComparer.OrdinalIgnoreCase);
            foreach (NewAttributeManagement field in LayoutFields(NewSelfUpdateManagement.GetClassFromXElement(GetSelfUpdateXml(layoutName, scopeDn))))
                if (field.editable)
                    fields[field.ldap] = field;
            Dictionary<string, string> regExps = GetRegExpDictionary();
            foreach (KeyValuePair<string, object> pair in values)
            {
                NewAttributeManagement field;
                if (!fields.TryGetValue(pair.Key, out field))
                    throw new UnauthorizedAccessException(pair.Key + " is not an editable field of the layout " + layoutName + ".");
                string text = pair.Value as string;
                string pattern;
                if (!string.IsNullOrEmpty(text) && regExps.TryGetValue(field.regExp ?? NotSet, out pattern) && !Regex.IsMatch(text, pattern))
                    throw new UnauthorizedAccessException(field.displayName + ": the value does not have the required form.");
            }
            using (DirectoryEntry user = GetUserEntry(userName))
            {
                foreach (KeyValuePair<string, object> pair in values)
                {
                    bool empty = pair.Value == null || (pair.Value is string && ((string)pair.Value).Length == 0);
                    if (empty)
                        user.Properties[pair.Key].Clear();
                    else
                        user.Properties[pair.Key].Value = pair.Value;
                }
                user.CommitChanges();
            }
            AuditLog.Write(AuditType.SelfService, Activity.SelfUpdate, userName, GetDomainName(), clientIp, string.Empty, string.Join(";", values.Keys.ToArray()));
        }
        #endregion
    }
}
