/*
 * Converts a string-to-string attribute map into an XML string of entry elements and back, and
 * supplies a default list of attribute names separated by spaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ElreVan.Utilities;

namespace UserPasswordSelfServiceCommon
{
    public class SearchAttributes
    {
        public Dictionary<string, string> attributes = new Dictionary<string, string>();

        /// <summary>
        /// The output looks like &lt;root&gt;&lt;entry key="company" value="x" /&gt;&lt;/root&gt;;
        /// an empty dictionary gives just an empty root element.
        /// </summary>
        public static string GetXElementFromClass(SearchAttributes searchAttributes)
        {
            XElement rootElt = new XElement("root");
            foreach (var item in searchAttributes.attributes)
            {
                XElement elt = new XElement("entry");
                elt.Add(new XAttribute("key", item.Key));
                elt.Add(new XAttribute("value", item.Value));

                rootElt.Add(elt);
            }
            return rootElt.ToString();
        }

        /// <summary>
        /// Null or empty input gives an empty map. Every child element is read whatever its name,
        /// and a repeated key makes Dictionary.Add throw.
        /// </summary>
        public static SearchAttributes GetClassFromXElement(string classAsString)
        {
            SearchAttributes obj = new SearchAttributes();
            if (!string.IsNullOrEmpty(classAsString))
            {
                XElement rootElt = XElement.Parse(classAsString);
                foreach (var element in rootElt.Elements())
                    obj.attributes.Add(element.Attribute("key").Value, element.Attribute("value").Value);
            }
            return obj;
        }


        public static string GetDefaultAttributes()
        {

            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            string[] attributes = { "LastName", "FirstName", "telephoneNumber", "company", "department", "ADObjectGUID", "ADObjectSID" };

            // Gives "LastName FirstName telephoneNumber ..." with a single space between names.
            string retVal = string.Join(" ", attributes);

            if (Constants.isDebugEnabled) Tracer.LogExit();

            return retVal;
        }
    }
}
