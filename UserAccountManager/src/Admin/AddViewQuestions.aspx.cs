/*
 * Keeps the security question grid in two session entries, a DataTable of questions under
 * Constants.ResultTable and a list of visible column names under Constants.EnabledColumns, and
 * every handler reads and writes those entries rather than page fields.
 * SetSelfServicePolicySettings fills the session from the policy's question XML only when no table
 * is stored yet. GetSelfServicePolicySettings prunes hidden columns, validates the rows and writes
 * the table back as XML. Grid insert, update and delete commands change rows of the session table
 * by grid item index and then rebind, and NeedDataSource always binds the stored table. CSV import
 * merges uploaded rows into the stored table, export streams the enabled columns as a download,
 * and column headers inside the table are language names that are switched to culture names only
 * around XML conversion.
 */
using System;
using System.Data;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

using UserPasswordSelfServiceCommon;
using ElreVan.Reports;
using ElreVan.Utilities;

namespace UserAccountManager.Admin
{
    public partial class AddViewQuestions : PolicySettings
    {
        #region [ PageLoad ]
        //-------------------------------------------
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // Done on every load so that AJAX requests raised through the page's RadAjaxManager
            // also re-render RadGrid1.
            RadAjaxManagerProxy1.AjaxSettings.AddAjaxSetting(RadAjaxManager.GetCurrent(Page), RadGrid1);

            // Import runs only when the posted Postback parameter equals the ImportQuestions
            // marker; on any other postback the file control in the menu is not read.
            if (Constants.ImportQuestions == Request.Params[Constants.Postback])
                Import();

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        #endregion

        #region [ Setting Grid ]
        //---------------------------------------------------------------------------
        public void SetEnableColumns()
        {
            List<string> enableColumns;

            try
            {
                // If no list is stored, enableColumns is null and the foreach below throws; the
                // empty catch swallows it, so the language columns stay hidden, the fixed columns
                // made visible before the loop stay visible, and the Rebind is skipped.
                enableColumns = (List<string>)Session[Constants.EnabledColumns];

                // All language columns are hidden first so that only names in the enabled list end
                // up visible; for example, with languages A, B and C and an enabled list holding
                // only A, just A is shown afterwards.
                HideAllLanguages();


                // Columns are addressed by position here, so the grid's first two columns must be
                // the delete and color columns.
                RadGrid1.MasterTableView.Columns[1].Visible = true; //color
                RadGrid1.MasterTableView.Columns[0].Visible = true; //delete

                RadGrid1.MasterTableView.GetColumn(Constants.LeftForearm).Visible = true;

                // Names that match no grid column's unique name are skipped.
                foreach (string language in enableColumns)
                {
                    GridColumn languageColumn = RadGrid1.MasterTableView.GetColumnSafe(language);
                    if (languageColumn != null)
                        languageColumn.Visible = true;
                }

                // MinAnsLength and IsEmptyQuestion are always shown, whatever the enabled list
                // holds.
                RadGrid1.MasterTableView.GetColumn(Constants.MinAnsLength).Visible = true;
                RadGrid1.MasterTableView.GetColumn(Constants.IsEmptyQuestion).Visible = true;
                RadGrid1.Rebind();
            }
            catch
            {
            }
        }

        //---------------------------------------------------------------------------
        private void HideAllLanguages()
        {
            // Walks every language the constants list, not only the enabled ones, so each call
            // starts from all languages hidden.
            foreach (string language in Constants.GetAllLanguage())
                RadGrid1.MasterTableView.GetColumn(language).Visible = false;
        }


        //---------------------------------------------------------------------------
        private void InitializeVisibleColumns()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // A default is supplied only when the session has no list, so a list stored by
            // SetSelfServicePolicySettings, SetSelectedLanguages or an import is never overwritten
            // here.
            object enableColumns = Session[Constants.EnabledColumns];

            if (enableColumns == null)
            {
                List<string> enabledColumns = new List<string>();
                enabledColumns.Add(Constants.LeftForearm);
                enabledColumns.Add(Constants.English);
                enabledColumns.Add(Constants.Deutsch);

                Session[Constants.EnabledColumns] = enabledColumns;
                RadGrid1.Rebind();
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }


        //---------------------------------------------------------------------------

        //---------------------------------------------------------------------------
        private DataTable GetEmptyDataTable()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // Builds the column skeleton used when the stored policy has no questions; every
            // column is added without a type and so holds strings, which is why MinAnsLength is
            // later checked by parsing text.
            DataTable dataTalbe = new DataTable();

            dataTalbe.Columns.Add("Color");
            dataTalbe.Columns.Add(Constants.LeftForearm);
            dataTalbe.Columns.Add(Constants.English);
            dataTalbe.Columns.Add(Constants.Deutsch);
            dataTalbe.Columns.Add("Biometric");
            dataTalbe.Columns.Add(Constants.RightForearm);
            dataTalbe.Columns.Add(Constants.RiskFactor);
            dataTalbe.Columns.Add(Constants.QuestionGroup);
            dataTalbe.Columns.Add(Constants.LockBytecode);
            dataTalbe.Columns.Add(Constants.MinAnsLength);
            dataTalbe.Columns.Add(Constants.IsEmptyQuestion);

            if (Constants.isDebugEnabled) Tracer.LogExit(dataTalbe.Rows.Count);

            return dataTalbe;


        }
        #endregion

        //---------------------------------------------------------------------------
        //---------------------------------------------------------------------------
        #region [ Self Service Policy Postback ]
        public override bool GetSelfServicePolicySettings(SelfServicePolicySettings selfServicePolicySettings, out string localResourceKey)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // Set first because it is an out parameter; it stays empty when the method returns
            // true.
            localResourceKey = string.Empty;

            DataTable resultTable = (DataTable)Session[Constants.ResultTable];
            object enableColumns = Session[Constants.EnabledColumns];

            if (enableColumns != null)
            {
                List<string> enabledColumns = (List<string>)enableColumns;

                List<string> oldColumns = AddViewQuestionsUtility.GetColumnsFromDataTable(resultTable);

                // Every column not in the enabled list is dropped from the table, except Color and
                // Number, which are always kept; for example, with columns Color, English and
                // Deutsch and an enabled list of English, Deutsch is removed and Color stays.
                foreach (string column in oldColumns)

                    if (!enabledColumns.Contains(column) && !column.Equals(Constants.Color) && !column.Equals(Constants.Number))
                        resultTable.Columns.Remove(column);

                // Validation runs before serialization, so an invalid MinAnsLength or an empty
                // IsEmptyQuestion cell returns false with the matching resource key and leaves the
                // policy's Questions unchanged.
                if (!CheckMinAnsLengthAndIsEmptyQuestion(resultTable, out localResourceKey))
                {
                    if (Constants.isDebugEnabled) Tracer.LogExit("Return false CheckMinAnsLengthAndIsEmptyQuestion");
                    return false;
                }
                
                // Headers are switched to culture names only for GetXElementFromDataTable and
                // switched back afterwards, because the grid columns and the rest of this page
                // address the table by language name.
                AddViewQuestionsUtility.ChangeLanguageToCulture(resultTable);

                selfServicePolicySettings.Questions = AddViewQuestionsUtility.GetXElementFromDataTable(resultTable);

                AddViewQuestionsUtility.ChangeCultureToLanguage(resultTable);

                Session[Constants.ResultTable] = resultTable;
            }
            else
            {
                // With no enabled list stored, every column of the table is validated and saved
                // without pruning.
                if (!CheckMinAnsLengthAndIsEmptyQuestion(resultTable, out localResourceKey))
                {
                    if (Constants.isDebugEnabled) Tracer.LogExit("Return false CheckMinAnsLengthAndIsEmptyQuestion");
                    return false;
                }

                AddViewQuestionsUtility.ChangeLanguageToCulture(resultTable);

                selfServicePolicySettings.Questions = AddViewQuestionsUtility.GetXElementFromDataTable(resultTable);

                AddViewQuestionsUtility.ChangeCultureToLanguage(resultTable);

                Session[Constants.ResultTable] = resultTable;
            }

