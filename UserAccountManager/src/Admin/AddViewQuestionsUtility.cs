/*
 * Converts security question lists between question XML, DataTables, CSV row dictionaries and
 * string collections, for an admin page that adds and views questions. Question XML is a root
 * element whose child elements each carry one question as attributes, and most methods move
 * through it: XML is parsed to a table with GetDataTableFromXElement, and a table goes back to XML
 * with GetXElementFromDataTable. CombineTwoDataTable and ConvertSelectedQnsAsDataTable chain these
 * converters to merge lists by ID and to keep only chosen questions and languages. Three lazily
 * built static dictionaries are shared by every caller: language name to culture code, its
 * inverse, and a fixed column-to-position table. Tracing runs only when Constants.isDebugEnabled
 * is set and never changes a result.
 */
using System;
using System.Data;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Web;
using ElreVan.Utilities;
using ElreVan.Reports;
using ElreVan.Security.DataExchange;
using UserPasswordSelfServiceCommon;
using System.Collections.ObjectModel;
using System.Linq;

namespace UserAccountManager.Admin
{
    /// <summary>
    /// Holds only static members, so every page shares the same cached mapping dictionaries.
    /// </summary>
    public class AddViewQuestionsUtility
    {
        #region MEMBERS
            /// <summary>
            /// Cache behind LanguageToCultureMapping, null until the property's first read.
            /// ChangeLanguageToCulture reads this field directly, so the property must be read
            /// first.
            /// </summary>
            static Dictionary<string, string> languageToCultureMapping;

            /// <summary>
            /// Cache behind CultureToLanguageMapping, built by inverting the language-to-culture
            /// map the first time it is read.
            /// </summary>
            static Dictionary<string, string> cultureToLanguageMapping;

            /// <summary>
            /// Cache behind ColumnAndItsIndex, filled on first read.
            /// </summary>
            static Dictionary<string, int> columnAndItsIndex;
        #endregion MEMBERS

        #region Data Table Generation Methods

            /// <summary>
            /// Method Name : GetDataTableFromXElement
            /// Input Params : xml string
            /// Return Type : DataTable
            /// </summary>
            /// <param name="strElement"></param>
            /// <returns></returns>       
            public static DataTable GetDataTableFromXElement(string strElement)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace(strElement);
                // An empty string returns this table with no columns and no rows, and no parsing
                // is done.
                DataTable dataTable = new DataTable();

                if (strElement == String.Empty)
                    return dataTable;

                // Parse throws on malformed XML. The null test below can never fail, because Parse
                // either returns an element or throws.
                XElement element = XElement.Parse(strElement);
                List<DataColumn> dataColumns = new List<DataColumn>();

                if (element != null)
                {
                    // Columns come only from the first child's attributes, in their document
                    // order. The break leaves the loop after that child, so attributes that appear
                    // only on later questions never get a column.
                    foreach (XElement elem in element.Nodes())
                    {
                        foreach (XAttribute attr in elem.Attributes())
                        {
                            DataColumn dc = new DataColumn();
                            dc.ColumnName = attr.Name.ToString();
                            dataColumns.Add(dc);
                        }
                        break;
                    }
                    dataTable.Columns.AddRange(dataColumns.ToArray());

                    // Each attribute is placed in the column whose name matches it without regard
                    // to case, and an attribute with no column is dropped. A question with
                    // <Question ID="7" text="Pet?"/> after a first question with ID and Text fills
                    // both columns. A missing attribute leaves the cell as DBNull.
                    foreach (XElement elem in element.Nodes())
                    {
                        DataRow dataRow = dataTable.NewRow();
                        foreach (XAttribute attr in elem.Attributes())
                        {
                            foreach (DataColumn col in dataColumns)
                            {
                                if (col.ColumnName.Equals(attr.Name.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // Every cell holds a string because the columns are created
                                    // without a data type.
                                    dataRow[col] = attr.Value.ToString();
                                    break;
                                }
                            }
                        }
                        dataTable.Rows.Add(dataRow);
                    }
                }
                if (Constants.isDebugEnabled)
                    Tracer.LogExit(dataTable.Columns.Count);
                return dataTable;
            }

