/*
 * Shows the results of a user search in a grid and lets the operator pick one user. OnInit runs
 * first: it reads the alignment settings for the search-result page, appends a grid of rows and
 * columns to the layout table, moves the content, logo, title, logout and page-title controls into
 * spanned cells, and then fills rows that hold no controls with a non-breaking space. Page_Load
 * then requires a logged-on user in session, sets the back link, runs the search through the proxy
 * kept in session, and applies logo and title settings by installation mode. Selecting a row
 * redirects to the base URL with that row's object GUID as the id, but only when that URL passes
 * IsLocalUrl.
 */
using System;
using System.Web;
using ElreVan;
using ElreVan.Utilities;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Telerik.Web.UI;
using UserPasswordSelfServiceCommon;
using System.Data;
using UserPasswordSelfServiceInterface;

namespace UserAccountManager
{
    public class SearchUserResult : Web
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.HtmlControls.HtmlTable tableBody;
        protected System.Web.UI.WebControls.Image imgLogo;
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.WebControls.Panel pnlLogout;
        protected System.Web.UI.WebControls.HyperLink hlBack;
        protected System.Web.UI.WebControls.Panel panelContent;
        protected System.Web.UI.WebControls.Label lblPageTitle;
        protected System.Web.UI.WebControls.Panel Panel1;
        protected System.Web.UI.WebControls.Label lblResult;
        protected System.Web.UI.WebControls.Label lblNoOfRecords;
        protected Telerik.Web.UI.RadGrid RadGrid1;

        /// <summary>
        /// This method is used to get user's information on page load.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // May be null when the caller page is absent; IsLocalUrl then returns false and the
            // back link stays empty.
            string callerPage = Request.QueryString[Constants.QSCALLER_PAGE];

            // Response.Redirect with one argument ends the response, so the session value read
            // below is not reached when no user is logged on.
            if (null == Session[Constants.QSLOGGED_ON_USER])
                if (Request.Url.ToString().ToLower().Contains(Constants.HELPDESK))
                    Response.Redirect(MessageConstants.HELP_DESK_AGENT_REDIRECTION_PAGE);
                else
                    Response.Redirect(MessageConstants.LOGIN_PAGE);

            // A caller page that is absolute with another host or a non-http scheme is dropped
            // rather than used as the link.
            hlBack.NavigateUrl = IsLocalUrl(callerPage) ? callerPage : string.Empty;
            string userwhodelegated = Session[Constants.QSLOGGED_ON_USER].ToString();

            string userLdapPath = Request.QueryString[Constants.UDP_SEARCH_USER];

            // The search is skipped when the value is missing, empty, or equal to the NULLSTRING
            // constant in any letter case.
            if (!string.IsNullOrEmpty(userLdapPath) && !userLdapPath.Equals(StringConstants.NULLSTRING, StringComparison.InvariantCultureIgnoreCase))
                GetUsers(userLdapPath);

            //Set control visibility of Image and Title on the basis of installation mode

