/*
 * Builds a printable report from a DataTable kept in session. On load, a header table of label and
 * value rows is added first, and only when the session holds data. The data's columns are then
 * split into chunks of five. Each chunk is copied into its own string DataTable, bound to a new
 * RadGrid, and added to Panel1, followed by a spacer. The header reads several session values: the
 * report type, the dates or period, and the data source. All of these must already be in session
 * when the page is requested.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using ElreVan;
using ElreVan.Utilities;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceCommon.Properties;
using UserAccountManager.Utilities;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;

namespace UserAccountManager.Admin.Report
{
    public partial class Print : Basic
    {

        /// <summary>
        /// Page Load Event Handler
        /// </summary>
        #region Page_Load
        /// <summary>
        /// Page load event handler.  Builds the report description and the report grids from the session data.  
        /// </summary>
        /// <param name="sender">The page object</param>
        /// <param name="e">The event argument</param>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        protected void Page_Load( object sender, EventArgs e )
        {
            if ( Constants.isDebugEnabled )
                Tracer.LogEntrace( Request.Url.ToString() );

            // Starting from an empty table covers missing session data: Columns.Count is then 0,
            // so no grids are built and no header is added.
            DataTable resultedDataTable = new DataTable();

            if (Session[Constants.REPORT_DATA_RESULTED] != null)
            {
                resultedDataTable = (DataTable)Session[Constants.REPORT_DATA_RESULTED];

                // The record count in the header is the row count of the whole result, not of any
                // one grid.
                Panel1.Controls.Add( GetReportDescriptionTable( resultedDataTable.Rows.Count ) );
            }

            // Works out how many five-column grids are needed by rounding up. For example, 12
            // columns gives 12 / 5 = 2 with remainder 2, so 3 grids; 10 columns gives exactly 2.
            int totalCols = resultedDataTable.Columns.Count;
            int totalTables = totalCols / 5;
            int remainderCols = totalCols % 5;
            if (remainderCols > 0)
                totalTables = totalTables + 1;

            for(int tbCnt = 0; tbCnt < totalTables; tbCnt++)
            {
                DataTable dt = new DataTable();
                int startCol = tbCnt * 5;
                // endCol is a column count, not an index. Only the last chunk can be short. With
                // 12 columns, tbCnt 2 gives startCol 10, and 10 + 5 > 12, so endCol becomes 2 and
                // columns 10 and 11 are copied. With 10 columns, 5 + 5 is not greater than 10, so
                // the last chunk keeps all five.
                int endCol = 5;
                if (startCol + 5 > totalCols)
                    endCol = remainderCols;
                for (int i = startCol; i < startCol + endCol; i++)
                {
                    // Columns are added by name only, so they take the default string type. The
                    // names match the source, which lets each row be read back by name below.
                    dt.Columns.Add(resultedDataTable.Columns[i].ColumnName);
                }
                // Every source row goes into every chunk, so all grids have the same row count and
                // row order.
                foreach (DataRow row in resultedDataTable.Rows) {

                    List<string> colValues= new List<string>();

                    foreach (DataColumn col in dt.Columns)
                    {
                        // ToString turns each cell, including DBNull, into text that fits the
                        // string columns.
                        colValues.Add(row[col.ColumnName].ToString());
                    }

                    // The array is built in dt's column order, which is the order Rows.Add assigns
                    // the values.
                    dt.Rows.Add(colValues.ToArray());
                }

                Telerik.Web.UI.RadGrid rg = new Telerik.Web.UI.RadGrid();
                // Indexing the ID by chunk keeps each grid's ID distinct within Panel1, for
                // example rg0, rg1, rg2.
                rg.ID = "rg" + tbCnt.ToString();
                rg.DataSource = dt;
                rg.DataBind();

                Panel1.Controls.Add(rg);
                // A Label's Text is written out unencoded, so the breaks render as markup and
                // space the grids apart.
                Label lbl = new Label();
                lbl.Text = "<br/><br/>";
                Panel1.Controls.Add(lbl);

            }

            if ( Constants.isDebugEnabled )
                Tracer.LogExit( Request.Url.ToString() );
        }
        #endregion

        /// <summary>
        /// GetReportDescriptionTable
        /// </summary>
        #region GetReportDescriptionTable


        /// <summary>
        /// Set Report Description Table
        /// </summary>
        /// <param name="noOfRecords"></param>
        /// <returns>The report description table</returns>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private HtmlTable GetReportDescriptionTable( int noOfRecords )
        {
            if ( Constants.isDebugEnabled )
                Tracer.LogEntrace( noOfRecords );

            // Returned empty, with no rows, when the session has no report type.
            HtmlTable tbl = new HtmlTable();

            if ( Session[Constants.REPORT_TYPE] != null )
            {
                ReportType reportType = (ReportType)Session[Constants.REPORT_TYPE];
                if ( Constants.isDebugEnabled )
                    Tracer.Log( reportType.ToString() );

                // Stays empty for any report type not handled below, so its row then shows only
                // the ":  " prefix.
                string reportTypeText = string.Empty;
                HtmlTableRow row = new HtmlTableRow();
                HtmlTableCell c = new HtmlTableCell();
                Label l = new Label();
                switch ( reportType )
                {
                    case ReportType.NoOfPasswordsResetsByUsers:
                        reportTypeText = GetLocalResourceObject( "Content.Text" ).ToString();
                        break;

                    case ReportType.NoOfPasswordResetsByHelpdeskAdmins:
                        reportTypeText = GetLocalResourceObject( "Content.Text1" ).ToString();
                        break;

                    case ReportType.NoOfAccountUnlocksByUsers:
                        reportTypeText = GetLocalResourceObject( "Content.Text2" ).ToString();
                        break;

                    case ReportType.NoOfAccountUnlocksByHelpdeskAdmins:
                        reportTypeText = GetLocalResourceObject( "Content.Text3" ).ToString();
                        break;

                    case ReportType.NoOfEnrollmentsByUsers:
                        reportTypeText = GetLocalResourceObject( "Content.Text4" ).ToString();
                        break;

                    case ReportType.NoOfPInUseEnrollmentsByHelpdeskAdmins:
                        reportTypeText = GetLocalResourceObject( "Content.Text5" ).ToString();
                        break;

                    case ReportType.ReadAccessWriteAccessByHelpdeskAdmins:
                        reportTypeText = GetLocalResourceObject( "Content.Text6" ).ToString();
                        break;

                    case ReportType.UserLoginsPerPeriod:
                        // Report types differ in which session values fill the resource string's
                        // placeholders. Some take only FROM_DATE, some take FROM_DATE and TO_DATE,
                        // and the period-based ones take PERIOD_OPTION and PERIOD_TYPE.
                        reportTypeText = string.Format(GetLocalResourceObject("Content.Text7").ToString(), Session[Constants.FROM_DATE]);
                        break;

                    case ReportType.UserPasswordResetsPerPeriod:
                        reportTypeText = string.Format(GetLocalResourceObject( "Content.Text8" ).ToString(), Session[Constants.FROM_DATE] );
                        break;

                    case ReportType.HelpdeskPasswordResetsPerAdminPerPeriod:
                        reportTypeText = string.Format( GetLocalResourceObject( "Content.Text14" ).ToString(), Session[Constants.FROM_DATE], Session[Constants.TO_DATE] );
                        break;
                    
                    case ReportType.LoginNamesPerPeriod:
                        reportTypeText = string.Format( GetLocalResourceObject("Content.Text20").ToString(), Session[Constants.FROM_DATE], Session[Constants.TO_DATE] );
                        break;
                    
                    case ReportType.InvalidLoginsPerPeriod:
                        reportTypeText = string.Format( GetLocalResourceObject("Content.Text21").ToString(), Session[Constants.PERIOD_OPTION], Session[Constants.PERIOD_TYPE] );
                        break;
                    
                    case ReportType.ValidLoginsPerPeriod:
                        reportTypeText = string.Format( GetLocalResourceObject("Content.Text19").ToString(), Session[Constants.PERIOD_OPTION], Session[Constants.PERIOD_TYPE] );
                        break;

                    case ReportType.UsageStatusPerApplicationPerPeriod:
                        reportTypeText = string.Format( GetLocalResourceObject("Content.Text22").ToString(), Session[Constants.PERIOD_OPTION], Session[Constants.PERIOD_TYPE] );
                        break;

                    case ReportType.ChallengeResponseEnrollmentUsageStatusPerApplicationPerPeriod:
                        reportTypeText = string.Format( GetLocalResourceObject("Content.Text23").ToString(), Session[Constants.PERIOD_OPTION], Session[Constants.PERIOD_TYPE] );
                        break;

                    case ReportType.PINEnrollmentUsageStatusPerApplicationPerPeriod:
                        reportTypeText = string.Format( GetLocalResourceObject("Content.Text27").ToString(), Session[Constants.PERIOD_OPTION], Session[Constants.PERIOD_TYPE] );
                        break;

                    case ReportType.OTPEnrollmentUsageStatusPerApplicationPerPeriod:
                        reportTypeText = string.Format( GetLocalResourceObject("Content.Text26").ToString(), Session[Constants.PERIOD_OPTION], Session[Constants.PERIOD_TYPE] );
                        break;

                    case ReportType.PINUsageStatusPerApplicationPerPeriod:
                        reportTypeText = string.Format( GetLocalResourceObject("Content.Text25").ToString(), Session[Constants.PERIOD_OPTION], Session[Constants.PERIOD_TYPE] );
                        break;

                }

                // Each header row pairs a left-aligned resource label with a right-aligned value
                // prefixed by ":  ". The cell and label variables are replaced with new instances
                // for every cell, because one control can only sit in one parent.
                l.Text = GetLocalResourceObject( "ReportPublishedText.Text" ).ToString();
                c.Align = "Left";
                c.Controls.Add( l );
                row.Cells.Add( c );

                c = new HtmlTableCell();
                c.Align = "Right";
                l = new Label();
                l.Text = ":  " + reportTypeText;
                c.Controls.Add( l );
                row.Cells.Add( c );

                tbl.Rows.Add( row );

                row = new HtmlTableRow();
                c = new HtmlTableCell();
                c.Align = "Left";
                l = new Label();
                l.Text = GetLocalResourceObject( "NoOfRecords.Text" ).ToString();

                c.Controls.Add( l );
                row.Cells.Add( c );

                c = new HtmlTableCell();
                c.Align = "Right";
                l = new Label();
                l.Text = ":  " + noOfRecords.ToString();
                c.Controls.Add( l );
                row.Cells.Add( c );

                tbl.Rows.Add( row );

                row = new HtmlTableRow();
                c = new HtmlTableCell();
                c.Align = "Left";
                l = new Label();
                l.Text = GetLocalResourceObject( "SourceText.Text" ).ToString();
                c.Controls.Add( l );
                row.Cells.Add( c );

                c = new HtmlTableCell();
                c.Align = "Right";
                l = new Label();
                // REPORT_DATA_SOURCE has to be in session whenever REPORT_TYPE is, because its
                // value is converted with ToString directly.
                l.Text = ":  " + Session[Constants.REPORT_DATA_SOURCE].ToString();
                c.Controls.Add( l );
                row.Cells.Add( c );

                tbl.Rows.Add( row );

                row = new HtmlTableRow();
                c = new HtmlTableCell();
                c.Align = "Left";
                l = new Label();
                l.Text = GetLocalResourceObject( "DatePublished.Text" ).ToString();
                c.Controls.Add( l );
                row.Cells.Add( c );

                c = new HtmlTableCell();
                c.Align = "Right";
                l = new Label();
                // The published date is the server's current time at render, formatted with the
                // current culture, not a time taken from the report data.
                l.Text = ":  " + DateTime.Now.ToString();
                c.Controls.Add( l );
                row.Cells.Add( c );

                tbl.Rows.Add( row );
            }

            if ( Constants.isDebugEnabled )
                Tracer.LogExit();

            return tbl;
        }
        #endregion
    }
}
