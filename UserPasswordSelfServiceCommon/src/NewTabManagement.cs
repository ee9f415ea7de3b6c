/*
 * Stores one tab of a self-update layout as a tab element with a tabName attribute and one child
 * per group, and reads it back. Each group is written to text by NewGroupManagement and parsed
 * into an element so it nests as a child. On reading, every child element is passed as text to
 * NewGroupManagement.GetClassFromXElement.
 */
namespace UserPasswordSelfServiceCommon
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using ElreVan.Utilities;

    public class NewTabManagement
    {
        private static readonly string tab = "tab";
        private static readonly string tabNameText = "tabName";
        public string tabName = string.Empty;
        public List<NewGroupManagement> groupManagement = new List<NewGroupManagement>();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetXElementFromClass(NewTabManagement tabManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            string xElt = string.Empty;
            // tabName must not be null, because XAttribute rejects null values.
            XElement tabXElt = new XElement(NewTabManagement.tab);
            tabXElt.Add(new XAttribute(NewTabManagement.tabNameText, tabManagement.tabName));
            foreach (NewGroupManagement groupManagement in tabManagement.groupManagement)
            {
                XElement xEnalbledConnectors = XElement.Parse(NewGroupManagement.GetXElementFromClass(groupManagement));
                tabXElt.Add(xEnalbledConnectors);
            }

            xElt = tabXElt.ToString();
            if (Constants.isDebugEnabled)
                Tracer.LogExit(xElt);
            return xElt;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static NewTabManagement GetClassFromXElement(string xml)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(xml);
            NewTabManagement tabManagement = new NewTabManagement();
            List<NewGroupManagement> tabGroupMgmt = new List<NewGroupManagement>();
            try
            {
                XElement xEltTabMenu = XElement.Parse(xml);
                // A missing tabName attribute throws into the catch below, leaving an empty name
                // and no groups.
                tabManagement.tabName = xEltTabMenu.Attribute(NewTabManagement.tabNameText).Value;
                foreach (XElement tabMgmt in xEltTabMenu.Elements())
                {
                    tabGroupMgmt.Add(NewGroupManagement.GetClassFromXElement(tabMgmt.ToString()));
                }
                // Groups are attached only after every child parses, so a failure partway through
                // keeps tabName but leaves the group list empty.
                tabManagement.groupManagement = tabGroupMgmt;
            }
            catch (Exception ex)
            {
                // Failures are logged only when debugging is on, and the partly filled tab is
                // still returned.
                if (Constants.isDebugEnabled)
                    Tracer.LogException(ex);
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(tabManagement.tabName);
            return tabManagement;
        }
    }
}
