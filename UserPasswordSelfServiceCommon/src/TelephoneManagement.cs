/*
 * Holds phone-number field settings and converts them to and from an XML element named Phone. That
 * element stores the format type and nine visible, editable and mandatory flags for the country,
 * area and local parts as attributes. Its children depend on the format. When format is RegExp, it
 * has one child built by RegExpSettingManagement. Otherwise it has one FormatSetting child for
 * each formatSettingList entry, built by FormatSettingManagement. Each child comes back from its
 * class as a string and is parsed back into an element, so the nested classes' own methods decide
 * the child layout.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;

namespace UserPasswordSelfServiceCommon
{
	/// <summary>
	/// This class is used to store/retrieve settings of telephone numbers.
	/// This use regular expression for verification
	/// This is also used to format telephone numbers.
	/// This contains how many digit will be there in different fields of phone numbers.
	/// This contains Properties to set the boolean flags to check how enabled,mandatory and visibility.
	/// </summary>
	public class TelephoneManagement
	{
		/// <summary>
		/// This is private readonly member contains the current Title of the XML.
		/// These members are those which are used for managing telephone parts country code,area code or local number.
		/// </summary>
		private static readonly string titleElt = "Phone";
		/// <summary>
		/// Save and load use these attribute names in the same way, so renaming one means XML
		/// written under the old name can no longer be read.
		/// </summary>
		private static readonly string formatAttribute = "Type";
		private static readonly string isVisibleCountryAttribute = "IsVisibleCountry";
		private static readonly string isEditableCountryAttribute = "IsEditableCountry";
		private static readonly string isMandatoryCountryAttribute = "IsMandatoryCountry";


		private static readonly string isVisibleAreaAttribute = "IsVisibleArea";		
		private static readonly string isEditableAreaAttribute = "IsEditableArea";
		private static readonly string isMandatoryAreaAttribute = "IsMandatoryArea";

		private static readonly string isVisibleLocalAttribute = "IsVisibleLocal";
		private static readonly string isEditableLocalAttribute = "IsEditableLocal";
		private static readonly string isMandatoryLocalAttribute = "IsMandatoryLocal";

        private static readonly string regExpSettingsAttribute = "RegExp";

		/// <summary>
		/// This store the format type of the telephone number.
		/// </summary>
		public Format format;
		
		/// <summary>
		/// This is used to store regular expresion corresponding to the telephone number format.
		/// </summary>
		public RegExpSettingManagement regexpSettingManagement = new RegExpSettingManagement();
		
		/// <summary>
		/// This is used to store Format Setting corresponding to each countrycode 
		/// </summary>
		public List<FormatSettingManagement> formatSettingList = new List<FormatSettingManagement>();

		/// <summary>
		/// This bool represent the Visibility of Country in the Dom
		/// </summary>
		public bool IsVisibleCountry;
		
		/// <summary>
		/// This bool represent whether country will be editable or not in the Dom
		/// </summary>
		public bool IsEditableCountry;
		
		/// <summary>
		/// This bool represent whether country will be Mandatory or not in the Dom
		/// </summary>
		public bool IsMandatoryCountry;
		
		/// <summary>
		/// This bool represent the Visibility of Area Code in the Dom
		/// </summary>
		public bool IsVisibleArea;
		
		/// <summary>
		/// This bool represent whether Area will be editable or not in the Dom
		/// </summary>
		public bool IsEditableArea;
		
		/// <summary>
		/// This bool represent whether Area will be Mandatory or not in the Dom
		/// </summary>
		public bool IsMandatoryArea;
		
		/// <summary>
		/// This bool represent the Visibility of Local in the Dom
		/// </summary>
		public bool IsVisibleLocal;
		
		/// <summary>
		/// This bool represent whether Local will be editable or not in the Dom
		/// </summary>
		public bool IsEditableLocal;
		
		/// <summary>
		/// This bool represent whether Local will be Mandatory or not in the Dom
		/// </summary>
		public bool IsMandatoryLocal;
		
		/// <summary>
		/// Retrieves xml string which represent the property of TelephoneManagement under one xelement
		/// </summary>
		/// <param name="telephoneManagement">This parameter contains the telephone settings</param>
		/// <returns>This function returns the xml in string format</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetXelementFromClass(TelephoneManagement telephoneManagement)
		{
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();
            string xml = string.Empty ;
            // XAttribute writes each bool as lowercase true or false, and Boolean.Parse on load
            // reads that back without regard to case.
            XElement titleXElt =new XElement(titleElt);
			// format.ToString() writes the enum member name, which GetClassFromXelement turns back
			// into the value with Enum.Parse.
			titleXElt.Add(new XAttribute(formatAttribute,telephoneManagement.format.ToString()));
			titleXElt.Add(new XAttribute(isVisibleCountryAttribute,telephoneManagement.IsVisibleCountry));
			titleXElt.Add(new XAttribute(isEditableCountryAttribute,telephoneManagement.IsEditableCountry));
			titleXElt.Add(new XAttribute(isMandatoryCountryAttribute,telephoneManagement.IsMandatoryCountry));
			titleXElt.Add(new XAttribute(isVisibleAreaAttribute,telephoneManagement.IsVisibleArea));
			titleXElt.Add(new XAttribute(isEditableAreaAttribute,telephoneManagement.IsEditableArea));
			titleXElt.Add(new XAttribute(isMandatoryAreaAttribute,telephoneManagement.IsMandatoryArea));
			titleXElt.Add(new XAttribute(isVisibleLocalAttribute,telephoneManagement.IsVisibleLocal));
			titleXElt.Add(new XAttribute(isEditableLocalAttribute,telephoneManagement.IsEditableLocal));
			titleXElt.Add(new XAttribute(isMandatoryLocalAttribute,telephoneManagement.IsMandatoryLocal));
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.Log("Format:{0}", telephoneManagement.format);
            // Only one kind of child is written. With RegExp format, formatSettingList is ignored;
            // with any other format, regexpSettingManagement is ignored. Data held in the unused
            // member is therefore lost when the settings are saved and reloaded.
            if (telephoneManagement.format == Format.RegExp)
			{
				// The helper returns text, so the text is parsed into an element before it is
				// nested under Phone.
				XElement settingXElt = XElement.Parse(RegExpSettingManagement.GetXelementFromClass(telephoneManagement.regexpSettingManagement));
				titleXElt.Add(settingXElt);
			}
			else
			{
				// An empty formatSettingList gives a Phone element that has attributes and no
				// children.
				foreach( FormatSettingManagement formatSetting in telephoneManagement.formatSettingList)
				{
					XElement settingXElt = XElement.Parse(FormatSettingManagement.GetXelementFromClass(formatSetting));
					titleXElt.Add(settingXElt);
				}
			}
			xml =titleXElt.ToString();
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
            return xml;
			
		}

		/// <summary>
		/// Retrieves TelephoneManagement class from the xml string.
		/// </summary>
		/// <param name="xml">This is the xml string parameter in which xml is present</param>
		/// <returns>This returns the TelephoneManagement type class after retrieving from xml</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TelephoneManagement GetClassFromXelement(string xml)
		{
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();
			// The object is created before parsing, so a failure still returns an instance. It
			// holds only the values read before the step that threw.
			TelephoneManagement telephoneManagement = new TelephoneManagement();
			try 
			{
				XElement titelXelt = XElement.Parse(xml);
				
				try
				{
					// A missing or unknown Type falls back to Formatting and loading goes on. The
					// flags below behave differently: when one is missing, the rest of loading
					// stops.
					telephoneManagement.format = (Format)Enum.Parse(typeof(Format),titelXelt.Attribute(formatAttribute).Value);
				}
				catch(Exception e1)
				{
					telephoneManagement.format = Format.Formatting;
                    if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                        ElreVan.Utilities.Tracer.LogException(e1);
				}
				// Each flag is required. A missing attribute, or any value other than true or
				// false, throws. The outer catch swallows the error, and every later flag and the
				// children keep their defaults of false and empty.
				telephoneManagement.IsVisibleCountry = Boolean.Parse(titelXelt.Attribute(isVisibleCountryAttribute).Value);
				telephoneManagement.IsEditableCountry= Boolean.Parse(titelXelt.Attribute(isEditableCountryAttribute).Value);
				telephoneManagement.IsMandatoryCountry= Boolean.Parse(titelXelt.Attribute(isMandatoryCountryAttribute).Value);
				
				telephoneManagement.IsVisibleArea= Boolean.Parse(titelXelt.Attribute(isVisibleAreaAttribute).Value);
				telephoneManagement.IsEditableArea= Boolean.Parse(titelXelt.Attribute(isEditableAreaAttribute).Value);
				telephoneManagement.IsMandatoryArea= Boolean.Parse(titelXelt.Attribute(isMandatoryAreaAttribute).Value);
				
				telephoneManagement.IsVisibleLocal= Boolean.Parse(titelXelt.Attribute(isVisibleLocalAttribute).Value);
				telephoneManagement.IsEditableLocal= Boolean.Parse(titelXelt.Attribute(isEditableLocalAttribute).Value);
				telephoneManagement.IsMandatoryLocal= Boolean.Parse(titelXelt.Attribute(isMandatoryLocalAttribute).Value);
				if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                    ElreVan.Utilities.Tracer.Log("Format:{0}", telephoneManagement.format);
				if (telephoneManagement.format == Format.RegExp)
				{
                    // Only in RegExp format: the child element named by regExpSettingsAttribute is
                    // passed as text to RegExpSettingManagement. When no child has that name, the
                    // outer catch ends loading and regexpSettingManagement keeps its default.
                    string currentXml = titelXelt.Element(regExpSettingsAttribute).ToString();
                    telephoneManagement.regexpSettingManagement = RegExpSettingManagement.GetClassFromXelement(currentXml);
				}
				else
				{
                    List<FormatSettingManagement> activeFormatSettingManagementList = new List<FormatSettingManagement>();
                    // Every child element is read as a FormatSetting whatever its name, in
                    // document order.
                    foreach (XElement formatSettingsXele in titelXelt.Elements())
                    {
                        activeFormatSettingManagementList.Add(FormatSettingManagement.GetClassFromXelement(formatSettingsXele.ToString()));
                    }
                    // The list replaces the default only after the loop ends.
                    // FormatSettingManagement.GetClassFromXelement swallows its own errors, so a
                    // malformed child still adds a default entry and does not stop the loop.
                    telephoneManagement.formatSettingList = activeFormatSettingManagementList;
				}
			}
			catch(Exception e)
			{
                // Errors are traced only when debugging is enabled. The caller gets no signal, so
                // it must treat the returned object as possibly partial.
                if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                    ElreVan.Utilities.Tracer.LogException(e);
			}
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
			return telephoneManagement;

		}
	}
}
