/*
 * The vendor's spreadsheet export of a report grid, written for this project from its callers:
 * GetDataAsStream turns the grid rows (caption to cell text) into the rows of a worksheet, and
 * SaveReportToFile writes them, under the report's name, description and row count, as a
 * one-sheet .xlsx workbook (plain Office Open XML with inline strings). ExportCommon names the
 * export file types and HEADERS the HTTP header the download sets.
 */
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace ElreVan.Reports
{
    public static class ExportCommon
    {
        /// <summary>
        /// The lowercased export menu value, and file extension, of a spreadsheet
        /// (Constants.GetExportContentType gives the same extension for WebExportType.Excel).
        /// </summary>
        public const string FILE_TYPE_EXCEL = "xlsx";
    }

    public static class HEADERS
    {
        public const string CONTENT_LENGTH = "Content-Length";
    }

    public static class ReportUtil
    {
        /// <summary>
        /// The caption row, then one row a grid row; a cell missing from a row stays empty.
        /// </summary>
        public static MemoryStream GetDataAsStream(List<Dictionary<string, object>> rows, string[] captions)
        {
            StringBuilder xml = new StringBuilder();
            AppendRow(xml, captions);
            foreach (Dictionary<string, object> row in rows)
            {
                // The row keys are the grid captions without their blanks, which may still hold
                // the <br> taken out of the captions passed here.
                Dictionary<string, object> byCaption = new Dictionary<string, object>();
                foreach (KeyValuePair<string, object> cell in row)
                    byCaption[cell.Key.Replace("<br>", "")] = cell.Value;
                string[] cells = new string[captions.Length];
                object value;
                for (int i = 0; i < captions.Length; i++)
                    cells[i] = byCaption.TryGetValue(captions[i].Replace(" ", ""), out value) && value != null ? value.ToString() : string.Empty;
                AppendRow(xml, cells);
            }
            return new MemoryStream(Encoding.UTF8.GetBytes(xml.ToString()));
        }

        public static void SaveReportToFile(MemoryStream data, string filePath, string name, string description, int rowCount)
        {
            StringBuilder sheet = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>"
                + "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            AppendRow(sheet, new string[] { name });
            AppendRow(sheet, new string[] { description });
            AppendRow(sheet, new string[] { rowCount.ToString() });
            AppendRow(sheet, new string[0]);
            sheet.Append(Encoding.UTF8.GetString(data.ToArray()));
            sheet.Append("</sheetData></worksheet>");

            using (ZipOutputStream zip = new ZipOutputStream(File.Create(filePath)))
            {
                AddEntry(zip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>"
                    + "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                    + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
                    + "<Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                    + "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>"
                    + "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>"
                    + "</Types>");
                AddEntry(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>"
                    + "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                    + "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/>"
                    + "</Relationships>");
                AddEntry(zip, "xl/workbook.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>"
                    + "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\">"
                    + "<sheets><sheet name=\"Report\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                AddEntry(zip, "xl/_rels/workbook.xml.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>"
                    + "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                    + "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/>"
                    + "</Relationships>");
                AddEntry(zip, "xl/worksheets/sheet1.xml", sheet.ToString());
            }
        }

        private static void AppendRow(StringBuilder xml, string[] cells)
        {
            xml.Append("<row>");
            foreach (string cell in cells)
                xml.Append("<c t=\"inlineStr\"><is><t>").Append(SecurityElement.Escape(cell ?? string.Empty)).Append("</t></is></c>");
            xml.Append("</row>");
        }

        private static void AddEntry(ZipOutputStream zip, string name, string content)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(content);
            zip.PutNextEntry(new ZipEntry(name));
            zip.Write(bytes, 0, bytes.Length);
            zip.CloseEntry();
        }
    }
}
