/*
 * Stores a self-update page layout as a SelfUpdate XML element, reads it back and ranks several
 * stored layouts. GetXElementFromClass writes layout, rank, appliesTo, linkToPolicy and
 * linkedPolicyName as attributes. It adds one child per tab, each built as text by
 * NewTabManagement and parsed back into an element. GetClassFromXElement reverses this, handing
 * every child to NewTabManagement. ArrangeLayOutByRank and GetMaximumRank take name-to-XML maps,
 * parse each layout through GetClassFromXElement and use only its rank.
 */
namespace UserPasswordSelfServiceCommon
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using ElreVan.Utilities;
    using System;
    using System.Linq;
    public class NewSelfUpdateManagement
    {
        public List<NewTabManagement> tabManagements = new List<NewTabManagement>();
        public string layout = string.Empty;
        public string appliesTo = string.Empty;
        public int rank = 1;
        public bool linkToPolicy = true;
        /// <summary>
        /// Stored in the linkedPolicyName attribute, not one named after this field.
        /// </summary>
        public string linkedPolicyIds = string.Empty;

        private static readonly string selfUpdate = "SelfUpdate";
        private static readonly string layoutText = "layout";
        private static readonly string rankText = "rank";
        private static readonly string appliesToText = "appliesTo";
        private static readonly string linkPolicyText = "linkToPolicy";
        private static readonly string linkedPolicyNameText = "linkedPolicyName";

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetXElementFromClass(NewSelfUpdateManagement selfupdateManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            string xElt = string.Empty;
            XElement selfUpdateXElt = new XElement(NewSelfUpdateManagement.selfUpdate);
            // XAttribute rejects null values, so layout, appliesTo and linkedPolicyIds must not be
            // null; the bool and int are written as text such as true and 1.
            selfUpdateXElt.Add(new XAttribute(NewSelfUpdateManagement.layoutText, selfupdateManagement.layout));
            selfUpdateXElt.Add(new XAttribute(NewSelfUpdateManagement.rankText, selfupdateManagement.rank));
            selfUpdateXElt.Add(new XAttribute(NewSelfUpdateManagement.appliesToText, selfupdateManagement.appliesTo));
            selfUpdateXElt.Add(new XAttribute(NewSelfUpdateManagement.linkPolicyText, selfupdateManagement.linkToPolicy));
            selfUpdateXElt.Add(new XAttribute(NewSelfUpdateManagement.linkedPolicyNameText, selfupdateManagement.linkedPolicyIds));

            foreach (NewTabManagement tabManagement in selfupdateManagement.tabManagements)
            {
                // Each tab comes back as text and is parsed into an element, so it nests as a
                // child rather than as escaped text.
                XElement xEnalbledConnectors = XElement.Parse(NewTabManagement.GetXElementFromClass(tabManagement));
                selfUpdateXElt.Add(xEnalbledConnectors);
            }
            xElt = selfUpdateXElt.ToString();

            if (Constants.isDebugEnabled)
                Tracer.LogExit(xElt);
            return xElt;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static NewSelfUpdateManagement GetClassFromXElement(string xml)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(xml);
            NewSelfUpdateManagement selfupdateManagement = new NewSelfUpdateManagement();
            List<NewTabManagement> tabManagements = new List<NewTabManagement>();
            try
            {
                XElement xEltSelfUpdate = XElement.Parse(xml);
                // layout, rank and appliesTo are required. A missing attribute or a non-numeric
                // rank throws into the outer catch, which keeps the fields set so far and leaves
                // the rest at their defaults. So a bad rank keeps layout but leaves rank 1 and no
                // tabs.
                selfupdateManagement.layout = xEltSelfUpdate.Attribute(NewSelfUpdateManagement.layoutText).Value;
                try
                {
                    // linkToPolicy and linkedPolicyName are optional; their own catches keep the
                    // defaults true and empty when they are missing or unreadable.
                    selfupdateManagement.linkToPolicy = Convert.ToBoolean(xEltSelfUpdate.Attribute(NewSelfUpdateManagement.linkPolicyText).Value);
                }
                catch
                {

                }
                selfupdateManagement.rank = Convert.ToInt32(xEltSelfUpdate.Attribute(NewSelfUpdateManagement.rankText).Value);
                selfupdateManagement.appliesTo = xEltSelfUpdate.Attribute(NewSelfUpdateManagement.appliesToText).Value;
                try
                {
                    selfupdateManagement.linkedPolicyIds = xEltSelfUpdate.Attribute(NewSelfUpdateManagement.linkedPolicyNameText).Value;
                }
                catch
                {

                }

                // Every child element is treated as a tab.
                foreach (XElement tabMgmt in xEltSelfUpdate.Elements())
                {
                    tabManagements.Add(NewTabManagement.GetClassFromXElement(tabMgmt.ToString()));
                }
                // The list is assigned only after all tabs parse, so a failure leaves the default
                // empty list.
                selfupdateManagement.tabManagements = tabManagements;
            }
            catch (Exception ex)
            {
                // The error is only logged, and only when debugging is on; the caller always gets
                // an object back.
                if (Constants.isDebugEnabled)
                    Tracer.LogException(ex);
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit(selfupdateManagement.layout);
            return selfupdateManagement;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Dictionary<string, int> ArrangeLayOutByRank(Dictionary<string, string> input)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Dictionary<string, int> layoutWithRank = new Dictionary<string, int>();
            
            Dictionary<string, int> arrangedLayoutList = new Dictionary<string, int>();
            foreach (KeyValuePair<string, string> alltabs in input) 
                layoutWithRank.Add(alltabs.Key, NewSelfUpdateManagement.GetClassFromXElement(alltabs.Value).rank);

            // orderby sorts in ascending order and keeps input order among equal ranks, and the
            // result dictionary is filled in that order. For example, ranks A 3, B 1 and C 2 give
            // B, C, A.
            var items = from keyValue in layoutWithRank.Keys
                        orderby layoutWithRank[keyValue]
                        select keyValue;

            foreach (string tabName in items) 
                arrangedLayoutList.Add(tabName, layoutWithRank[tabName]);

            if (Constants.isDebugEnabled)
                Tracer.LogExit(arrangedLayoutList.Count);
           
            return arrangedLayoutList;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetMaximumRank(Dictionary<string, string> input)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(input.Count);
            // Starting at 0 makes empty input, or input with only ranks of 0 or below, return 0;
            // ranks 2, 5 and 3 give 5.
            int max = 0;
            int rank;
            foreach (KeyValuePair<string, string> alltabs in input)
            {
                rank = NewSelfUpdateManagement.GetClassFromXElement(alltabs.Value).rank;
                if (max < rank)
                    max = rank;
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(max);
            return max;
        }
    }
}
