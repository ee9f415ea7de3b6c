/*
 * Converts a whole toolbox layout, a list of tabs, to one XML string and back. Saving builds a
 * root element and appends each tab's XML, which ToolBoxTabManagement returns as a string and
 * which is re-parsed here. Loading parses the root and hands every child element, as a string, to
 * ToolBoxTabManagement. Tab order in the list matches element order in the XML in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Loading ToolBox Management-Object from ToolBox XML (in Store)
    /// </summary>
    public class ToolBoxManagement
    {
        /// <summary>
        /// Tabs in display order. Loading replaces this list with a new one rather than adding to
        /// it.
        /// </summary>
        public List<ToolBoxTabManagement> tabManagements = new List<ToolBoxTabManagement>();

        #region XML / Class

        /// <summary>
        /// Root element name, looked up once through SpellService when the class is first used.
        /// </summary>
        private static readonly string toolBox = SpellService.GetString(SpellStringId.ToolBoxXml_toolBox);


        /// <summary>
        /// XML für ToolBox laden
        /// </summary>
        /// <param name="selfupdateManagement">Klasse ToolBoxManagement</param>
        /// <returns>XML für ToolBox</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetXElementFromClass(ToolBoxManagement selfupdateManagement)
        {
            string retVal = string.Empty;

            //Parent
            XElement root = new XElement(toolBox);

            XElement oneTabAsElement;
            foreach (ToolBoxTabManagement tabmanagement in selfupdateManagement.tabManagements)
            {
                oneTabAsElement = XElement.Parse(ToolBoxTabManagement.GetXElementFromClass(tabmanagement));
                root.Add(oneTabAsElement);
            }

            retVal = root.ToString();

            return retVal;
        }


        /// <summary>
        /// Klasse ToolBoxManagement laden
        /// </summary>
        /// <param name="xml">ToolBoxxml</param>
        /// <returns>Klasse</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ToolBoxManagement GetClassFromXElement(string xml)
        {
            ToolBoxManagement retVal = new ToolBoxManagement();

            List<ToolBoxTabManagement> tabs = new List<ToolBoxTabManagement>();

            try
            {
                XElement parent = XElement.Parse(xml);

                // Every child element is taken as a tab, and neither the root's name nor the
                // children's names are checked.
                foreach (XElement tab in parent.Elements())
                {
                    tabs.Add(ToolBoxTabManagement.GetClassFromXElement(tab.ToString()));
                }

                retVal.tabManagements = tabs;
            }
            catch (Exception ex)
            {
                // Errors in the outer document, such as malformed XML or a null string, reach the
                // caller here. Errors inside a single tab are caught within ToolBoxTabManagement
                // and never arrive here.
                throw ex;
            }

            return retVal;
        }

        #endregion
    }
}
