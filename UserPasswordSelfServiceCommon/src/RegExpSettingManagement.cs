/*
 * Holds how phone numbers are validated and converts that setting to and from a RegExpSettings XML
 * element. The Type attribute decides which child is used. For RegExp it is one Expression element
 * whose text is the pattern. For any other type it is a Customize element whose attributes hold
 * the special-character flag and the digit count. Save and load branch on the same enum value, so
 * only the fields of the chosen branch survive a round trip. TelephoneManagement nests this
 * element when its own format is RegExp.
 */
using System;
using System.Linq;

namespace UserPasswordSelfServiceCommon
{
	/// <summary>
	/// This class is used to keep regular expression for telephone related attributes.
	/// This contains regular expression .
	/// </summary>
	public class RegExpSettingManagement
	{
		/// <summary>
		/// This is the private readonly member of RegExpSettingManagement class containing the Mandatory elements and attributes for this class.
		/// </summary>
		private static readonly string titleElt ="RegExpSettings";
		private static readonly string typeAttribute = "Type";
		private static readonly string expressionAttribute = "Expression";
		private static readonly string customizeAttribute = "Customize";
		/// <summary>
		/// Save writes this exact string and load reads it, so it must not be changed in one place
		/// only.
		/// </summary>
		private static readonly string allowSplCharAttribute	= "AllowSpecialCharcaters";
		private static readonly string numberLengthAttribute = "NumbersLength";
		
		/// <summary>
		/// This store Type like SpecifyCustom,RegExp
		/// </summary>
		public RegExpSetting regExpSetting; 
		
		/// <summary>
		/// This store regular expression corresponding to the telephone number format.
		/// </summary>
		public string regExp = string.Empty; 

		/// <summary>
		/// This is used to specify whether to allow special characters or not.
		/// </summary>
		public bool allowSpecialCharecter = true;
		
		/// <summary>
		/// This store how many numbers are valid in the telephone.
		/// </summary>
		public int numbersLength;
		
		/// <summary>
		/// Retrieves xml string which represent the property of RegexpSettingManagement under one xelement
		/// </summary>
		/// <param name="regexpSettingManagement">This parameter contains the regular expression settings</param>
		/// <returns>This function returns the xml in string format</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetXelementFromClass(RegExpSettingManagement regexpSettingManagement)
		{
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();
            string xml = string.Empty ;
			//Initializing the xml
			System.Xml.Linq.XElement titleXElt = new System.Xml.Linq.XElement(titleElt);
			// The enum member name is written so that Enum.Parse can read it back. The same value
			// picks the branch below.
			titleXElt.Add(new System.Xml.Linq.XAttribute(typeAttribute,regexpSettingManagement.regExpSetting.ToString()));
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.Log("Type:{0}", regexpSettingManagement.regExpSetting);
			if(regexpSettingManagement.regExpSetting == RegExpSetting.RegExp)
			{
				// The pattern is stored as element text. LINQ to XML escapes characters such as <
				// and & when writing, and Value returns them unescaped on load.
				System.Xml.Linq.XElement expressionXElt = new System.Xml.Linq.XElement(expressionAttribute,regexpSettingManagement.regExp);
				titleXElt.Add(expressionXElt);
			}
			else
			{
				// Every type other than RegExp takes this branch, and regExp is not written at
				// all.
				System.Xml.Linq.XElement customizeXElt = new System.Xml.Linq.XElement(customizeAttribute);
				customizeXElt.Add(new System.Xml.Linq.XAttribute(allowSplCharAttribute,regexpSettingManagement.allowSpecialCharecter));
				customizeXElt.Add(new System.Xml.Linq.XAttribute(numberLengthAttribute,regexpSettingManagement.numbersLength.ToString()));
				titleXElt.Add(customizeXElt);
			}
			
			xml =titleXElt.ToString();
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
            return xml;
			
		}

		/// <summary>
		/// Retrieves RegexpSettingManagement class from the xml string.
		/// </summary>
		/// <param name="xml">This is the xml string parameter in which xml is present</param>
		/// <returns>This returns the RegexpSettingManagement type class after retrieving from xml</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static RegExpSettingManagement GetClassFromXelement(string xml)
		{
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();
            RegExpSettingManagement regexpSettingManagement = new RegExpSettingManagement();
			try 
			{
				System.Xml.Linq.XElement titelXelt = System.Xml.Linq.XElement.Parse(xml);
				// Type is read here by the literal name, which is the same text as typeAttribute.
				// A missing or unknown name throws. All fields then keep their defaults: an empty
				// pattern, special characters allowed, a length of zero and the enum's zero value.
				regexpSettingManagement.regExpSetting =(RegExpSetting) Enum.Parse(typeof(RegExpSetting),titelXelt.Attribute("Type").Value);
                if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                    ElreVan.Utilities.Tracer.Log("Type:{0}", regexpSettingManagement.regExpSetting);
				if(regexpSettingManagement.regExpSetting == RegExpSetting.RegExp)
				{
					// In this branch, allowSpecialCharecter and numbersLength keep their defaults.
					regexpSettingManagement.regExp =titelXelt.Element(expressionAttribute).Value;
				}
				else
				{
					// A missing Customize element or attribute throws. If the flag parses but the
					// length does not, the flag keeps its loaded value and numbersLength stays
					// zero.
					regexpSettingManagement.allowSpecialCharecter=Boolean.Parse(titelXelt.Element(customizeAttribute).Attribute(allowSplCharAttribute).Value);
					regexpSettingManagement.numbersLength = Int32.Parse(titelXelt.Element(customizeAttribute).Attribute(numberLengthAttribute).Value);
				}
				
			}
			catch(Exception e)
			{
                // Errors are traced only when debugging is on, so a caller cannot tell a partial
                // load from a complete one.
                if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                    ElreVan.Utilities.Tracer.LogException(e);
			}
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
			return regexpSettingManagement;

		}
		
	}
}
