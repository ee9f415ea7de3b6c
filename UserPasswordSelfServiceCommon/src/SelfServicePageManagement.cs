/*
 * Describes the layout of end-user pages as a grid and converts it to and from XML.
 * SelfServiceEndUserPageAlignSettings holds a page's grid size, title and background image, and
 * nests one element per PageSectionPositionSettings. Each section is placed by its starting and
 * ending row and column plus alignment text. Writing delegates each section to its own serializer,
 * and reading treats every child element as a section. These readers have no catch, so a missing
 * attribute or bad number reaches the caller as an exception.
 */
using System;
using System.Collections.Generic;
using ElreVan.Utilities;
using System.Xml.Linq;

namespace UserPasswordSelfServiceCommon
{
	public class PageSectionPositionSettings 
	{
		/// <summary>
		/// The alignment defaults come from Constants and are stored and read back as free text,
		/// not parsed.
		/// </summary>
		public string verticalAlign = Constants.line_191;
		public string horizontalAlign = Constants.line_192;

		static readonly string titleName = Constants.line_193;
		static readonly string sectionName = Constants.line_194;
		static readonly string startingRowAttribute = Constants.line_195;
		static readonly string endColumnAttribute = Constants.line_196;
		static readonly string startingColumnAttribute = Constants.line_197;
		static readonly string endRowAttribute = Constants.line_198;
        static readonly string verticalAlignAttribute = Constants.line_199;
		static readonly string horizontalAlignAttribute = Constants.line_200;

		public PageSections pageSection;
		/// <summary>
		/// Row and column bounds are stored as given; nothing here checks that a start does not
		/// pass its end or that the bounds fit the page's totalRows and totalColumns.
		/// </summary>
		public int startingRow;
		public int endColumn;
		public int startingColumn;
		public int endRow;
	
		#region functions
		
		public static string GetXElementFromClass(PageSectionPositionSettings sectionSettings)
		{
			if (Constants.isDebugEnabled) Tracer.LogEntrace();
			string xmlString = string.Empty;
			// A null section gives an empty string, which callers that parse the result cannot
			// accept.
			if (sectionSettings != null)
			{
				XElement workingElement = new XElement(titleName);
				workingElement.Add(new XAttribute(sectionName, sectionSettings.pageSection.ToString()));
				workingElement.Add(new XAttribute(startingRowAttribute, sectionSettings.startingRow.ToString()));
				workingElement.Add(new XAttribute(endColumnAttribute, sectionSettings.endColumn.ToString()));
				workingElement.Add(new XAttribute(startingColumnAttribute, sectionSettings.startingColumn.ToString()));
				workingElement.Add(new XAttribute(endRowAttribute, sectionSettings.endRow.ToString()));
				workingElement.Add(new XAttribute(verticalAlignAttribute, sectionSettings.verticalAlign));
				workingElement.Add(new XAttribute(horizontalAlignAttribute, sectionSettings.horizontalAlign));
				xmlString = workingElement.ToString();
				if (Constants.isDebugEnabled) Tracer.Log(Constants.line_201);
			}
			else
				if (Constants.isDebugEnabled) Tracer.Log(Constants.line_202);
			if (Constants.isDebugEnabled) Tracer.LogExit(xmlString);
			return xmlString;
		}

		public static PageSectionPositionSettings GetClassFromXElement(string classAsString)
		{
			if (Constants.isDebugEnabled) Tracer.LogEntrace(classAsString);
			PageSectionPositionSettings returnClass = null;
			// Null or empty text returns null and only writes a trace message.
			if (!string.IsNullOrEmpty(classAsString))
			{
				returnClass = new PageSectionPositionSettings();
				XElement workingElement = XElement.Parse(classAsString);
				// Enum names match ignoring case. Every attribute must be present, or reading
				// .Value throws.
				returnClass.pageSection = (PageSections)Enum.Parse(typeof(PageSections), workingElement.Attribute(sectionName).Value, true);
				returnClass.startingRow = int.Parse(workingElement.Attribute(startingRowAttribute).Value);
				returnClass.endColumn = int.Parse(workingElement.Attribute(endColumnAttribute).Value);
				returnClass.startingColumn = int.Parse(workingElement.Attribute(startingColumnAttribute).Value);
				returnClass.endRow = int.Parse(workingElement.Attribute(endRowAttribute).Value);
				returnClass.horizontalAlign = workingElement.Attribute(horizontalAlignAttribute).Value;
				returnClass.verticalAlign = workingElement.Attribute(verticalAlignAttribute).Value;
			}
			else
				if (Constants.isDebugEnabled) Tracer.Log(Constants.line_203);
			if (Constants.isDebugEnabled) Tracer.LogExit();
			return returnClass;
		}
		#endregion functions
	}

