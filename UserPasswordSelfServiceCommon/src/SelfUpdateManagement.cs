/*
 * Holds the self-update tab settings and converts them to and from a SelfUpdate XML element that
 * has one child per tab. Each tab is handed to TabManagement, which reads or writes its own
 * element and its field children. This class therefore handles only the outer element and the
 * order of the tabs. Tabs keep document order on load and list order on save.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;

namespace UserPasswordSelfServiceCommon
{
	/// <summary>
	/// SelfUpdateManagement is the class which categories the settings of Self-update.This class converts the settings of self update to and from xml.This class manages settings, read and write mode through out the application.
	/// </summary>
	public class SelfUpdateManagement
	{
		/// <summary>
		/// This is the private readonly member of SelfUpdateManagement class
		/// </summary>
		private static readonly string selfUpdateElt= "SelfUpdate";
		
		/// <summary>
		/// AvailableTabs is the List property of the class,which contains list of the allowed operation for self update tab.
		/// </summary>
		public List<TabManagement> availableTabs = new List<TabManagement>() ;
		
		/// <summary>
		/// GetClassFromXEelement Retrieves SelfUpdateManagement class from the XML string.
		/// </summary>
		/// <param name="xml">This is the XML string parameter in which XML is present</param>
		/// <returns>This returns the SelfUpdateManagement type class after retrieving from xml</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static SelfUpdateManagement GetClassFromXElement(string xml)
		{
			if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogEntrace();
			SelfUpdateManagement selfUpdateManagement = new SelfUpdateManagement() ;
            // Tabs are gathered in a separate list that is assigned only after the loop finishes.
            // An exception part way through therefore leaves availableTabs empty rather than half
            // filled.
            List<TabManagement> tabManagementList = new List<TabManagement>();
			try
			{
				// A null or malformed string throws here, is caught below, and an object with no
				// tabs is returned.
				XElement selfUpdateXelt =XElement.Parse(xml);
				if(xml != null)
				{
                    string currentXml = string.Empty;
					// Every child element is read as a tab whatever its name.
					foreach (XElement tabXelt in selfUpdateXelt.Elements())
					{ 
						//retrieving one tab
						currentXml = tabXelt.ToString();
						// TabManagement.GetClassFromXElement catches its own errors, so a
						// malformed tab still adds an entry and does not end the loop.
						tabManagementList.Add(TabManagement.GetClassFromXElement(currentXml));
					}	
					selfUpdateManagement.availableTabs = tabManagementList;
				}
			}
			catch (Exception e)
			{
                if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogException(e);
			}
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogExit();
            return selfUpdateManagement;

				

		}
		
		/// <summary>
		/// GetXElementFromClass retrieves XML string which represent the property of SelfUpdateManagement under one xelement
		/// </summary>
		/// <param name="selfUpdateManagement">This parameter contains the self update settings</param>
		/// <returns>This function returns the XML in string format</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetXElementFromClass(SelfUpdateManagement selfUpdateManagement)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogEntrace();
            // Initializing the XML
            XElement selfUpdateXelt = new XElement(selfUpdateElt);
            foreach (TabManagement tabManagement in selfUpdateManagement.availableTabs)
            {
                // Each tab is turned into text by TabManagement and parsed again so it can be
                // nested. An empty availableTabs gives a bare SelfUpdate element.
                XElement tabsXelt = XElement.Parse(TabManagement.GetXElementFromClass(tabManagement));
                selfUpdateXelt.Add(tabsXelt);
            }
            string xml = selfUpdateXelt.ToString();
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogExit();
            return xml;
        }
	}
}
