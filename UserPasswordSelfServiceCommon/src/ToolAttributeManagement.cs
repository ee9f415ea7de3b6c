/*
 * Converts one form field between the object and a single XML element that holds every property as
 * an attribute. Saving writes all thirteen values as text: booleans as true or false, the format
 * as its enum name, and options joined with semicolons. Loading reads them back in a fixed order
 * and swallows any exception. A missing or unreadable attribute therefore leaves that property and
 * every later one at its default, while earlier ones keep the values read. Lengths and positions
 * stay strings and are never checked as numbers here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Loading ToolAttribute Management-Object from ToolAttribute XML (in Store)
    /// </summary>
    public class ToolAttributeManagement
    {
        /// <summary>
        /// All string fields start as empty strings because saving passes them straight to
        /// XAttribute, which rejects null.
        /// </summary>
        public string ldap = string.Empty;
        /// <summary>
        /// Has no initializer, so it keeps the enum's default value whenever loading stops before
        /// the format is read.
        /// </summary>
        public NewFormat format;
        public string displayName = string.Empty;
        public bool mandatory;
        public bool editable;
        public string helpText = string.Empty;
        public string regExp = string.Empty;
        /// <summary>
        /// Saving joins and loading splits on ';', so an option whose text contains a semicolon
        /// comes back as two options.
        /// </summary>
        public List<string> options = new List<string>();
        public string maxLength = string.Empty;
        public string minLength = string.Empty;
        public string lengthEquals = string.Empty;
        public string positionX = string.Empty;
        public string positionY = string.Empty;




        #region XML / Class

        /// <summary>
        /// Element and attribute names, each looked up once through SpellService when the class is
        /// first used. Saving and loading both read these same fields, so the names they use always
        /// agree.
        /// </summary>
        private static readonly string attribute = SpellService.GetString(SpellStringId.ToolBoxAttributeXml_attribute);
        private static readonly string ldapText = SpellService.GetString(SpellStringId.ToolBoxAttributeXml_ldap);
        private static readonly string formatText = SpellService.GetString(SpellStringId.ToolBoxAttributeXml_format);
        private static readonly string displayNameText = SpellService.GetString(SpellStringId.ToolBoxAttributeXml_displayName);
        private static readonly string mandatoryText = SpellService.GetString(SpellStringId.ToolBoxAttributeXml_mandatory);
        private static readonly string editableText = SpellService.GetString(SpellStringId.ToolBoxAttributeXml_editable);
        private static readonly string helptextText = SpellService.GetString(SpellStringId.ToolBoxAttributeXml_helptext);
        private static readonly string regexpText = SpellService.GetString(SpellStringId.ToolBoxAttributeXml_regexp);
        private static readonly string optionsText = SpellService.GetString(SpellStringId.ToolBoxAttributeXml_options);
        private static readonly string maxlengthText = SpellService.GetString(SpellStringId.ToolBoxAttributeXml_maxlength);
        private static readonly string minlengthText = SpellService.GetString(SpellStringId.ToolBoxAttributeXml_minlength);
        private static readonly string lengthEqualsText = SpellService.GetString(SpellStringId.ToolBoxAttributeXml_lengthEquals);
        private static readonly string poitionXText = SpellService.GetString(SpellStringId.ToolBoxAttributeXml_positionX);
        private static readonly string positionYText = SpellService.GetString(SpellStringId.ToolBoxAttributeXml_positionY);


        /// <summary>
        /// XML für ToolBoxAttribute laden
        /// </summary>
        /// <param name="attributeManagement">Klasse ToolAttributeManagement</param>
        /// <returns>XML für ToolBoxAttribute</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetXElementFromClass(ToolAttributeManagement attributeManagement)
        {
            string retVal = string.Empty;

            XElement attributeElement = new XElement(attribute);

            attributeElement.Add(new XAttribute(ldapText, attributeManagement.ldap));
            // The enum value is written through its ToString, giving the member name that
            // Enum.Parse reads back on load.
            attributeElement.Add(new XAttribute(formatText, attributeManagement.format));
            attributeElement.Add(new XAttribute(displayNameText, attributeManagement.displayName));
            // LINQ to XML writes bool values as lowercase true or false, which bool.Parse accepts
            // on load.
            attributeElement.Add(new XAttribute(mandatoryText, attributeManagement.mandatory));
            attributeElement.Add(new XAttribute(editableText, attributeManagement.editable));
            attributeElement.Add(new XAttribute(helptextText, attributeManagement.helpText));
            attributeElement.Add(new XAttribute(regexpText, attributeManagement.regExp));
            attributeElement.Add(new XAttribute(optionsText, string.Join(";", attributeManagement.options.ToArray())));
            attributeElement.Add(new XAttribute(maxlengthText, attributeManagement.maxLength));
            attributeElement.Add(new XAttribute(minlengthText, attributeManagement.minLength));
            attributeElement.Add(new XAttribute(lengthEqualsText, attributeManagement.lengthEquals));
            attributeElement.Add(new XAttribute(poitionXText, attributeManagement.positionX));
            attributeElement.Add(new XAttribute(positionYText, attributeManagement.positionY));

            retVal = attributeElement.ToString();

            return retVal;
        }


        /// <summary>
        /// Klasse ToolAttributeManagement laden
        /// </summary>
        /// <param name="xml">ToolBoxAttributeManagementxml</param>
        /// <returns>Klasse</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ToolAttributeManagement GetClassFromXElement(string xml)
        {
            ToolAttributeManagement retVal = new ToolAttributeManagement();

            try
            {
                XElement attribute = XElement.Parse(xml);

                // Every read goes through Attribute(...).Value, which throws
                // NullReferenceException when the attribute is absent. The catch below then ends
                // loading at that point.
                retVal.ldap = attribute.Attribute(ldapText).Value;
                // Enum.Parse here is case sensitive and throws ArgumentException for an unknown
                // name, which also ends loading.
                retVal.format = (NewFormat)Enum.Parse(typeof(NewFormat), attribute.Attribute(formatText).Value);
                retVal.displayName = attribute.Attribute(displayNameText).Value;
                // bool.Parse accepts only true or false in any letter case. Anything else throws
                // FormatException and ends loading.
                retVal.mandatory = bool.Parse(attribute.Attribute(mandatoryText).Value);
                retVal.editable = bool.Parse(attribute.Attribute(editableText).Value);
                retVal.helpText = attribute.Attribute(helptextText).Value;
                // An empty attribute loads as an empty list. For example, options {"A","B"} are
                // saved as "A;B" and load as two entries, while no options are saved as "" and
                // load with Count 0.
                retVal.options = attribute.Attribute(optionsText).Value.Length == 0 ? new List<string>() : new List<string>(attribute.Attribute(optionsText).Value.Split(';'));
                retVal.maxLength = attribute.Attribute(maxlengthText).Value;
                retVal.minLength = attribute.Attribute(minlengthText).Value;   
                // The pattern is read after the length limits, unlike the save order, so a missing
                // pattern attribute still leaves both limits loaded.
                retVal.regExp = attribute.Attribute(regexpText).Value;
                retVal.lengthEquals = attribute.Attribute(lengthEqualsText).Value;
                retVal.positionX = attribute.Attribute(poitionXText).Value;
                retVal.positionY = attribute.Attribute(positionYText).Value;
            }
            catch (Exception)
            {
            }

            // Returned even after a failure, so a caller cannot tell a fully loaded field from a
            // partly loaded one.
            return retVal;
        }

        #endregion
    }
}