	public class SelfServiceEndUserPageAlignSettings
	{
		static readonly string titleName = Constants.line_204;
        static readonly string backGroundImageNameAttribute = Constants.line_205;
		static readonly string pageNameAttribute = Constants.line_206;
		static readonly string totalRowsAttribute = Constants.line_207;
		static readonly string totalColumnsAttribute = Constants.line_208;
		static readonly string pageTitleAttribute = Constants.line_209;
		/// <summary>
		/// Sections are written and read back in list order.
		/// </summary>
		public List<PageSectionPositionSettings> avilableSections = new List<PageSectionPositionSettings>();
		public string backGroundImageName = string.Empty;
		public AvailablePages pageName;
		public string title = string.Empty;
		public int totalRows;
		public int totalColumns;

		#region functions
		public static string GetXElementFromClass(SelfServiceEndUserPageAlignSettings pageSettings)
		{
			if (Constants.isDebugEnabled) Tracer.LogEntrace();
			string returnString = string.Empty;
			// A null page gives an empty string rather than an exception.
			if (pageSettings != null)
			{
				XElement workingElement = new XElement(titleName);
                // The page name is written as its enum name and read back with a case-insensitive
                // Enum.Parse.
                workingElement.Add(new XAttribute(pageNameAttribute, pageSettings.pageName));
				workingElement.Add(new XAttribute(backGroundImageNameAttribute, pageSettings.backGroundImageName));
				workingElement.Add(new XAttribute(totalColumnsAttribute, pageSettings.totalColumns));
				workingElement.Add(new XAttribute(totalRowsAttribute, pageSettings.totalRows));
				workingElement.Add(new XAttribute(pageTitleAttribute, pageSettings.title));

				XElement sectionXMl;
				// Each section must be non-null, because a null one serializes to an empty string
				// and XElement.Parse throws on it.
				foreach (PageSectionPositionSettings section in pageSettings.avilableSections)
				{
					sectionXMl = XElement.Parse(PageSectionPositionSettings.GetXElementFromClass(section));
					workingElement.Add(sectionXMl);
				}
				returnString = workingElement.ToString();
			}
			if (Constants.isDebugEnabled) Tracer.LogExit(returnString);
			return returnString;
		}

		public static SelfServiceEndUserPageAlignSettings GetClassFromXElement(string classAsString)
		{
			if (Constants.isDebugEnabled) Tracer.LogEntrace(classAsString);
			SelfServiceEndUserPageAlignSettings returnClass = null;
			if (!string.IsNullOrEmpty(classAsString))
			{
				returnClass = new SelfServiceEndUserPageAlignSettings();
				XElement workingElement = XElement.Parse(classAsString);
				returnClass.pageName = (AvailablePages)Enum.Parse(typeof(AvailablePages), workingElement.Attribute(pageNameAttribute).Value, true);
                returnClass.backGroundImageName = workingElement.Attribute(backGroundImageNameAttribute).Value;
				returnClass.totalColumns = int.Parse(workingElement.Attribute(totalColumnsAttribute).Value);
				returnClass.totalRows = int.Parse(workingElement.Attribute(totalRowsAttribute).Value);
				returnClass.title = workingElement.Attribute(pageTitleAttribute).Value;

				// Every child element is read as a section. The section reader never returns null
				// here, because an element's text is never empty.
				foreach (XElement element in workingElement.Elements())
					returnClass.avilableSections.Add(PageSectionPositionSettings.GetClassFromXElement(element.ToString()));
			}
			if (Constants.isDebugEnabled) Tracer.LogExit();
			return returnClass;
		}
		#endregion functions
	}
}
