/*
 * The catalogue of directory attributes that users can be searched by (Admin/SearchSettings.aspx):
 * kept in Common's SearchAttributes file beside the program. Which of them are in use, and the
 * other settings of the admin settings pages, are in the general settings (UserManagement.cs).
 */
using System.IO;
using UserPasswordSelfServiceCommon;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement
    {
        private static readonly object searchAttributesLock = new object();

        /// <summary>
        /// The saved catalogue, or, before one is saved, Common's default attributes, each shown
        /// under its own name.
        /// </summary>
        public string LoadSearchAttributesSettingsXml()
        {
            lock (searchAttributesLock)
            {
                if (File.Exists(Constants.SearchAttributesXmlPath))
                    return File.ReadAllText(Constants.SearchAttributesXmlPath);
            }
            SearchAttributes defaults = new SearchAttributes();
            foreach (string name in SearchAttributes.GetDefaultAttributes().Split(' '))
                defaults.attributes[name.ToLower()] = name;
            return SearchAttributes.GetXElementFromClass(defaults);
        }

        public void SaveSearchAttributesSettingsXml(string xml, string scopeDn)
        {
            lock (searchAttributesLock)
                File.WriteAllText(Constants.SearchAttributesXmlPath, xml);
        }
    }
}
