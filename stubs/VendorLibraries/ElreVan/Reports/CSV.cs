/*
 * The vendor's CSV report files, written for this project from their callers: CSVData holds a
 * header (the column names) and rows keyed by column name; CSVExport writes it as a UTF-8
 * comma-separated file (values quoted where they hold a comma, quote or line break) and CSVImport
 * reads such a file back, the first line giving the column names.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;

namespace ElreVan.Reports
{
    public class CSVData
    {
        public Collection<string> ColumnNames { get; private set; }
        public Collection<Dictionary<string, string>> Data { get; private set; }

        public CSVData(Collection<string> columnNames, Collection<Dictionary<string, string>> data)
        {
            ColumnNames = columnNames;
            Data = data;
        }
    }

    public static class CSVExport
    {
        /// <summary>
        /// A row that lacks a column gets an empty field there. The rows are keyed by the column
        /// names without their blanks, as the grid's export writes them.
        /// </summary>
        public static void Export(CSVData data, string filePath)
        {
            using (StreamWriter writer = new StreamWriter(filePath, false, new UTF8Encoding(true)))
            {
                writer.WriteLine(string.Join(",", data.ColumnNames.Select(Quote)));
                foreach (Dictionary<string, string> row in data.Data)
                {
                    string value;
                    writer.WriteLine(string.Join(",", data.ColumnNames.Select(c => Quote(row.TryGetValue(c.Replace(" ", ""), out value) ? value : string.Empty))));
                }
            }
        }

        private static string Quote(string field)
        {
            if (field == null)
                return string.Empty;
            if (field.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) < 0)
                return field;
            return "\"" + field.Replace("\"", "\"\"") + "\"";
        }
    }

    public static class CSVImport
    {
        /// <summary>
        /// Blank lines are skipped; a row shorter than the header lacks the missing columns, and
        /// fields beyond the header are dropped.
        /// </summary>
        public static CSVData Import(string filePath)
        {
            Collection<string> columns = new Collection<string>();
            Collection<Dictionary<string, string>> rows = new Collection<Dictionary<string, string>>();
            List<List<string>> records = Parse(File.ReadAllText(filePath, Encoding.UTF8));
            if (records.Count > 0)
            {
                foreach (string name in records[0])
                    columns.Add(name);
                foreach (List<string> record in records.Skip(1))
                {
                    Dictionary<string, string> row = new Dictionary<string, string>();
                    for (int i = 0; i < record.Count && i < columns.Count; i++)
                        row[columns[i]] = record[i];
                    rows.Add(row);
                }
            }
            return new CSVData(columns, rows);
        }

        private static List<List<string>> Parse(string text)
        {
            List<List<string>> records = new List<List<string>>();
            List<string> record = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            bool any = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                        quoted = false;
                    else
                        field.Append(c);
                }
                else if (c == '"')
                {
                    quoted = true;
                    any = true;
                }
                else if (c == ',')
                {
                    record.Add(field.ToString());
                    field.Clear();
                    any = true;
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                        i++;
                    EndRecord(records, ref record, field, ref any);
                }
                else
                {
                    field.Append(c);
                    any = true;
                }
            }
            EndRecord(records, ref record, field, ref any);
            return records;
        }

        private static void EndRecord(List<List<string>> records, ref List<string> record, StringBuilder field, ref bool any)
        {
            if (any)
            {
                record.Add(field.ToString());
                records.Add(record);
            }
            record = new List<string>();
            field.Clear();
            any = false;
        }
    }
}
