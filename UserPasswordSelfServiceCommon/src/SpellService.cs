/*
 * The string table of the toolbox XML: each SpellStringId names the file part before the
 * underscore and the XML element or attribute name after it.
 */
namespace UserPasswordSelfServiceCommon
{
    public enum SpellStringId
    {
        ToolBoxAttributeXml_attribute,
        ToolBoxAttributeXml_ldap,
        ToolBoxAttributeXml_format,
        ToolBoxAttributeXml_displayName,
        ToolBoxAttributeXml_mandatory,
        ToolBoxAttributeXml_editable,
        ToolBoxAttributeXml_helptext,
        ToolBoxAttributeXml_regexp,
        ToolBoxAttributeXml_options,
        ToolBoxAttributeXml_maxlength,
        ToolBoxAttributeXml_minlength,
        ToolBoxAttributeXml_lengthEquals,
        ToolBoxAttributeXml_positionX,
        ToolBoxAttributeXml_positionY,
        ToolBoxXml_toolBox,
        ToolBoxTabXml_tab,
        ToolBoxTabXml_name,
    }

    public static class SpellService
    {
        public static string GetString(SpellStringId id)
        {
            string name = id.ToString();
            return name.Substring(name.IndexOf('_') + 1);
        }
    }
}
