/*
 * Holds one self-update tab's name, its enabled flag and a list of per-field settings, and
 * converts them to and from a Tab XML element. Name and IsEnable are stored as attributes. Each
 * child element is one AttributeManagement entry, written and read through that class's own
 * string-based methods. SelfUpdateManagement calls these methods once for each tab in its list.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;

namespace UserPasswordSelfServiceCommon
{
	/// <summary>
	/// This is class for storing the Xml settings for a individual tab in self update.
	/// </summary>
	public class TabManagement
    {
        /// <summary>
        /// This is the private readonly member of TabManagement class
        /// </summary>
        private static readonly string tabAttribute = "Tab";
        private static readonly string nameAttribute = "Name";
        /// <summary>
        /// Save and load both use these names, so they must stay in step.
        /// </summary>
        private static readonly string isEnableAttribute = "IsEnable";

        /// <summary>
        /// Name is the name of the Tab
        /// </summary>
        public string tabName;

        /// <summary>
        /// attributeManageMent is the list object for managing different operation like view, edit or hide.
        /// </summary>
        public List<AttributeManagement> attributeManageMent = new List<AttributeManagement>();

        /// <summary>
        /// This bool member say whether an individual tab is to be shown or not
        /// </summary>
        public bool IsEnable = true;

        /// <summary>
        /// GetXElementFromClass Retrieves xml string which represent the property of TabManagement under one xelement
        /// </summary>
        /// <param name="tabManagement">This parameter contains the tab settings</param>
        /// <returns>This function returns the xml in string format</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetXElementFromClass(TabManagement tabManagement)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogEntrace();
            XElement tabXelt = new XElement(tabAttribute);
            // tabName must be set before saving. Calling ToString on a null name throws, and
            // nothing in this method catches it.
            tabXelt.Add(new XAttribute(nameAttribute, tabManagement.tabName.ToString()));
            // The bool is written as true or false, which Boolean.Parse on load accepts.
            tabXelt.Add(new XAttribute(isEnableAttribute, tabManagement.IsEnable));
            foreach (AttributeManagement attributeManagement in tabManagement.attributeManageMent)
            {
                // Each field setting is turned into text and parsed back so it can be nested, and
                // the list order becomes the element order.
                XElement attributeMgmtXelt = XElement.Parse(AttributeManagement.GetXElementFromClass(attributeManagement));
                tabXelt.Add(attributeMgmtXelt);
            }
            string xml = tabXelt.ToString();
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogExit();
            return xml;
        }

        /// <summary>
        /// Retrieves TabManagement class from the xml string.
        /// </summary>
        /// <param name="xml">This is the xml string parameter in which xml is present</param>
        /// <returns>This returns the TabManagement type class after retrieving from xml</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TabManagement GetClassFromXElement(string xml)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogEntrace();
            // Created before parsing, so a failed parse returns IsEnable true, a null tabName and
            // no field settings.
            TabManagement tabManagement = new TabManagement();
            try
            {
                XElement tabXElt = XElement.Parse(xml);
                List<AttributeManagement> attribManagementList = new List<AttributeManagement>();
                tabManagement.tabName = tabXElt.Attribute(nameAttribute).Value;
                // A missing or non-boolean IsEnable throws after tabName has been set. The tab
                // then keeps its name, stays enabled and has no field settings.
                tabManagement.IsEnable = Boolean.Parse(tabXElt.Attribute(isEnableAttribute).Value);
                string currentXml = string.Empty;
                // Every child element is read as a field setting whatever its name, in document
                // order.
                foreach (XElement attributeXelt in tabXElt.Elements())
                {
                    currentXml = attributeXelt.ToString();
                    attribManagementList.Add(AttributeManagement.GetClassFromXElement(currentXml));
                }
                // The field list replaces the default only when every child has been read.
                tabManagement.attributeManageMent = attribManagementList;
            }
            catch (Exception e)
            {
                if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogException(e);
            }
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogExit(tabManagement.tabName.ToString());
            return tabManagement;
        }
    }
}