            /// <summary>
            /// Method Name : GetXElementFromDataTable
            /// Input Params : DataTable
            /// Return Type : String
            /// </summary>
            /// <param name="dataTable"></param>
            /// <returns></returns>        
            public static string GetXElementFromDataTable(DataTable dataTable)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace(dataTable.Columns.Count);
                // Writes the fixed names Questions and Question, whatever the input element names
                // were. A later parse therefore gets the same structure back.
                XElement element = new XElement("Questions");

                foreach (DataRow dr in dataTable.Rows)
                {
                    XElement ele = new XElement("Question");
                    foreach (DataColumn dc in dataTable.Columns)
                    {
                        // Every column becomes an attribute on every question, in column order.
                        // DBNull converts to an empty string, so blank cells are written as empty
                        // attributes rather than left out.
                        ele.Add(new XAttribute(dc.ColumnName, dr[dc].ToString()));
                    }
                    element.Add(ele);
                }
                if (Constants.isDebugEnabled)
                    Tracer.LogExit(element.ToString());
                return element.ToString();
            }

            /// <summary>
            /// Method Name : GetDataTableFromCSVData
            /// Input Params : CSVData
            /// Return Type : DataTable
            /// </summary>
            /// <param name="csvData"></param>
            /// <returns></returns>          
            public static DataTable GetDataTableFromCSVData(CSVData csvData)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace(csvData.ColumnNames.Count);
                DataTable dataTable = new DataTable();
                // The CSV header alone defines the columns, in header order.
                foreach (string columnName in csvData.ColumnNames)
                {
                    DataColumn dataColumn = new DataColumn();
                    dataColumn.ColumnName = columnName;
                    dataTable.Columns.Add(dataColumn);
                }
                foreach (Dictionary<string, string> row in csvData.Data)
                {
                    DataRow dataRow = dataTable.NewRow();
                    // Row keys that are not header columns are ignored. Header columns that are
                    // missing from a row stay DBNull.
                    foreach (KeyValuePair<string, string> kvPair in row)
                        if (dataTable.Columns.Contains(kvPair.Key))
                            dataRow[kvPair.Key] = kvPair.Value;

                    dataTable.Rows.Add(dataRow);
                }
                if (Constants.isDebugEnabled)
                    Tracer.LogExit(dataTable.Columns.Count);
                return dataTable;
            }

            /// <summary>
            /// Method Name : DataTableToCollection
            /// Input Params : DataTable
            /// Return Type : Collection<Dictionary<string, string>>
            /// </summary>
            /// <param name="dataTable"></param>
            /// <returns></returns>        
            public static Collection<Dictionary<string, string>> DataTableToCollection(DataTable dataTable)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace(dataTable.Columns.Count);
                Collection<Dictionary<string, string>> returnList = new Collection<Dictionary<string, string>>();
                foreach (DataRow row in dataTable.Rows)
                {
                    // Each row becomes its own dictionary holding every column. DBNull cells
                    // become empty strings, so every dictionary has the same keys in the same
                    // order.
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    foreach (DataColumn column in dataTable.Columns)
                        dict.Add(column.ColumnName, row[column].ToString());
                    returnList.Add(dict);
                }
                if (Constants.isDebugEnabled)
                    Tracer.LogExit(returnList.Count);
                return returnList;
            }

            /// <summary>
            /// Method Name : GetDataTableWithAllColumns
            /// Input Params : xml string
            /// Return Type : DataTable
            /// </summary>
            /// <param name="strXElement"></param>
            /// <returns></returns>        
            public static DataTable GetDataTableWithAllColumns(string strXElement)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace();
                // The two selection columns are added after the question attributes. Their names
                // match the first two entries of ColumnAndItsIndex. The XML must not already
                // contain attributes with these names, because a DataTable rejects a duplicate
                // column name.
                DataTable dataTable = GetDataTableFromXElement(strXElement);
                DataColumn dataColumn = new DataColumn();
                dataColumn.ColumnName = "SelectQuestion";
                dataTable.Columns.Add(dataColumn);

                DataColumn dataColumn1 = new DataColumn();
                dataColumn1.ColumnName = "SelectLanguage";
                dataTable.Columns.Add(dataColumn1);

                if (Constants.isDebugEnabled)
                    Tracer.LogExit(dataTable.Rows.Count);
                return dataTable;
            }

            /// <summary>
            /// Method Name : CombineTwoDataTable
            /// Input Params : DataTable,DataTable
            /// Return Type : DataTable
            /// </summary>
            /// <param name="dataTable1"></param>
            /// <param name="dataTable2"></param>
            /// <returns></returns>        
            public static DataTable CombineTwoDataTable(DataTable dataTable1, DataTable dataTable2)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace();
                DataTable dataTable = new DataTable();
                // Both tables go through XML so that their rows can be concatenated under one
                // root, all of dataTable1 and then all of dataTable2.
                XElement element1 = XElement.Parse(GetXElementFromDataTable(dataTable1));
                XElement element2 = XElement.Parse(GetXElementFromDataTable(dataTable2));
                XElement element = new XElement("Questions");

                if (element1 != null)
                {
                    foreach (XElement elem in element1.Nodes())
                        element.Add(elem);
                }

                if (element2 != null)
                {
                    foreach (XElement elem in element2.Nodes())
                        element.Add(elem);
                }

                // Parsing again takes the columns from the first question only. If dataTable1 has
                // rows, its columns decide the schema and extra columns from dataTable2 are
                // dropped. If dataTable1 is empty, dataTable2's columns are used.
                dataTable = GetDataTableFromXElement(element.ToString());

                #region remove duplicated Qns
                // Any rows present need an ID column. IDs compare as exact strings, so "7" and
                // "07" both stay.
                if (dataTable.Rows.Count > 0)
                {
                    List<string> lstDuplicateChecker = new List<string>();
                    // The scan runs from the last row backward, so the last row with an ID is kept
                    // and earlier copies are removed. Rows with IDs [A, B, A] keep A at index 2,
                    // keep B, and remove index 0, so dataTable2's version wins over dataTable1's.
                    // Going backward also keeps RemoveAt from shifting rows that have not been
                    // checked yet.
                    for (int i = dataTable.Rows.Count - 1; i >= 0; i--)
                    {
                        string strQustnId = dataTable.Rows[i]["ID"].ToString();
                        // Questions without an ID (the default ones, added ones) are not duplicates.
                        if (strQustnId.Length > 0 && lstDuplicateChecker.Contains(strQustnId))
                            dataTable.Rows.RemoveAt(i);
                        else
                            lstDuplicateChecker.Add(strQustnId);
                    }
                }
                #endregion remove duplicated Qns
                if (Constants.isDebugEnabled)
                    Tracer.LogExit(dataTable.Rows.Count);
                return dataTable;
            }
        #endregion Data Table Generation Methods

        #region XELEMENT
            /// <summary>
            /// Method Name : GetBuiltInQuestions
            /// Input Params : xml string
            /// Return Type : DataTable
            /// </summary>
            /// <param name="strElement"></param>
            /// <returns></returns>       
            public static DataTable GetBuiltInQuestions(string strElement)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace(strElement);
                DataTable dataTable = new DataTable();
                // Unlike GetDataTableFromXElement, this returns an empty table with no columns for
                // null as well as for an empty string.
                if (String.IsNullOrEmpty(strElement))
                    return dataTable;

                XElement element = XElement.Parse(strElement);

                if (element != null)
                {
                    // The result has one column, Questions, filled only from each question's Text
                    // attribute. A question without Text adds no row, so row positions need not
                    // match question positions.
                    DataColumn dc = new DataColumn();
                    dc.ColumnName = "Questions";
                    dataTable.Columns.Add(dc);
                    foreach (XElement elem in element.Nodes())
                    {
                        foreach (XAttribute attr in elem.Attributes())
                        {
                            // The name compares as an XName with no namespace. A namespaced Text
                            // attribute would not match.
                            if (attr.Name == "Text")
                            {
                                DataRow dr = dataTable.NewRow();
                                dr["Questions"] = attr.Value;
                                dataTable.Rows.Add(dr);
                                break;
                            }
                        }
                    }
                }
                if (Constants.isDebugEnabled)
                    Tracer.LogExit(dataTable.Columns.Count);
                return dataTable;
            }

            /// <summary>
            /// Method Name : GetSelectedBuiltinXElement
            /// Input Params : List<string>,xml string
            /// Return Type : string
            /// </summary>
            /// <param name="selQns"></param>
            /// <param name="strXElemet"></param>
            /// <returns></returns>       
            public static string GetSelectedBuiltinXElement(List<string> selQns, string strXElemet)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace(selQns.Count, strXElemet);
                XElement xElement = XElement.Parse(strXElemet);

                XElement retEle = new XElement("Questions");

                // The result follows the order of selQns, not the document order. An ID listed
                // twice adds that question twice, and an ID with no match adds nothing. IDs
                // compare by ordinal, case-sensitive equality.
                if (xElement != null)
                {
                    foreach (string id in selQns)
                    {
                        foreach (XElement element in xElement.Nodes())
                        {
                            XAttribute attr = element.Attribute("ID");
                            if (attr.Value.Equals(id))
                                retEle.Add(element);
                        }
                    }
                }
                if (Constants.isDebugEnabled)
                    Tracer.LogExit(retEle.ToString());
                return retEle.ToString();
            }

            /// <summary>
            /// Method Name : StandardFormatXQuestions
            /// Input Params : string
            /// Return Type : string
            /// </summary>
            /// <param name="strElement"></param>
            /// <returns></returns>        
            public static string StandardFormatXQuestions(string strElement)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace(strElement);
                // Rebuilds each question with exactly ID, Text and the nine language attributes in
                // this fixed order. Any other attribute, such as Category, is dropped. Because
                // GetDataTableFromXElement takes columns from the first question, this fixed order
                // also fixes the column order of the tables built from this output.
                XElement xElement = XElement.Parse(strElement);
                // Stored questions name their languages by culture ("en-US"): they are read under
                // the language names below.
                foreach (XElement question in xElement.Elements())
                    foreach (XAttribute culture in question.Attributes().Where(a => CultureToLanguageMapping.ContainsKey(a.Name.LocalName)).ToList())
                    {
                        culture.Remove();
                        question.SetAttributeValue(CultureToLanguageMapping[culture.Name.LocalName], culture.Value);
                    }
                XElement retEle = new XElement("Questions");
                foreach (XElement element in xElement.Nodes())
                {
                    XElement ele = new XElement("Question");
                    try
                    {
                        // Attribute returns null when the attribute is absent, so reading .Value
                        // throws. The catch turns that into an empty attribute. Every try block
                        // below follows the same rule, so every output question carries all eleven
                        // attributes.
                        ele.Add(new XAttribute("ID", element.Attribute("ID").Value));
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(ex);
                        ele.Add(new XAttribute("ID", ""));

                    }

                    try
                    {
                        ele.Add(new XAttribute("Text", element.Attribute("Text").Value));
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(ex);
                        ele.Add(new XAttribute("Text", ""));
                    }

                    try
                    {
                        // The language attribute names match the keys of LanguageToCultureMapping,
                        // which lets ChangeLanguageToCulture rename the resulting columns.
                        ele.Add(new XAttribute("English", element.Attribute("English").Value));
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(ex);
                        ele.Add(new XAttribute("English", ""));
                    }

                    try
                    {
                        ele.Add(new XAttribute("French", element.Attribute("French").Value));
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(ex);
                        ele.Add(new XAttribute("French", ""));
                    }

                    try
                    {
                        ele.Add(new XAttribute("Spanish", element.Attribute("Spanish").Value));
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(ex);
                        ele.Add(new XAttribute("Spanish", ""));
                    }

                    try
                    {
                        ele.Add(new XAttribute("Arabic", element.Attribute("Arabic").Value));
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(ex);
                        ele.Add(new XAttribute("Arabic", ""));
                    }

                    try
                    {
                        ele.Add(new XAttribute("Chinese", element.Attribute("Chinese").Value));
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(ex);
                        ele.Add(new XAttribute("Chinese", ""));
                    }

                    try
                    {
                        ele.Add(new XAttribute("German", element.Attribute("German").Value));
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(ex);
                        ele.Add(new XAttribute("German", ""));
                    }

                    try
                    {
                        ele.Add(new XAttribute("Italian", element.Attribute("Italian").Value));
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(ex);
                        ele.Add(new XAttribute("Italian", ""));
                    }

                    try
                    {
                        ele.Add(new XAttribute("Japanese", element.Attribute("Japanese").Value));
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(ex);
                        ele.Add(new XAttribute("Japanese", ""));
                    }

                    try
                    {
                        ele.Add(new XAttribute("Turkish", element.Attribute("Turkish").Value));
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(ex);
                        ele.Add(new XAttribute("Turkish", ""));
                    }
                    // The answer length and the mandatory flag that the question readers need stay.
                    ele.Add(new XAttribute(Constants.MinAnsLength, (string)element.Attribute(Constants.MinAnsLength) ?? "3"));
                    ele.Add(new XAttribute(Constants.Color, (string)element.Attribute(Constants.Color) ?? "false"));
                    retEle.Add(ele);
                }
                if (Constants.isDebugEnabled)
                    Tracer.LogExit();
                return retEle.ToString();
            }

            /// <summary>
            /// Method Name : ConvertSelectedQnsAsDataTable
            /// Input Params : xml string
            /// Return Type : DataTable
            /// </summary>
            /// <param name="builtInQnsXElement"></param>
            /// <param name="selectedQns"></param>
            /// <param name="selectedLanguages"></param>
            /// <returns></returns>        
            public static DataTable ConvertSelectedQnsAsDataTable(string builtInQnsXElement, List<string> selectedQns, List<string> selectedLanguages)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace(builtInQnsXElement, selectedQns.Count, selectedLanguages.Count);
                DataTable dataTable = new DataTable();
                // First reduces the built-in XML to the selected IDs, in the order of selectedQns.
                string ele=GetSelectedBuiltinXElement(selectedQns, builtInQnsXElement);
                XElement element = XElement.Parse(ele);

                if (element != null)
                {
                    foreach (XElement elem in element.Nodes())
                    {
                        foreach (XAttribute attr in elem.Attributes())
                        {
                            // Blanks every attribute except ID and the selected language names.
                            // Text is blanked too unless "Text" is in selectedLanguages. With
                            // selectedLanguages ["English"], the question ID="3" Text="q"
                            // English="a" French="b" becomes ID="3" Text="" English="a" French="".
                            // Names compare case-sensitively.
                            if(!attr.Name.ToString().Equals("ID") && !selectedLanguages.Contains(attr.Name.ToString()))
                            attr.Value = "";
                        }
                    }
                }
                // Standardizing after blanking keeps all eleven columns even for unselected
                // languages, so the result always has the same schema and unselected languages
                // show as empty cells.
                dataTable=GetDataTableFromXElement(StandardFormatXQuestions(element.ToString()));
                if (Constants.isDebugEnabled)
                    Tracer.LogExit(dataTable.Columns.Count);
                return dataTable;
            }

            /// <summary>
            /// Method Name : GetColumnsFromDataTable
            /// Input Params : DataTable
            /// Return Type : List<string>
            /// </summary>
            /// <param name="dataTable"></param>
            /// <returns></returns>      
            public static List<string> GetColumnsFromDataTable(DataTable dataTable)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace(dataTable.Columns.Count);
                // Returns the column names in table order, language or not.
                List<string> selLanguages = new List<string>();
                foreach (DataColumn dc in dataTable.Columns)
                    selLanguages.Add(dc.ColumnName);
                if (Constants.isDebugEnabled)
                    Tracer.LogExit(selLanguages.Count);
                return selLanguages;
            }

            /// <summary>
            /// Method Name : GetColumnCollectionFromDataTable
            /// Input Params : DataTable
            /// Return Type : Collection<string>
            /// </summary>
            /// <param name="dataTable"></param>
            /// <returns></returns>       
            public static Collection<string> GetColumnCollectionFromDataTable(DataTable dataTable)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace(dataTable.Columns.Count);
                // Gives the same names as GetColumnsFromDataTable, in a Collection for callers
                // that need that type.
                Collection<string> selLanguages = new Collection<string>();
                foreach (DataColumn dc in dataTable.Columns)
                    selLanguages.Add(dc.ColumnName);
                if (Constants.isDebugEnabled)
                    Tracer.LogExit(selLanguages.Count);
                return selLanguages;
            }
        #endregion XELEMENT

        #region CHANGING LANGAUAGE AND CULTURE INFO

            /// <summary>
            /// Method Name : LanguageToCultureMapping
            /// Input Params : 
            /// Return Type : Dictionary<string, string>
            /// </summary>
            public static Dictionary<string, string> LanguageToCultureMapping
            {
                get
                {
                    // Built on first read and then shared. Callers get the same mutable
                    // instance, so a change made through it is seen by every later caller.
                    if (languageToCultureMapping == null)
                    {
                        Dictionary<string, string> mapping = new Dictionary<string, string>();
                        mapping.Add("English", "en-US");
                        mapping.Add("French", "fr-FR");
                        mapping.Add("Spanish", "es-ES");
                        mapping.Add("Arabic", "ar-EG");
                        mapping.Add("Chinese", "zh-Hans");
                        mapping.Add("German", "de-DE");
                        mapping.Add("Italian", "it-IT");
                        mapping.Add("Japanese", "ja-JP");
                        mapping.Add("Turkish", "tr-TR");
                        languageToCultureMapping = mapping;
                    }
                    return languageToCultureMapping;
                }
            }

            /// <summary>
            /// Method Name : CultureToLanguageMapping
            /// Input Params : 
            /// Return Type : Dictionary<string, string>
            /// </summary>
            public static Dictionary<string, string> CultureToLanguageMapping
            {
                get
                {
                    if (cultureToLanguageMapping == null)
                    {
                        // Every value in the language map is unique, so each culture code becomes
                        // exactly one key. A repeated value would make Add throw here.
                        Dictionary<string, string> mapping = new Dictionary<string, string>();
                        foreach (KeyValuePair<string, string> kVPair in LanguageToCultureMapping)
                            mapping.Add(kVPair.Value, kVPair.Key);
                        cultureToLanguageMapping = mapping;
                    }
                    return cultureToLanguageMapping;
                }
            }

            /// <summary>
            /// Method Name : ChangeLanguageToCulture
            /// Input Params : DataTable
            /// Return Type : void
            /// </summary>
            /// <param name="dataTable"></param>
            public static void ChangeLanguageToCulture(DataTable dataTable)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace();
                // A null table is a no-op.
                if (dataTable != null)
                {
                    if (Constants.isDebugEnabled)
                        Tracer.Log(dataTable.Columns.Count.ToString());
                    // Reading LanguageToCultureMapping in the test fills the field before the
                    // indexer on the next line uses it. Renaming changes only ColumnName and not
                    // the set of columns, so the loop is not disturbed. A French column becomes
                    // fr-FR, and ID or Text stay as they are.
                    foreach (DataColumn dc in dataTable.Columns)
                        if (LanguageToCultureMapping.Keys.Contains(dc.ColumnName))
                            dc.ColumnName = languageToCultureMapping[dc.ColumnName];
                }
                if (Constants.isDebugEnabled)
                    Tracer.LogExit();
            }

            /// <summary>
            /// Method Name : ChangeCultureToLanguage
            /// Input Params : DataTable
            /// Return Type : void
            /// </summary>
            /// <param name="dataTable"></param>
            public static void ChangeCultureToLanguage(DataTable dataTable)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace(dataTable.Columns.Count);
                // The inverse of ChangeLanguageToCulture: a column named ja-JP becomes Japanese,
                // and other names are left unchanged. A null table is not handled here.
                foreach (DataColumn dc in dataTable.Columns)
                    if (CultureToLanguageMapping.Keys.Contains(dc.ColumnName))
                        dc.ColumnName = CultureToLanguageMapping[dc.ColumnName];
                if (Constants.isDebugEnabled)
                    Tracer.LogExit();
            }
        #endregion CHANGING LANGAUAGE AND CULTURE INFO

        #region MISCELLANEOUS

            /// <summary>
            /// Method Name : ColumnAndItsIndex
            /// Input Params : 
            /// Return Type : Dictionary<string, int>
            /// </summary>
            public static Dictionary<string, int> ColumnAndItsIndex
            {
                get
                {
                    if (columnAndItsIndex == null)
                    {
                        // Positions are numbered from 1, and the two selection columns come first
                        // at 1 and 2.
                        columnAndItsIndex = new Dictionary<string, int>();
                        columnAndItsIndex.Add("SelectQuestion", 1);
                        columnAndItsIndex.Add("SelectLanguage", 2);
                        columnAndItsIndex.Add("ID", 3);
                        columnAndItsIndex.Add("Text", 4);
                        columnAndItsIndex.Add("Category", 5);
                        columnAndItsIndex.Add("SubCategory", 6);
                        columnAndItsIndex.Add("BelongsTo", 7);
                        columnAndItsIndex.Add("AllColumn", 8);
                    }
                    return columnAndItsIndex;
                }
            }

            #endregion MISCELLANEOUS
    }
}