            // Questions is checked as text after serialization; if it contains either substring,
            // the settings are rejected with ErrorMessageAddViewQuestions even though the row
            // checks above passed.
            if (selfServicePolicySettings.Questions.Contains("500") || selfServicePolicySettings.Questions.Contains("800"))
            {
                if (Constants.isDebugEnabled) Tracer.LogExit("Return false, Question Count is 0");
                localResourceKey = "ErrorMessageAddViewQuestions";
                return false;
            }
            
            if (Constants.isDebugEnabled) Tracer.LogExit("Return true");
            return true;
        }

        //---------------------------------------------------------------------------
        private bool CheckMinAnsLengthAndIsEmptyQuestion(DataTable resultTable, out string localResourceKey)
        {

            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            localResourceKey = string.Empty;

            // isValid is never changed below; every failure returns at once, so reaching the end
            // means every row passed, and a table with no rows passes.
            bool isValid = true;

            foreach(DataRow row in  resultTable.Rows)
                foreach (DataColumn column in resultTable.Columns)
                {
                    // Color cells are skipped, and columns other than MinAnsLength and
                    // IsEmptyQuestion are not checked at all, so question text cells may be empty.
                    if (!column.ColumnName.Equals(Constants.Color, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (column.ColumnName.Equals(Constants.MinAnsLength, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // On failure IsValidMinAnsLength has already set localResourceKey, so
                            // that key is returned unchanged.
                            if (IsValidMinAnsLength(row[column.ColumnName].ToString(), out localResourceKey)) 
                                continue;
                            else
                            {
                                if (Constants.isDebugEnabled) Tracer.LogExit("Min Length of Answer is invalid");
                                return false;
                            }
                        }
                        else if(column.ColumnName.Equals(Constants.IsEmptyQuestion, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Only emptiness is checked; any non-empty text passes, whatever its
                            // content.
                            if(string.IsNullOrEmpty(row[column.ColumnName].ToString()))
                            {
                                localResourceKey = ServiceCodes.EmptyDataForIsEmptyQuestion.ToString();
                                if (Constants.isDebugEnabled) Tracer.LogExit("Return false IsEmptyQuestion is wrong");
                                return false;
                            }
                            
                        }
                    }
                }

            if (Constants.isDebugEnabled) Tracer.LogExit(isValid);
            return isValid;
        }

        //---------------------------------------------------------------------------
        private bool IsValidMinAnsLength(string length, out string localResourceKey)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(length);

            localResourceKey = string.Empty;

            bool isValid = false;

            // Empty and blank are different cases: an empty cell gets EmptyDataForMinAnsLengh
            // here, while a cell of spaces reaches int.Parse and fails with
            // WrongFormatMinAnsLengh.
            if (string.IsNullOrEmpty(length))
            {
                localResourceKey = ServiceCodes.EmptyDataForMinAnsLengh.ToString();

                if (Constants.isDebugEnabled) Tracer.LogExit("break return false");
                return false;
            }

            try
            {
                // The parsed value is discarded; only whether it parses matters, so negative
                // values pass. For example, "5" and "-3" are valid, "abc" throws FormatException
                // and "99999999999" throws OverflowException, and both exceptions set
                // WrongFormatMinAnsLengh.
                int.Parse(length);
                isValid = true;

            }
            catch(Exception exception)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(exception);
                localResourceKey = ServiceCodes.WrongFormatMinAnsLengh.ToString();
            }

            if (Constants.isDebugEnabled) Tracer.LogExit(isValid);
            return isValid;
        }

        //---------------------------------------------------------------------------
        public override void SetSelfServicePolicySettings(SelfServicePolicySettings selfServicePolicySettings)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // Loading from the policy happens only while no table is stored; once one exists,
            // edits made since are kept and the incoming settings are not read.
            if (Session[Constants.ResultTable] == null)
            {
                // This first table is used only to detect an empty question set and to read its
                // column names; the grid gets the standardized table built below.
                DataTable dataTable = AddViewQuestionsUtility.GetDataTableFromXElement(selfServicePolicySettings.Questions);

                AddViewQuestionsUtility.ChangeCultureToLanguage(dataTable);

                // if whole Questions is null
                if (dataTable.Columns.Count == 0)
                {
                    // No enabled list is stored on this path, so SetEnableColumns below finds none
                    // and InitializeVisibleColumns then stores the default list.
                    Session[Constants.ResultTable] = GetEmptyDataTable();
                }
                else
                {
                    // The raw XML goes through StandardFormatXQuestions before conversion, and
                    // ChangeCultureToLanguage is applied again because this is a separate table
                    // from the first.
                    DataTable standardDataTable = AddViewQuestionsUtility.GetDataTableFromXElement(AddViewQuestionsUtility.StandardFormatXQuestions(selfServicePolicySettings.Questions));

                    AddViewQuestionsUtility.ChangeCultureToLanguage(standardDataTable);

                    Session[Constants.ResultTable] = standardDataTable;

                    // Visible columns are taken from the table built from the unstandardized XML,
                    // that is, the columns the stored policy itself had.
                    List<string> columns = AddViewQuestionsUtility.GetColumnsFromDataTable(dataTable);

                    Session[Constants.EnabledColumns] = columns;
                }

                // SetEnableColumns runs before InitializeVisibleColumns, so on the empty path the
                // default list is stored after the columns were set; the final Rebind binds
                // whatever table is now in session.
                SetEnableColumns();
                InitializeVisibleColumns();
                RadGrid1.Rebind();
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        #endregion
        #region [ Setting Dropdownlist Changed ]
        //---------------------------------------------------------------------------
        public void SetSelectedLanguages(string argument)
        {
            // argument is a semicolon-separated list of column names, for example "A;B" becomes
            // the list A, B; it replaces the stored list entirely, and an empty argument gives a
            // list holding one empty string.
            Session[Constants.EnabledColumns] = argument.Split(';').ToList();
            SetEnableColumns();
        }
        #endregion
        #region [ Export Data ]
        //--------------------------------------------------------------------------
        protected void btExportCSV_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            DataTable resultTable = (DataTable)Session[Constants.ResultTable];
            object enableColumns = Session[Constants.EnabledColumns];
            // With no enabled list, the whole table is exported, but only when it has at least one
            // column.
            if (enableColumns != null)
            {
                List<string> enabledColumns = (List<string>)enableColumns;
                resultTable = resultTable.Copy();
                List<string> oldColumns = AddViewQuestionsUtility.GetColumnsFromDataTable(resultTable);
                // Columns outside the enabled list are removed from a copy of the table read from
                // session before export; unlike GetSelfServicePolicySettings, Color and Number are
                // kept only if the list names them.
                foreach (string column in oldColumns)
                    if (!enabledColumns.Contains(column))
                        resultTable.Columns.Remove(column);

                ExportData(resultTable);
            }
            else if (resultTable.Columns.Count > 0)
                ExportData(resultTable);
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        //---------------------------------------------------------------------------
        //--------------------------------------------------------------------------
        private void ExportData(DataTable dataTable)
        {

            if (Constants.isDebugEnabled) Tracer.LogEntrace(dataTable.Columns.Count);
            // Rows become name-to-value dictionaries and the column names become the CSV header.
            Collection<Dictionary<string, string>> result = AddViewQuestionsUtility.DataTableToCollection(dataTable);
            Collection<string> columns = AddViewQuestionsUtility.GetColumnCollectionFromDataTable(dataTable);
            CSVData cscData = new CSVData(columns, result);

            // The CSV is written to a uniquely named file beside Constants.AddViewQuestions, and
            // the file is deleted after it is sent.
            var filePath = Path.Combine(Path.GetDirectoryName(Constants.AddViewQuestions), Guid.NewGuid().ToString("N") + Path.GetExtension(Constants.AddViewQuestions));
            CSVExport.Export(cscData, filePath);

            FileInfo file = new FileInfo(filePath);
            if (file.Exists)
            {
                // Clears buffered page output so the response body is only the file;
                // Content-Length is taken from the file on disk.
                Response.ClearContent();
                Response.AddHeader("Content-Disposition", "attachment; filename=" + Path.GetFileName(Constants.AddViewQuestions));
                Response.AddHeader("Content-Length", file.Length.ToString());
                Response.ContentType = "application/octet-stream";
                Response.TransmitFile(file.FullName);
                Response.Flush();
                // Closing the response after the flush means no page markup follows the file in
                // the download.
                Response.Close();

                if (File.Exists(file.FullName))
                    //Viewed for export, delete temp file
                    File.Delete(file.FullName);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        #endregion
        #region [ Import Data ]
        //---------------------------------------------------------------------------
        public void Import()
        {

            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // The file control sits inside the menu item whose value is uploadQuestions; if that
            // item is missing, item is null and the next line throws.
            RadMenuItem item = RadMenu1.FindItemByValue("uploadQuestions");
            FileUpload fileupload = (FileUpload)item.FindControl("FileUpload_Questions");

            if (fileupload.HasFile)
            {
                // The extension is lowercased before the check, so .CSV and .Csv are accepted;
                // files with any other extension are skipped without a message.
                string fileType = Path.GetExtension(fileupload.FileName).ToLower();
                if (fileType.Equals(".csv"))
                {

                    // The upload is written to a uniquely named file because CSVImport reads from
                    // a path, and the file is deleted once imported.
                    string importPath = Path.Combine(Path.GetDirectoryName(Constants.AddViewQuestions), Guid.NewGuid().ToString("N") + Path.GetExtension(Constants.AddViewQuestions));
                    fileupload.SaveAs(importPath);
                    CSVData csvData;
                    csvData = CSVImport.Import(importPath);

                    // The CSV header names are passed separately so ImportData can add them to the
                    // visible columns.
                    ImportData(AddViewQuestionsUtility.GetDataTableFromCSVData(csvData), csvData.ColumnNames.ToList<string>());

                    if (File.Exists(importPath))
                        File.Delete(importPath);
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        //---------------------------------------------------------------------------
        protected void rauImportQuestions_FileUploaded(object sender, FileUploadedEventArgs e)
        {
            int i = (sender as RadAsyncUpload).UploadedFiles.Count;
        }
        //---------------------------------------------------------------------------
        private void ImportData(DataTable dataTable, List<string> csvColumn)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(dataTable.Columns.Count);

            object enableColumns = Session[Constants.EnabledColumns];
            List<string> enabledColumns;
            if (enableColumns != null)
            {
                enabledColumns = (List<string>)enableColumns;

                // New CSV columns are appended to the stored list only when a list exists, without
                // duplicates; for example, a stored list A, B and CSV columns B, C give A, B, C.
                // With no stored list nothing is added.
                foreach (string column in csvColumn)
                    if (!enabledColumns.Contains(column))
                        enabledColumns.Add(column);

                Session[Constants.EnabledColumns] = enabledColumns;
            }

            DataTable oldDataTable = (DataTable)Session[Constants.ResultTable];

            // The imported table takes the same XML round trip as stored settings, headers to
            // cultures, to XML, through StandardFormatXQuestions, back to a table and back to
            // language headers, so it has the same shape as the stored table before the two are
            // merged.
            AddViewQuestionsUtility.ChangeLanguageToCulture(dataTable);

            DataTable standardDataTable = AddViewQuestionsUtility.GetDataTableFromXElement(AddViewQuestionsUtility.StandardFormatXQuestions(AddViewQuestionsUtility.GetXElementFromDataTable(dataTable)));

            AddViewQuestionsUtility.ChangeCultureToLanguage(standardDataTable);

            // The merged result replaces the stored table before the visible columns and the grid
            // are refreshed.
            DataTable combinedDataTable = AddViewQuestionsUtility.CombineTwoDataTable(oldDataTable, standardDataTable);
            Session[Constants.ResultTable] = combinedDataTable;
            SetEnableColumns();
            RadGrid1.Rebind();

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        //---------------------------------------------------------------------------
        protected void RadMenu1_ItemClick(object sender, RadMenuEventArgs e)
        {
            // Same export path as btExportCSV_Click: hidden columns are removed from a copy of the
            // stored table and the rest is sent as a download.
            if (e.Item.Value == Constants.MenuPressExport)
            {

                if (Constants.isDebugEnabled) Tracer.LogEntrace();

                DataTable resultTable = (DataTable)Session[Constants.ResultTable];
                object enableColumns = Session[Constants.EnabledColumns];
                if (enableColumns != null)
                {
                    List<string> enabledColumns = (List<string>)enableColumns;
                    resultTable = resultTable.Copy();
                    List<string> oldColumns = AddViewQuestionsUtility.GetColumnsFromDataTable(resultTable);
                    foreach (string column in oldColumns)
                        if (!enabledColumns.Contains(column))
                            resultTable.Columns.Remove(column);

                    ExportData(resultTable);
                }
                else if (resultTable.Columns.Count > 0)
                    ExportData(resultTable);
            }
            else if (e.Item.Value == Constants.ClearData)
            {
                //clear resultTable
                DataTable resultTable = (DataTable)Session[Constants.ResultTable];
                // Only rows are removed; the columns stay, so the grid keeps its layout and a
                // later save writes a question set without rows.
                resultTable.Rows.Clear();
                Session[Constants.ResultTable] = resultTable;
                RadGrid1.Rebind();
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        #endregion
        #region [ RadGrid Action ]
        //---------------------------------------------------------------------------
        protected void RadGrid1_ItemCommand(object sender, GridCommandEventArgs e)
        {
            // Command names are compared ignoring case; any other command, such as opening or
            // cancelling an edit form, is left to the grid.
            if (e.CommandName.Equals("PerformInsert", StringComparison.InvariantCultureIgnoreCase))
            {
                InsertItem(e);
            }
            else if (e.CommandName.Equals("Update", StringComparison.InvariantCultureIgnoreCase))
            {

                UpdateItem(e);
            }
            else if (e.CommandName.Equals("Delete", StringComparison.InvariantCultureIgnoreCase))
            {
                DeleteItem(e);
            }
        }
        //---------------------------------------------------------------------------
        private void DeleteItem(GridCommandEventArgs e)
        {
            DataTable resultTable = (DataTable)Session[Constants.ResultTable];
            // The grid item index is used directly as the row position in the session table, so
            // grid rows must be shown in the same order as the table rows.
            resultTable.Rows.RemoveAt(e.Item.ItemIndex);
            Session[Constants.ResultTable] = resultTable;
        }
        //---------------------------------------------------------------------------
        private void InsertItem(GridCommandEventArgs e)
        {
            string result = string.Empty;
            // The edited item holds one editor per column, and each editor is found as the first
            // control of its cell.
            GridEditableItem editedItem = (GridEditableItem)e.Item;

            DataTable resultTable = (DataTable)Session[Constants.ResultTable];
            DataRow newRow = resultTable.NewRow();

            // Every column of the session table needs an editor cell of the expected type, a
            // CheckBox for Color, a RadNumericTextBox for MinAnsLength and a TextBox for all
            // others, otherwise the cast throws.
            foreach (DataColumn column in resultTable.Columns)
                if (column.ColumnName.Equals(Constants.Color, StringComparison.InvariantCultureIgnoreCase))
                    newRow[column.ColumnName] = ((CheckBox)editedItem[column.ColumnName].Controls[0]).Checked;
                else if (column.ColumnName.Equals(Constants.MinAnsLength, StringComparison.InvariantCultureIgnoreCase))
                {
                    RadNumericTextBox numericTextBox = (RadNumericTextBox)editedItem[column.ColumnName].Controls[0];
                    // An empty length box stores Constants.MinimumAnsLength instead of an empty
                    // string.
                    newRow[column.ColumnName] = string.IsNullOrEmpty(numericTextBox.Text) ? Constants.MinimumAnsLength : numericTextBox.Text;
                }
                else
                    newRow[column.ColumnName] = ((TextBox)editedItem[column.ColumnName].Controls[0]).Text;
            resultTable.Rows.Add(newRow);
            Session[Constants.ResultTable] = resultTable;

            RadGrid1.Rebind();
        }
        //---------------------------------------------------------------------------
        private void UpdateItem(GridCommandEventArgs e)
        {
            string result = string.Empty;
            GridEditableItem editedItem = (GridEditableItem)e.Item;

            DataTable originalTable = (DataTable)Session[Constants.ResultTable];
            // newTable refers to the same DataTable object as originalTable, so the row is changed
            // in that table directly and the session assignment below stores the same object.
            DataTable newTable = originalTable;

            // The edited row is found by grid item index, as in DeleteItem, and every column is
            // overwritten from editors of the same control types InsertItem expects.
            foreach (DataColumn column in originalTable.Columns)
                if (column.ColumnName.Equals(Constants.Color, StringComparison.InvariantCultureIgnoreCase))
                    newTable.Rows[e.Item.ItemIndex][column.ColumnName] = ((CheckBox)editedItem[column.ColumnName].Controls[0]).Checked;
                else if (column.ColumnName.Equals(Constants.MinAnsLength, StringComparison.InvariantCultureIgnoreCase))
                {
                    RadNumericTextBox numericTextBox = (RadNumericTextBox)editedItem[column.ColumnName].Controls[0];
                    newTable.Rows[e.Item.ItemIndex][column.ColumnName] = string.IsNullOrEmpty(numericTextBox.Text) ? Constants.MinimumAnsLength : numericTextBox.Text;
                }
                else
                    newTable.Rows[e.Item.ItemIndex][column.ColumnName] = ((TextBox)editedItem[column.ColumnName].Controls[0]).Text;
            Session[Constants.ResultTable] = newTable;

            RadGrid1.Rebind();
        }

        //---------------------------------------------------------------------------
        public void RegeneraDataTable()
        {
            // Runs ImportData with the built-in questions that the built-in question window chose
            // as the imported data and the enabled list as its columns, so they are normalized and
            // merged into the stored table through CombineTwoDataTable; the as casts give null when
            // an entry is missing or has another type.
            ImportData(Session["availableQuestionsDT"] as DataTable, Session[Constants.EnabledColumns] as List<string>);
        }
        
        //---------------------------------------------------------------------------
        protected void RadGrid1_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
        {
            // When nothing is stored, no DataSource is assigned for this binding.
            if (Session[Constants.ResultTable] != null)
                RadGrid1.DataSource = (DataTable)Session[Constants.ResultTable];
        }
        #endregion
        #region [ Script Block ]
        //---------------------------------------------------------------------------
        protected override void LoadStartUpScript()
        {
            string title = this.GetLocalResourceObject("AlertTitle").ToString();
            // The localized title is placed inside a single-quoted JavaScript string below, so
            // apostrophes are escaped first; the cast requires the page to derive from Basic.
            if (title.Contains("'"))
            {
                title = (this.Page as Basic).EscapeApostrophe(title);
            }

            StringBuilder stringBuilder1 = new StringBuilder();
            // The first script runs on document ready and calls setupControls and then the
            // object's LoadSettings and RefreshLeftPanel.
            stringBuilder1.Append("$(function() { setupControls();");
            stringBuilder1.Append(" PolicySettings.AddViewQuestions.LoadSettings(); PolicySettings.AddViewQuestions.RefreshLeftPanel();  \n} );\n");
            ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "AddDataQuestionsStartUp", stringBuilder1.ToString(), true);

            StringBuilder stringBuilder2 = new StringBuilder();
            // The second script defines PolicySettings.AddViewQuestions, with inImportMode
            // starting as false; the two scripts are registered under different keys so both reach
            // the page.
            stringBuilder2.Append("PolicySettings.AddViewQuestions = {\n");
            {
                stringBuilder2.Append("inImportMode: false, \n");
                stringBuilder2.Append("\n");
                stringBuilder2.Append("SetMessageBox: function(content) {  \n");
                // Closing the alert always sends a back request with 'False' through MasterPage.
                stringBuilder2.Append("var alertCallBackFn = function(arg) { MasterPage.SendBackRequest('False', false); return; }; \n");
                stringBuilder2.Append("radalert(content, 300, 150, '" + title + "', alertCallBackFn, '../App_Themes/Default/Images/INFO21X21.PNG');  \n");
                stringBuilder2.Append("}, \n");
                stringBuilder2.Append("\n");

            }
            stringBuilder2.Append("};");
            ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "AddDataQuestionsDefinition", stringBuilder2.ToString(), true);
        }
        #endregion
    }
}