            InstallModeSettings _installModeSettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);

            // The logo starts hidden and is shown only outside help-desk mode when an image path
            // is configured.
            imgLogo.Visible = false;

            if(InstallationMode.HELPDESK != _installModeSettings.installMode)
            {
                // With a physical path such as C:\site\app\ (trailing separator), GetParent yields
                // C:\site\app and its Parent C:\site, so common settings come from the folder
                // above the application.
                WebCommonSettings _webCommonSettings = WebCommonSettings.GetClass(System.IO.Directory.GetParent(Request.PhysicalApplicationPath).Parent.FullName);
                imgLogo.Visible = false;
                if (null == _webCommonSettings)
                {
                    // Without common settings the title keeps whatever text the markup gave it.
                    return;
                }

                if (!string.IsNullOrEmpty(_webCommonSettings.imagePath))
                {
                    // The ..\ prefix resolves the image one folder up, matching the folder the
                    // settings were read from.
                    imgLogo.ImageUrl = @"..\" + _webCommonSettings.imagePath;
                    imgLogo.Visible = true;
                }
                else
                    imgLogo.Visible = false;

                lblTitle.Text = _webCommonSettings.title;
            }
            else
                lblTitle.Text = string.IsNullOrEmpty(lblTitle.Text) ? Constants.ElreVanPasswordResetSuite : lblTitle.Text;
        }

        /// <summary>
        /// This method loads Page Configuration Data.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // Placement must happen before IncludeLineBreakForEmptyRows, because that step treats
            // a row as empty by counting controls in its cells.
            var pageSettings = AllEndUserPagesAlignmentSettings.GetClass(Request.PhysicalApplicationPath);
            SetPageAlignSettings(pageSettings);

            IncludeLineBreakForEmptyRows();
            base.OnInit(e);
        }

        /// <summary>
        /// This method places controls at given position
        /// </summary>
        /// <param name="startRow"></param>
        /// <param name="startCol"></param>
        /// <param name="endRow"></param>
        /// <param name="endCol"></param>
        /// <param name="align"></param>
        /// <param name="ctrlToPlace"></param>
        private void PlaceControlInTargetPosition(int startRow, int startCol, int endRow, int endCol, string align, string vertAlign, Control ctrlToPlace)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(new object[] { startRow, startCol, endRow, endCol, align, ctrlToPlace.ID });

            // Positions are 1-based and inclusive; start (2,1) to end (3,2) gives 2 columns and 2
            // rows of span.
            int noOfCols = endCol - startCol + 1;
            int noOfRows = endRow - startRow + 1;
            // Cells covered by the span are hidden so they do not render, keeping indices stable.
            for (int r = startRow - 1; r < endRow; r++)
                for (int c = startCol - 1; c < endCol; c++)
                    if (r != startRow - 1 || c != startCol - 1)
                        tableBody.Rows[r].Cells[c].Visible = false;

            tableBody.Rows[startRow - 1].Cells[startCol - 1].Controls.Add(ctrlToPlace);
            tableBody.Rows[startRow - 1].Cells[startCol - 1].ColSpan = noOfCols;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].RowSpan = noOfRows;

            tableBody.Rows[startRow - 1].Cells[startCol - 1].Align = align;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].VAlign = vertAlign;

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Adds line break in rows where nothing is placed.
        /// </summary>
        private void IncludeLineBreakForEmptyRows()
        {
            // A row gets the filler only when every one of its cells has no controls; a row with
            // no cells keeps flg false and is left alone.
            foreach (HtmlTableRow htmlTabRow in tableBody.Rows)
            {
                bool flg = false;
                foreach (HtmlTableCell htmlTableCell in htmlTabRow.Cells)
                {
                    // The loop stops at the first cell with a control, so flg ends false for any
                    // row holding one.
                    flg = (0 == htmlTableCell.Controls.Count);
                    if (!flg)
                        break;
                }
                if (flg)
                {
                    foreach (HtmlTableCell htmlTableCell in htmlTabRow.Cells)
                        htmlTableCell.InnerHtml = "&nbsp;";
                }
            }
        }

        /// <summary>
        /// This method is used to dynamically create table on the basis of number of rows and columns.
        /// </summary>
        /// <param name="noOfRows">specifies no of rows</param>
        /// <param name="noOfCols">specifies no of columns</param>
        private void CreateDynamicTable(int noOfRows, int noOfCols)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(new object[] { noOfCols, noOfRows });
            if (Constants.isDebugEnabled) Tracer.Log("Row count = {0}", tableBody.Rows.Count);
            // Rows are appended after any rows the markup already declares; nothing is cleared
            // first.
            for (int i = 0; i < noOfRows; i++)
                tableBody.Rows.Add(GetTableRow(noOfCols, noOfRows));

            if (Constants.isDebugEnabled) Tracer.LogExit("Row Count = {0}", tableBody.Rows.Count);
        }

        /// <summary>
        /// This method adds the row in table by number of columns
        /// </summary>
        /// <param name="noOfCols">no of columns</param>
        /// <param name="noOfRows">no of rows</param>
        /// <returns>returns table row</returns>
        private HtmlTableRow GetTableRow(int noOfCols, int noOfRows)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(new object[] { noOfCols, noOfRows });
            HtmlTableRow row = new HtmlTableRow();
            // Four columns give 25% each; three give 33.333…%, written with invariant culture so
            // the decimal separator is always a period.
            double colWidth = 100.0 / noOfCols;
            for (int i = 0; i < noOfCols; i++)
            {
                HtmlTableCell col = new HtmlTableCell();
                col.Style.Add(HtmlTextWriterStyle.Width, colWidth.ToString(System.Globalization.CultureInfo.InvariantCulture) + @"%");
                row.Cells.Add(col);
            }
            // Each row gets an equal share of the height, e.g. 5 rows give 20%.
            double rowHeight = 100.0 / noOfRows;
            row.Style.Add(HtmlTextWriterStyle.Height, rowHeight.ToString(System.Globalization.CultureInfo.InvariantCulture) + @"%");
            if (Constants.isDebugEnabled) Tracer.LogExit(row.Cells.Count, row.Height);
            return row;
        }

        /// <summary>
        /// This method gets the contrl data on basis of section type.
        /// </summary>
        /// <param name="pageSettings">Object to get page configuration setting</param>
        private void SetSectionSettings(SelfServiceEndUserPageAlignSettings pageSettings)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            CreateDynamicTable(pageSettings.totalRows, pageSettings.totalColumns);

            foreach (var sectionPosition in pageSettings.avilableSections)
            {
                if(Constants.isDebugEnabled) Tracer.Log(PageSectionPositionSettings.GetXElementFromClass(sectionPosition));
                // Sections with any other value are ignored, leaving their controls where the
                // markup put them.
                switch (sectionPosition.pageSection)
                {
                    case PageSections.Content:
                        PlaceControlInTargetPosition(sectionPosition.startingRow, sectionPosition.startingColumn,
                            sectionPosition.endRow, sectionPosition.endColumn, sectionPosition.horizontalAlign,
                            sectionPosition.verticalAlign, panelContent);
                        break;
                    case PageSections.Logo:
                        PlaceControlInTargetPosition(sectionPosition.startingRow, sectionPosition.startingColumn,
                            sectionPosition.endRow, sectionPosition.endColumn, sectionPosition.horizontalAlign,
                            sectionPosition.verticalAlign, imgLogo);
                        break;
                    case PageSections.Title:
                        PlaceControlInTargetPosition(sectionPosition.startingRow, sectionPosition.startingColumn,
                            sectionPosition.endRow, sectionPosition.endColumn, sectionPosition.horizontalAlign,
                            sectionPosition.verticalAlign, lblTitle);
                        break;
                    case PageSections.LogOut:
                        PlaceControlInTargetPosition(sectionPosition.startingRow, sectionPosition.startingColumn,
                            sectionPosition.endRow, sectionPosition.endColumn, sectionPosition.horizontalAlign,
                            sectionPosition.verticalAlign, pnlLogout);
                        break;
                    case PageSections.PageTitle:
                        // The page-title label is placed only when all four coordinates are
                        // positive, yet its text is set in every case.
                        if (sectionPosition.startingRow > 0 && sectionPosition.startingColumn > 0 && sectionPosition.endRow > 0
                            && sectionPosition.endColumn > 0)
                        {
                            PlaceControlInTargetPosition(sectionPosition.startingRow, sectionPosition.startingColumn,
                            sectionPosition.endRow, sectionPosition.endColumn, sectionPosition.horizontalAlign,
                            sectionPosition.verticalAlign, lblPageTitle);
                        }
                        lblPageTitle.Text = pageSettings.title;
                        break;
                    
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// This method gets the page settings.
        /// </summary>
        /// <param name="pagesAlignSettings">Object to get page configuration for end user pages</param>
        private void SetPageAlignSettings(AllEndUserPagesAlignmentSettings pagesAlignSettings)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // When no settings exist for the search-result page, no rows are added and every
            // control keeps its markup position.
            if (pagesAlignSettings.dicPageSettings.ContainsKey(AvailablePages.SearchResult))
                SetSectionSettings(pagesAlignSettings.dicPageSettings[AvailablePages.SearchResult]);

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        
        /// <summary>
        /// This method searches the users and binds them to the grid.
        /// </summary>
        /// <param name="arg"></param>
        private void GetUsers(string arg)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(new object[] { arg });

            try
            {
                // Both the proxy and the search domain come from session; any exception in this
                // block leaves the grid unbound and shows the result message instead.
                IUserManagement proxy = (IUserManagement)Session[Constants.QSPROXY];
                DataTable data = new DataTable();
                data = proxy.GetUserDetailsBySearch(arg, Session[Constants.SELECTED_DOMAIN_FOR_SEARCH_USER].ToString());
                // The record count is shown before the grid is bound, so it can remain visible
                // even if a later step in the block throws.
                lblNoOfRecords.Visible = true;
                // The localized format receives the row count, e.g. 3 for three matching users.
                lblNoOfRecords.Text = string.Format(GetLocalResourceObject("lblNoOfRecords.Text").ToString(), data.Rows.Count);
                string strBaseUrl = Request.QueryString[Constants.UDP_BASEURL];
                // The ACTION column is shown only when the lowercased base URL contains the
                // first-time registration verification path.
                RadGrid1.MasterTableView.GetColumn(DataFields.ACTION).Visible = strBaseUrl.ToLower().Contains(PagePaths.FORGOT_PASSWORD_FIRST_TIME_REGISTRATION_VERIFICATION);

                RadGrid1.DataSource = data;
                RadGrid1.DataBind();
            }
            catch
            {
                lblResult.Visible = true;
                // The search term is HTML-encoded because it is echoed into the label text.
                lblResult.Text = string.Format(GetLocalResourceObject("lblResult.Text").ToString(), HttpUtility.HtmlEncode(arg));
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// This method Fires when a grid row is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void RadGrid1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the first selected item is used.
            GridDataItem item = RadGrid1.SelectedItems[0] as GridDataItem;
            string baseUrl = Request.QueryString[Constants.UDP_BASEURL];
            // Any query string already on the base URL is dropped; Page.aspx?x=1 with GUID g
            // becomes Page.aspx?id=g.
            baseUrl = baseUrl.Split('?')[0] + "?id=" + ((GridEditableItem)item)[DataFields.OBJECTGUID].Text;
            // When the built URL is not local, no redirect happens and the page simply re-renders.
            if (IsLocalUrl(baseUrl))
                Response.Redirect(baseUrl);
        }

        /// <summary>
        /// Returns true when the url is relative or points to this site over http or https.
        /// </summary>
        /// <param name="url"></param>
        private bool IsLocalUrl(string url)
        {
            // Protocol-relative forms starting with //, /\ or \ are rejected before any parsing.
            if (string.IsNullOrEmpty(url) || url.StartsWith("//") || url.StartsWith("/\\") || url.StartsWith("\\"))
                return false;
            // Colon and delimiter positions decide whether the text can carry a scheme.
            int colon = url.IndexOf(':');
            int delim = url.IndexOfAny(new[] { '/', '?', '#' });
            // No colon, or a colon after the first /, ? or #, means no scheme: a/b:c and
            // page.aspx?t=1:2 both count as relative.
            if (colon < 0 || (delim >= 0 && delim < colon))
                return true;
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                && uri.Host.Equals(Request.Url.Host, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// shows or hides Grid columns on the basis of general settings.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void RadGrid1_ColumnCreated(object sender, GridColumnCreatedEventArgs e)
        {
            // Only the column whose header reads ACTION, in any case, is affected; all others keep
            // their default visibility.
            if (e.Column.HeaderText.Equals("ACTION", StringComparison.InvariantCultureIgnoreCase))
            {
                // Get Selected Attributes by user through General Settings of ADUC Admin
                IUserManagement proxy = (IUserManagement)Session[Constants.QSPROXY];
                // General settings are fetched through the session proxy for the destination
                // domain held in session on each ACTION column creation.
                GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(proxy.GetGeneralSettingsXML(Session[Constants.QSDESTINATION_DOMAIN].ToString()));

                // The column shows only when ACTION is among the selected attributes; GetUsers
                // also sets this column's visibility from the base URL.
                e.Column.Visible = generalSettings.selectedAttributes.Contains(DataFields.ACTION);
            }
        }

    }
}
