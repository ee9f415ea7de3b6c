/*
 * Describes one country's phone-number layout and converts it to and from a FormatSetting XML
 * element. The country code and total length are stored as attributes. The area-code list and the
 * local-number list are each joined with semicolons into one attribute, and split on semicolons
 * again when loaded. TelephoneManagement calls both methods once for each entry of its
 * formatSettingList.
 */
using System;
using System.Collections.Generic;

namespace UserPasswordSelfServiceCommon
{
	/// <summary>
	/// This class is used to define format of telephone number.
	/// This contains how many digit will be there in different fields of phone numbers.
	/// </summary>
	public class FormatSettingManagement
	{
		/// <summary>
		/// This is the private readonly member of FormatSettingManagement class containing the Mandatory elements and attributes for this class.
		/// </summary>
		private static readonly string titleElt ="FormatSetting";
		private static readonly string countryCodeAttribute = "CountryCode";
		private static readonly string areaCodeAttribute = "AreaCodes";
		private static readonly string localNosAttribute = "LocalNos";
		/// <summary>
		/// These attribute names are shared by save and load, so the two must stay in step.
		/// </summary>
		private static readonly string totalLengthAttribute = "TotalLength";
		
		/// <summary>
		/// This member store the CountryCode
		/// </summary>
		public string countryCode = string.Empty;
		
		/// <summary>
		/// This member store the AreaCode group
		/// </summary>
		public List<string> areaCodes =  new List<string>() ;
		
		/// <summary>
		/// This member store the LocalNo group
		/// </summary>
		public List<string> localNumbers = new List<string>();
		
		/// <summary>
		/// This store the total length of the telephone number.
		/// </summary>
		public int totalLength;
		
		
		/// <summary>
		/// Retrieves xml string which represent the property of FormatSettingManagement under one xelement
		/// </summary>
		/// <param name="formatSettingManagement">This parameter contains the property of Country code</param>
		/// <returns>This function returns the xml in string format</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetXelementFromClass(FormatSettingManagement formatSettingManagement)
		{
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();
            string xml = string.Empty ;
            //Initializing the xml
			System.Xml.Linq.XElement titleXElt =new System.Xml.Linq.XElement(titleElt);
			titleXElt.Add(new System.Xml.Linq.XAttribute(countryCodeAttribute,formatSettingManagement.countryCode));
			// Entries are joined with semicolons; for example, ["20","30","40"] is written as
			// "20;30;40". Load splits on the same character, so an entry must not contain a
			// semicolon, or it comes back as two entries.
			titleXElt.Add(new System.Xml.Linq.XAttribute(areaCodeAttribute,string.Join(";",formatSettingManagement.areaCodes.ToArray())));
			titleXElt.Add(new System.Xml.Linq.XAttribute(localNosAttribute,string.Join(";",formatSettingManagement.localNumbers.ToArray())));
			// totalLength is written as plain decimal text so that int.Parse on load can read it.
			titleXElt.Add(new System.Xml.Linq.XAttribute(totalLengthAttribute,formatSettingManagement.totalLength.ToString()));
			xml =titleXElt.ToString();
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
            return xml;
			
		}

		/// <summary>
		/// Retrieves FormatSettingManagement class from the xml string.
		/// </summary>
		/// <param name="xml">This is the xml string parameter in which xml is present</param>
		/// <returns>This returns the FormatSettingManagement type class after retrieving from xml</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FormatSettingManagement GetClassFromXelement(string xml)
		{
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();
            // Created before parsing, so a failure returns a partly filled instance and never
            // null.
            FormatSettingManagement formatSettingManagement = new FormatSettingManagement();
			try 
			{
				System.Xml.Linq.XElement titelXelt = System.Xml.Linq.XElement.Parse(xml);
				formatSettingManagement.countryCode= titelXelt.Attribute(countryCodeAttribute).Value;
				// Split always returns at least one item, so an empty attribute loads as one empty
				// string. For example, an empty areaCodes list that is saved and then reloaded
				// becomes [""].
				formatSettingManagement.areaCodes = new List<string>(titelXelt.Attribute(areaCodeAttribute).Value.Split(';'));
				formatSettingManagement.localNumbers= new List<string>(titelXelt.Attribute(localNosAttribute).Value.Split(';'));
				// totalLength must be integer text. int.Parse throws on anything else, the catch
				// below swallows the error, and the fields read before it keep their loaded
				// values.
				formatSettingManagement.totalLength = int.Parse(titelXelt.Attribute(totalLengthAttribute).Value);
			}
			catch(Exception e)
			{
                // Failures are traced only when debugging is on. Otherwise the caller sees
                // defaults for any field that was not read: an empty country code, empty lists and
                // a length of zero.
                if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
				    ElreVan.Utilities.Tracer.LogException(e);
			}
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
				ElreVan.Utilities.Tracer.LogExit();
			return formatSettingManagement;

		}
	}
}
