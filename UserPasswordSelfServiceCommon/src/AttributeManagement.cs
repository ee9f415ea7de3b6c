/*
 * Converts an attribute's display settings to and from a single XML element named Attribute, with
 * one XML attribute per field. GetXElementFromClass writes every field. It joins the values list
 * with semicolons and, for the Telephone format, nests the telephone settings XML as a child
 * element. GetClassFromXElement reads the fields back, splitting the list through GetListOfString
 * and reading the child back as text. Both directions use the same private name constants, so
 * renaming one changes the stored format for writing and reading alike.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;


namespace UserPasswordSelfServiceCommon
{
    public class AttributeManagement
    {

        private static readonly string titleElt = "Attribute";

        private static readonly string nameAttribute = "AttributeName";

        private static readonly string displayNameAttribute = "DisplayName";

        private static readonly string defaultValAttribute = "DefaultValue";

        private static readonly string regExpAttribute = "RegularExpressionCode";

        private static readonly string isVisibleAttribute = "IsVisible";
        private static readonly string isEditableAttribute = "IsEditable";

        private static readonly string isRequiredAttribute = "IsRequired";

        private static readonly string valsAttribute = "Values";

        private static readonly string attributeFormatAttribute = "AttributeFormat";

        /// <summary>
        /// This is the name of a child element, not an XML attribute. Only the reader looks it up
        /// by this name; the writer nests whatever element telephoneMangement parses to.
        /// </summary>
        private static readonly string telePhoneSettingsAttribute = "TelephoneNumberSetting";

        /// <summary>
        /// Holds the XML text of the telephone settings element. It is used only when
        /// attributeFormat is Telephone, and it must parse as one element to be written.
        /// </summary>
        public string telephoneMangement = string.Empty;

        public string attributeName = string.Empty;

        public string displayName = string.Empty;

        public string defaultValue = string.Empty;

        public string regExp = string.Empty;

        public bool IsVisible;

        public bool IsEditable;

        public bool IsRequired;

        /// <summary>
        /// The list is stored as one semicolon-joined value, so an item that contains a semicolon
        /// comes back as two items.
        /// </summary>
        public List<string> values = new List<string>();

        /// <summary>
        /// Written by name with ToString and parsed back ignoring case.
        /// </summary>
        public AttributeFormat attributeFormat;

        public static string GetXElementFromClass(AttributeManagement attributeManagement)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(new object[0]);
            XElement xElement = new XElement(AttributeManagement.titleElt);
            // Each string field must be non-null, because an XAttribute with a null value throws
            // and this method does not catch that.
            xElement.Add(new XAttribute(AttributeManagement.nameAttribute, attributeManagement.attributeName));
            xElement.Add(new XAttribute(AttributeManagement.displayNameAttribute, attributeManagement.displayName));
            xElement.Add(new XAttribute(AttributeManagement.defaultValAttribute, attributeManagement.defaultValue));
            xElement.Add(new XAttribute(AttributeManagement.regExpAttribute, attributeManagement.regExp));
            // Booleans are written as true or false, which bool.Parse on the reading side accepts.
            xElement.Add(new XAttribute(AttributeManagement.isVisibleAttribute, attributeManagement.IsVisible));
            xElement.Add(new XAttribute(AttributeManagement.isEditableAttribute, attributeManagement.IsEditable));
            xElement.Add(new XAttribute(AttributeManagement.isRequiredAttribute, attributeManagement.IsRequired));
            // For example, values a and b give "a;b", and an empty list gives an empty string.
            xElement.Add(new XAttribute(AttributeManagement.valsAttribute, string.Join(";", attributeManagement.values.ToArray())));
            xElement.Add(new XAttribute(AttributeManagement.attributeFormatAttribute, attributeManagement.attributeFormat.ToString()));
            if (attributeManagement.attributeFormat == AttributeFormat.Telephone)
            {
                // If telephoneMangement is empty or is not well-formed XML, Parse throws. The
                // element is then written without the child, and the failure is only logged.
                try
                {
                    XElement content = XElement.Parse(attributeManagement.telephoneMangement);
                    xElement.Add(content);
                }
                catch (System.Exception ee)
                {

                    if (Constants.isDebugEnabled)
                        ElreVan.Utilities.Tracer.LogException(ee);

                }
            }
            string result = xElement.ToString();
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(new object[0]);
            return result;
        }

        /// <summary>
        /// Any missing attribute or unparsable value throws inside the try and is swallowed. The
        /// object then keeps initial values for that field and every later one: a missing IsVisible
        /// leaves IsVisible, IsEditable, IsRequired, values and the format unset.
        /// </summary>
        public static AttributeManagement GetClassFromXElement(string xml)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(new object[0]);
            AttributeManagement attributeManagement = new AttributeManagement();
            try
            {
                XElement xElement = XElement.Parse(xml);
                attributeManagement.attributeName = xElement.Attribute(AttributeManagement.nameAttribute).Value;
                attributeManagement.displayName = xElement.Attribute(AttributeManagement.displayNameAttribute).Value;
                attributeManagement.defaultValue = xElement.Attribute(AttributeManagement.defaultValAttribute).Value;
                attributeManagement.regExp = xElement.Attribute(AttributeManagement.regExpAttribute).Value;
                attributeManagement.IsVisible = bool.Parse(xElement.Attribute(AttributeManagement.isVisibleAttribute).Value);
                attributeManagement.IsEditable = bool.Parse(xElement.Attribute(AttributeManagement.isEditableAttribute).Value);
                attributeManagement.IsRequired = bool.Parse(xElement.Attribute(AttributeManagement.isRequiredAttribute).Value);
                // An empty Values attribute comes back as a list holding one empty string, not as
                // an empty list.
                attributeManagement.values = GetListOfString(xElement.Attribute(AttributeManagement.valsAttribute).Value);
                attributeManagement.attributeFormat = (AttributeFormat)System.Enum.Parse(typeof(AttributeFormat), xElement.Attribute(AttributeManagement.attributeFormatAttribute).Value, true);
                // Only Telephone reads the child. Its full XML text, including its own tag,
                // becomes telephoneMangement, which is what the writer expects to parse.
                if (attributeManagement.attributeFormat == AttributeFormat.Telephone)
                    attributeManagement.telephoneMangement = xElement.Element(AttributeManagement.telePhoneSettingsAttribute).ToString();
            }
            catch (System.Exception ex)
            {
                if (Constants.isDebugEnabled)
                    ElreVan.Utilities.Tracer.LogException(ex);
            }
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(new object[] { attributeManagement.attributeName });
            // Never returns null, even when parsing failed.
            return attributeManagement;
        }

        /// <summary>
        /// Splits on ';' and keeps empty entries, so "a;;b" gives three items and "" gives one
        /// empty item.
        /// </summary>
        private static List<string> GetListOfString(string joinString)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(new object[0]);
            string[] source = joinString.Split(new char[]
			{
				';'
			});
            List<string> list = new List<string>(source);
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(new object[] { list.Count });
            return list;
        }
    }
}
