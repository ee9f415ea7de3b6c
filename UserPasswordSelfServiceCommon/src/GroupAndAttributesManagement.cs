/*
 * Converts a named group of form attribute definitions to and from XML text. NewGroupManagement
 * writes one element that carries the group name. For each NewAttributeManagement in its list, it
 * calls that class's serializer and nests the resulting element. Reading walks the child elements
 * in document order and hands each one back to NewAttributeManagement, so list order survives a
 * round trip. Both readers catch and trace parse errors instead of throwing, so a caller always
 * gets an object back, though it may be only partly filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElreVan.Utilities;
using System.Xml.Linq;

namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Holds one group: its name and the ordered list of attribute definitions shown under it.
    /// </summary>
    public class NewGroupManagement
    {
        /// <summary>
        /// The element and attribute names are used both for writing and for reading, so changing
        /// them leaves previously saved XML unreadable by GetClassFromXElement.
        /// </summary>
        static readonly string group = Constants.line_162;
        static readonly string groupNameText = Constants.line_163;
        public string groupName = string.Empty; 
        public List<NewAttributeManagement> attributeManagement = new List<NewAttributeManagement>();
        
        public static string GetXElementFromClass(NewGroupManagement groupManagement)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            string groupXmlString = string.Empty;

            XElement group = new XElement(NewGroupManagement.group);
            group.Add(new XAttribute(NewGroupManagement.groupNameText, groupManagement.groupName));

            XElement attributeElement;
            // Each entry must be non-null, because the attribute serializer reads its fields
            // directly.
            foreach (NewAttributeManagement attributeManagement in groupManagement.attributeManagement)
            {
                // The attribute is serialized to text by its own class and parsed back into an
                // XElement so it can be nested under the group.
                attributeElement = XElement.Parse(NewAttributeManagement.GetXElementFromClass(attributeManagement));
                group.Add(attributeElement);
            }

            groupXmlString = group.ToString();

            if (Constants.isDebugEnabled) Tracer.LogExit(groupXmlString);
            return groupXmlString;
        }

        /// <summary>
        /// Any child element is treated as an attribute definition, whatever its name.
        /// </summary>
        public static NewGroupManagement GetClassFromXElement(string xml)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(xml);
            NewGroupManagement groupManagement = new NewGroupManagement();
            List<NewAttributeManagement> arrayList = new List<NewAttributeManagement>();

            // If the outer XML fails to parse or the group name attribute is missing, control
            // jumps to the catch before the list is assigned. The result then keeps an empty name
            // or the empty list created with the object.
            try
            {
                XElement group = XElement.Parse(xml);

                groupManagement.groupName = group.Attribute(NewGroupManagement.groupNameText).Value;

                // A failure inside a single attribute is caught by NewAttributeManagement itself,
                // so a bad child still adds a partly filled entry rather than stopping the group.
                foreach (var element in group.Elements())
                    arrayList.Add(NewAttributeManagement.GetClassFromXElement(element.ToString()));

                groupManagement.attributeManagement = arrayList;
            }
            catch (Exception e)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(e);
            }

            if (Constants.isDebugEnabled) Tracer.LogExit(groupManagement.groupName);
            return groupManagement;
        }
    }

    /// <summary>
    /// Describes one form field: which directory attribute it maps to, how it is shown and
    /// validated, and where it sits on the form.
    /// </summary>
    public class NewAttributeManagement
    {
        static readonly string attribute = Constants.line_164;
        static readonly string ldapText = Constants.line_165;
        static readonly string formatText = Constants.line_166;
        static readonly string displayNameText = Constants.line_167;
        static readonly string mandatoryText = Constants.line_168;
        static readonly string editableText = Constants.line_169;
        static readonly string helptextText = Constants.line_170;
        static readonly string regexpText = Constants.line_171;
        static readonly string optionsText = Constants.line_172;
        static readonly string maxlengthText = Constants.line_173;
        static readonly string minlengthText = Constants.line_174;
        static readonly string lengthEqualsText = Constants.line_175;
        static readonly string poitionXText = Constants.line_176;
        static readonly string positionYText = Constants.line_177;

        public string ldap = string.Empty;
        /// <summary>
        /// Written by its enum name and read back with a case-sensitive Enum.Parse; a new object
        /// holds default(NewFormat).
        /// </summary>
        public NewFormat format;
        public string displayName = string.Empty;
        public bool mandatory;
        public bool editable;
        public string helpText = string.Empty;
        public string regExp = string.Empty;
        public List<string> options = new List<string>();
        /// <summary>
        /// Length limits and grid positions are kept as text exactly as stored; nothing here checks
        /// that they are numbers.
        /// </summary>
        public string maxLength = string.Empty;
        public string minLength = string.Empty;
        public string lengthEquals = string.Empty;
        public string positionX = string.Empty;
        public string positionY = string.Empty;

        public static string GetXElementFromClass(NewAttributeManagement attributeManagement)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            string attributeString = string.Empty;

            XElement workingXelement = new XElement(NewAttributeManagement.attribute);

            workingXelement.Add(new XAttribute(NewAttributeManagement.ldapText, attributeManagement.ldap));
            workingXelement.Add(new XAttribute(NewAttributeManagement.formatText, attributeManagement.format));
            workingXelement.Add(new XAttribute(NewAttributeManagement.displayNameText, attributeManagement.displayName));
            // XAttribute writes bools as lowercase true or false, which bool.Parse accepts on
            // read.
            workingXelement.Add(new XAttribute(NewAttributeManagement.mandatoryText, attributeManagement.mandatory));
            workingXelement.Add(new XAttribute(NewAttributeManagement.editableText, attributeManagement.editable));
            workingXelement.Add(new XAttribute(NewAttributeManagement.helptextText, attributeManagement.helpText));
            workingXelement.Add(new XAttribute(NewAttributeManagement.regexpText, attributeManagement.regExp));
            // The options list is flattened into one attribute value, joined by the separator held
            // in Constants.line_178.
            workingXelement.Add(new XAttribute(NewAttributeManagement.optionsText, string.Join(Constants.line_178, attributeManagement.options.ToArray())));
            workingXelement.Add(new XAttribute(NewAttributeManagement.maxlengthText, attributeManagement.maxLength));
            workingXelement.Add(new XAttribute(NewAttributeManagement.minlengthText, attributeManagement.minLength));
            workingXelement.Add(new XAttribute(NewAttributeManagement.lengthEqualsText, attributeManagement.lengthEquals));
            workingXelement.Add(new XAttribute(NewAttributeManagement.poitionXText, attributeManagement.positionX));
            workingXelement.Add(new XAttribute(NewAttributeManagement.positionYText, attributeManagement.positionY));

            attributeString = workingXelement.ToString();

            if (Constants.isDebugEnabled) Tracer.LogExit(attributeString);
            return attributeString;
        }

        public static NewAttributeManagement GetClassFromXElement(string xml)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(xml);
            NewAttributeManagement returnObject = new NewAttributeManagement();
            // Fields are filled one at a time, so when an attribute is missing or a value won't
            // parse, the catch leaves earlier fields set and later ones at their defaults. For
            // example, a mandatory value of yes makes bool.Parse throw after ldap, format and
            // displayName are set, leaving everything after them empty or false.
            try
            {
                XElement workingXelement = XElement.Parse(xml);

                returnObject.ldap = workingXelement.Attribute(NewAttributeManagement.ldapText).Value;
                returnObject.format = (NewFormat)Enum.Parse(typeof(NewFormat), workingXelement.Attribute(NewAttributeManagement.formatText).Value);
                returnObject.displayName = workingXelement.Attribute(NewAttributeManagement.displayNameText).Value;
                returnObject.mandatory = bool.Parse(workingXelement.Attribute(NewAttributeManagement.mandatoryText).Value);
                returnObject.editable = bool.Parse(workingXelement.Attribute(NewAttributeManagement.editableText).Value);
                returnObject.helpText = workingXelement.Attribute(NewAttributeManagement.helptextText).Value;
                // Splitting an empty value on ';' yields a list holding one empty string, not an
                // empty list.
                returnObject.options = new List<string>(workingXelement.Attribute(NewAttributeManagement.optionsText).Value.Split(';'));
                returnObject.maxLength = workingXelement.Attribute(NewAttributeManagement.maxlengthText).Value;
                returnObject.minLength = workingXelement.Attribute(NewAttributeManagement.minlengthText).Value;
                // regExp is read after minLength rather than in the order it was written, which
                // affects only which fields survive a failure.
                returnObject.regExp = workingXelement.Attribute(NewAttributeManagement.regexpText).Value;
                returnObject.lengthEquals = workingXelement.Attribute(NewAttributeManagement.lengthEqualsText).Value;
                returnObject.positionX = workingXelement.Attribute(NewAttributeManagement.poitionXText).Value;
                returnObject.positionY = workingXelement.Attribute(NewAttributeManagement.positionYText).Value;
            }
            catch (Exception e)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(e);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(returnObject);
            return returnObject;
        }
    }
}
