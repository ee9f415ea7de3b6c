/*
 * Converts one toolbox tab, a name plus its fields, between the object and an XML element. The
 * name is stored as an attribute of the tab element. Each field becomes a child element that
 * NewAttributeManagement produces as a string, which is re-parsed before it is appended, and
 * loading reverses this. Loading never throws to the caller: a failure yields a tab holding
 * whatever was set before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Loading ToolBoxTab Management-Object from ToolBoxTabManagement XML (in Store)
    /// </summary>
    public class ToolBoxTabManagement
    {
        /// <summary>
        /// Must not be null when saving, since XAttribute rejects a null value.
        /// </summary>
        public string tabName = string.Empty;

        public List<NewAttributeManagement> attributeManagement = new List<NewAttributeManagement>();




        #region XML / Class

        private static readonly string tab = SpellService.GetString(SpellStringId.ToolBoxTabXml_tab);
        private static readonly string tabNameText = SpellService.GetString(SpellStringId.ToolBoxTabXml_name);

        /// <summary>
        /// XML für ToolBoxTab laden
        /// </summary>
        /// <param name="tabManagement">Klasse ToolBoxTabManagement</param>
        /// <returns>XML für ToolBoxTab</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetXElementFromClass(ToolBoxTabManagement tabManagement)
        {
            string retVal = string.Empty;

            XElement tabElement = new XElement(tab);

            tabElement.Add(new XAttribute(tabNameText, tabManagement.tabName));

            XElement attribute;
            foreach (NewAttributeManagement attributeManagement in tabManagement.attributeManagement)
            {
                attribute = XElement.Parse(NewAttributeManagement.GetXElementFromClass(attributeManagement));
                tabElement.Add(attribute);
            }

            retVal = tabElement.ToString();

            return retVal;
        }


        /// <summary>
        /// Klasse ToolBoxTabManagement laden
        /// </summary>
        /// <param name="xml">ToolBoxTAbManagementxml</param>
        /// <returns>Klasse</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ToolBoxTabManagement GetClassFromXElement(string xml)
        {
            ToolBoxTabManagement retVal = new ToolBoxTabManagement();

            List<NewAttributeManagement> attributeManagement = new List<NewAttributeManagement>();

            try
            {
                XElement tab = XElement.Parse(xml);

                // A missing name attribute makes Value throw here, so the tab comes back with an
                // empty name and no fields.
                retVal.tabName = tab.Attribute(tabNameText).Value;

                // All child elements are treated as fields, read in document order.
                foreach (XElement attribute in tab.Elements())
                {
                    attributeManagement.Add(NewAttributeManagement.GetClassFromXElement(attribute.ToString()));
                }

                // The list is assigned only after every child has been read. If one field throws,
                // none of the fields already read are kept, and the tab keeps its empty default
                // list.
                retVal.attributeManagement = attributeManagement;
            }
            catch (Exception)
            {
            }

            return retVal;
        }

        #endregion
    }
}
