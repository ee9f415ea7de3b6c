/*
 * Builds the shared frame around every user manager page: it lays out a grid of sections, shows
 * the navigation, logo, title, language list and the signed-in name, and handles logout, switching
 * user and changing language. OnInit runs first and reads per-page layout settings from the
 * application folder. It adds rows to tableBody and moves the logout, navigation, search, logo,
 * title and content controls into the configured cells, then pads rows left empty. Page_Load then
 * hides links for features that are switched off or unlicensed, fills the language list on first
 * load, and chooses the logo and title from the install mode. Most steps read the management
 * interface, server name, admin name and culture from Session, so these must be set before a page
 * using this frame is requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ElreVan.Utilities;
using UserPasswordSelfServiceInterface;
using Constants = UserPasswordSelfServiceCommon.Constants;
namespace UserAccountManager
{
    public partial class UserMaster : System.Web.UI.MasterPage
    {
        #region "Controls"
        /// <summary>
        /// These fields are bound by ID to the controls of the master markup; the layout code moves
        /// several of them into generated table cells during OnInit.
        /// </summary>
        protected System.Web.UI.WebControls.ContentPlaceHolder head;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlTable tableBody;
        protected global::System.Web.UI.HtmlControls.HtmlTable tabSearch;
        protected global::System.Web.UI.WebControls.Image imgLogo;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel pnlSearchUser;
        protected global::UserAccountManager.SearchUser SearchUser;
        protected global::System.Web.UI.HtmlControls.HtmlTable tabLog;
        protected global::System.Web.UI.WebControls.Panel pnlLogout;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label lblName;
        protected global::System.Web.UI.WebControls.LinkButton lnkbtnLogOut;
        protected global::System.Web.UI.WebControls.LinkButton lbtnOtherUser;
        protected global::System.Web.UI.HtmlControls.HtmlTable Table1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divNavigation;
        protected global::System.Web.UI.WebControls.HyperLink lnkBtnAboutMe;
        protected global::System.Web.UI.WebControls.HyperLink lnkBtnEnroll;
        protected global::System.Web.UI.WebControls.HyperLink lnkBtnChange;
        protected global::System.Web.UI.WebControls.DropDownList ddlLanguages;
        protected global::System.Web.UI.HtmlControls.HtmlTable Table2;
        protected global::System.Web.UI.WebControls.Panel panelContent;
        protected global::System.Web.UI.WebControls.Label lblPageTitle;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
        protected global::System.Web.UI.WebControls.HyperLink lnkDesktop;
        /// <summary>
        /// Recomputed in every Page_Load from the application settings; it stays false when the
        /// setting is missing or cannot be parsed, and lnkbtnLogOut_Click reads it later in the
        /// same request.
        /// </summary>
        bool isWindowsAuthentication;
        #endregion
        /// <summary>
        /// 
        ///  Page Load Event
        /// 
        /// 
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Takes the last URL segment and drops everything from the first dot, so
            // "/UserManager/ChangePassword.aspx" gives "ChangePassword"; Enum.Parse here ignores
            // case and throws when the name is not a CurrentPage member.
            string strPageName = this.Request.Url.AbsolutePath.Substring(this.Request.Url.AbsolutePath.LastIndexOf('/') + 1).Split('.')[0];
            CurrentPage thisPage = (CurrentPage)Enum.Parse(typeof(CurrentPage), strPageName, true);
            SetColor(thisPage);

            if (Session[Constants.cstAdminName] != null)
                lblName.Text = Session[Constants.cstAdminName].ToString();
            // The session must already hold this interface and the server name, because the
            // first-load block below calls it without a null check.
            IUserManagement userMgmtInterface = (IUserManagement)Session[Constants.userMgtInterface];
            if (!Page.IsPostBack)
            {
                UserPasswordSelfServiceCommon.GeneralSettings generalSettings = UserPasswordSelfServiceCommon.GeneralSettings.GetClassFromXElement(userMgmtInterface.GetGeneralSettingsXML(Session[Constants.userMgtServerName].ToString()));

                // Feature switches are applied only on first load; the hidden state of the links
                // is then carried across postbacks by view state.
                DisableFeatures(generalSettings);

                LoadLanguagesToDropDownList(generalSettings.supportedLanguages);
                // The whole URL is lowercased, then cut just before the user manager segment, so
                // the desktop link points at the portal home beside it.
                string strHomapage = Request.Url.AbsoluteUri.ToLower();
                strHomapage = strHomapage.Substring(0, strHomapage.IndexOf(Constants.strUserManagerText));

                lnkDesktop.NavigateUrl = strHomapage + Constants.strUserPasswordSelfServiceHomapage;
            }
            // Runs on every request, postbacks included, so an unlicensed state redirects even in
            // the middle of a postback.
            validateLicense();

            System.Configuration.Configuration config = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration(Request.ApplicationPath);
            try
            {
                // A missing key makes the Settings lookup null and the access throws; the catch
                // swallows that and the field keeps false.
                isWindowsAuthentication = Boolean.Parse(config.AppSettings.Settings[UserPasswordSelfServiceCommon.Constants.windowsAuthentication].Value);

            }
            catch
            {
            }

            if (isWindowsAuthentication)
            {
                string strLoginName = System.Web.HttpContext.Current.User.Identity.Name;
                string[] strArrName = strLoginName.Split('\\');
                string strLoginUserName = strArrName[1];
                // The switch-user link is shown only when the Windows account and the session's
                // admin name match.
                if (strLoginUserName == Session[Constants.cstAdminName].ToString())
                    lbtnOtherUser.Visible = true;
                else
                    lbtnOtherUser.Visible = false;

            }

            UserPasswordSelfServiceCommon.InstallModeSettings installModeSettings = UserPasswordSelfServiceCommon.InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            imgLogo.Visible = false;
            // In any install mode other than the profile portal, the logo and title come from
            // common web settings instead of the page markup.
            if (UserPasswordSelfServiceCommon.InstallationMode.EvaluationMode != installModeSettings.installMode)
            {
                // With a physical path ending in a separator, such as C:\Sites\Portal\, GetParent
                // returns C:\Sites\Portal and its Parent C:\Sites, so the settings are read from
                // the folder that holds the application folder.
                string execPath = System.IO.Directory.GetParent(Request.PhysicalApplicationPath).Parent.FullName;
                UserPasswordSelfServiceCommon.WebCommonSettings webCmmnSettings = UserPasswordSelfServiceCommon.WebCommonSettings.GetClass(execPath);
                imgLogo.Visible = false;
                // With no common settings the method returns early, leaving the logo hidden and
                // the title as set in markup.
                if (null == webCmmnSettings) { return; }
               
               if (!string.IsNullOrEmpty(webCmmnSettings.imagePath))
                {
                   
                    imgLogo.ImageUrl = "~/" + webCmmnSettings.imagePath;
                    imgLogo.Visible = true;
                }
                else
                    imgLogo.Visible = false;
                lblTitle.Text = webCmmnSettings.title;
            }
            else
            {

                // In profile portal mode a title set in markup is kept, and the suite's default
                // title is used only when the label is empty.
                lblTitle.Text = string.IsNullOrEmpty(lblTitle.Text) ? UserPasswordSelfServiceCommon.Constants.ElreVanPasswordResetSuite : lblTitle.Text;
               
                
            }
        }

        public int SelectedPage
        {
            set
            {
            }
        }

        /// <summary>
        /// Splits the configured list on ';', skipping empty entries and codes absent from
        /// AllLanguages, so "A;;B;" yields at most two items.
        /// </summary>
        public void LoadLanguagesToDropDownList(string language)
        {
            foreach (string lang in language.Split(';'))
            {
                if (!string.IsNullOrEmpty(lang) && UserPasswordSelfServiceCommon.GeneralSettings.AllLanguages.ContainsKey(lang))
                {
                    ListItem li = new ListItem();
                    li.Value = lang;
                    li.Text = UserPasswordSelfServiceCommon.GeneralSettings.AllLanguages[lang];
                    li.Attributes.Add("style", "direction:ltr;");
                    ddlLanguages.Items.Add(li);
                }
            }
            // A single usable language gives nothing to choose, so the list is shown only when it
            // holds two or more items.
            ddlLanguages.Visible = ddlLanguages.Items.Count > 1;
            // Preselects the culture saved by ddlLanguages_SelectedIndexChanged, keeping the
            // choice visible after the page reloads.
            if (Session[Constants.culture] != null)
                ddlLanguages.SelectedValue = Session[Constants.culture].ToString();
        }

        /// <summary>
        /// Decides, from the license status list in Session and the installed features code,
        /// whether to hide the enroll and change links or to send the user to the license page.
        /// </summary>
        private void validateLicense()
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Dictionary<UserPasswordSelfServiceCommon.LicenseFeatureTypes, UserPasswordSelfServiceCommon.LicenseStatus> statusList = (Dictionary<UserPasswordSelfServiceCommon.LicenseFeatureTypes, UserPasswordSelfServiceCommon.LicenseStatus>)Session[UserPasswordSelfServiceCommon.Constants.licenseListStatus];
            IUserManagement userMgmtInterface = (IUserManagement)Session[Constants.userMgtInterface];
            UserPasswordSelfServiceCommon.GeneralSettings generalSettings = UserPasswordSelfServiceCommon.GeneralSettings.GetClassFromXElement(userMgmtInterface.GetGeneralSettingsXML(Session[Constants.userMgtServerName].ToString()));
            int enrolled = generalSettings.InstalledFeaturesCode;
            // With no license list in Session, the links are hidden only when the installed
            // features code equals the password-reset-only mode.
            if (null == statusList)
            {
                if (enrolled == (int)UserPasswordSelfServiceCommon.FunctionalMode.PasswordReset)
                    lnkBtnEnroll.Visible = lnkBtnChange.Visible = false;

            }
            else
            {//Testing mode check
                // Only a list holding exactly the self-service entry is examined; any other
                // combination of entries leaves the links as they are.
                if (1 == statusList.Count && statusList.ContainsKey(UserPasswordSelfServiceCommon.LicenseFeatureTypes.SelfService))
                {
                    // Response.Redirect with a single argument ends the response, so nothing after
                    // this line runs for that request.
                    if (statusList[UserPasswordSelfServiceCommon.LicenseFeatureTypes.SelfService] != UserPasswordSelfServiceCommon.LicenseStatus.Testing)
                        Response.Redirect(UserPasswordSelfServiceCommon.Constants.strLicensePageName);
                    else
                        lnkBtnEnroll.Visible = lnkBtnChange.Visible = false;
                }
            }
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Switches the navigation link for the current page to its selected style; AboutMe and
        /// ResetPassword leave every link unchanged.
        /// </summary>
        private void SetColor(CurrentPage currentPage)
        {
            switch (currentPage)
            {
                case CurrentPage.SelfUpdate:
                    lnkBtnAboutMe.CssClass = "usrMgmt_btn_ReadPolicy_Selected";
                    break;
                case CurrentPage.ChangePassword:
                    lnkBtnChange.CssClass = "usrMgmt_btn_ReadPolicy_Selected";
                    break;
                case CurrentPage.Enroll:
                    lnkBtnEnroll.CssClass = "usrMgmt_btn_ReadPolicy_Selected";
                    break;
                case CurrentPage.AboutMe:
                    break;
                case CurrentPage.ResetPassword:
                    break;
            }
        }

        /// <summary>
        /// Session.Clear runs first, so the admin name and management interface are gone before
        /// either redirect path is taken.
        /// </summary>
        protected void lnkbtnLogOut_Click(object sender, EventArgs e)
        {
            Session.Clear();
            // Both values were set by Page_Load earlier in this same request, because click
            // handlers run after the load stage.
            if (isWindowsAuthentication && lbtnOtherUser.Visible)
            {
                // The startup script shows the localized login message and then uses
                // location.replace, so the cleared page is not left in browser history.
                string strPopupScript = @"alert('" + GetGlobalResourceObject(Constants.strTranslogFile, Constants.strAuthenticationLoginText) + "');" + "window.location.replace('" + Constants.strUserManagerText + "')";
                Page.ClientScript.RegisterStartupScript(this.GetType(), "PopupScript", strPopupScript, true);
            }
            else
                Response.Redirect(Request.UrlReferrer != null ? Request.UrlReferrer.AbsolutePath : Request.Url.AbsolutePath);
        }
        /// <summary>
        /// Only hides links for switched-off features and never makes one visible, so links hidden
        /// elsewhere stay hidden.
        /// </summary>
        private void DisableFeatures(UserPasswordSelfServiceCommon.GeneralSettings Settings)
        {
            if (!Settings.SelfUpdatePolicyFeature)
            {
                lnkBtnAboutMe.Visible = false;
            }
            if (!Settings.EnrollementFeature)
                lnkBtnEnroll.Visible = false;
            if (!Settings.ChangePasswordFeature)
                lnkBtnChange.Visible = false;
        }

        /// <summary>
        /// Clears the admin name and records the referring page in Session before redirecting to
        /// the welcome page to sign in as someone else.
        /// </summary>
        protected void lbtnOtherUser_Click(object sender, EventArgs e)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Session[Constants.cstAdminName] = null;
            Session[Constants.strPreviousLocation] = Request.UrlReferrer != null ? Request.UrlReferrer.AbsolutePath : null;
            string retUrl = Constants.strDefaultWelcomeUrl;
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogExit(retUrl);
            Response.Redirect(retUrl);
        }

        /// <summary>
        /// Applies the stored layout for the current page and sets the search panel's visibility
        /// from the matching search setting.
        /// </summary>
        private void SetPageAlignSettings(UserPasswordSelfServiceCommon.AllEndUserPagesAlignmentSettings pagesAlignSettings)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace();
            string curPageName = this.Request.Url.AbsolutePath.Substring(this.Request.Url.AbsolutePath.LastIndexOf('/') + 1).Split('.')[0];
            // This parse ignores case, and the page's file name must still be an AvailablePages
            // member or Enum.Parse throws; pages outside the three cases below get no generated
            // layout.
            switch ((UserPasswordSelfServiceCommon.AvailablePages)Enum.Parse(typeof(UserPasswordSelfServiceCommon.AvailablePages), curPageName, true))
            {
                case UserPasswordSelfServiceCommon.AvailablePages.ChangePassword:
                    if (pagesAlignSettings.dicPageSettings.ContainsKey(UserPasswordSelfServiceCommon.AvailablePages.ChangePassword))
                    {
                        UserPasswordSelfServiceCommon.SelfServiceEndUserPageAlignSettings pageSettings = pagesAlignSettings.dicPageSettings[UserPasswordSelfServiceCommon.AvailablePages.ChangePassword];
                        SetSectionAlignSettings(pageSettings);
                    }
                    // Runs only on first load and only when the management interface is in
                    // Session, because OnInit also runs for requests that arrive before login.
                    if (!Page.IsPostBack && Session[Constants.userMgtInterface] != null)
                    {
                        IUserManagement userMgmtInterface = (IUserManagement)Session[Constants.userMgtInterface];
                        UserPasswordSelfServiceCommon.GeneralSettings generalSettings = UserPasswordSelfServiceCommon.GeneralSettings.GetClassFromXElement(userMgmtInterface.GetGeneralSettingsXML(Session[Constants.userMgtServerName].ToString()));

                        // The change-password page follows AllowSearchForSelfUpdate, while the
                        // enroll and about-me pages below follow AllowSearchForSelfService.
                        pnlSearchUser.Attributes.CssStyle.Add(HtmlTextWriterStyle.Visibility, generalSettings.AllowSearchForSelfUpdate ? Constants.strVisible : Constants.strHidden);
                    }
                    break;
                case UserPasswordSelfServiceCommon.AvailablePages.Enroll:
                    if (pagesAlignSettings.dicPageSettings.ContainsKey(UserPasswordSelfServiceCommon.AvailablePages.Enroll))
                    {
                        UserPasswordSelfServiceCommon.SelfServiceEndUserPageAlignSettings pageSettings = pagesAlignSettings.dicPageSettings[UserPasswordSelfServiceCommon.AvailablePages.Enroll];
                        SetSectionAlignSettings(pageSettings);
                    }

                    if (!Page.IsPostBack && Session[Constants.userMgtInterface] != null)
                    {
                        IUserManagement userMgmtInterface = (IUserManagement)Session[Constants.userMgtInterface];
                        UserPasswordSelfServiceCommon.GeneralSettings generalSettings = UserPasswordSelfServiceCommon.GeneralSettings.GetClassFromXElement(userMgmtInterface.GetGeneralSettingsXML(Session[Constants.userMgtServerName].ToString()));

                        pnlSearchUser.Attributes.CssStyle.Add(HtmlTextWriterStyle.Visibility, generalSettings.AllowSearchForSelfService ? Constants.strVisible : Constants.strHidden);
                    }
                    break;
                case UserPasswordSelfServiceCommon.AvailablePages.AboutMe:
                    if (pagesAlignSettings.dicPageSettings.ContainsKey(UserPasswordSelfServiceCommon.AvailablePages.AboutMe))
                    {
                        UserPasswordSelfServiceCommon.SelfServiceEndUserPageAlignSettings pageSettings = pagesAlignSettings.dicPageSettings[UserPasswordSelfServiceCommon.AvailablePages.AboutMe];
                        SetSectionAlignSettings(pageSettings);
                    }
                    if (!Page.IsPostBack && Session[Constants.userMgtInterface] != null)
                    {
                        IUserManagement userMgmtInterface = (IUserManagement)Session[Constants.userMgtInterface];
                        UserPasswordSelfServiceCommon.GeneralSettings generalSettings = UserPasswordSelfServiceCommon.GeneralSettings.GetClassFromXElement(userMgmtInterface.GetGeneralSettingsXML(Session[Constants.userMgtServerName].ToString()));

                        pnlSearchUser.Attributes.CssStyle.Add(HtmlTextWriterStyle.Visibility, generalSettings.AllowSearchForSelfService ? Constants.strVisible : Constants.strHidden);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the grid for one page and then moves each listed section into its configured
        /// cell, in the order the sections are stored.
        /// </summary>
        private void SetSectionAlignSettings(UserPasswordSelfServiceCommon.SelfServiceEndUserPageAlignSettings pageSettings)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace();
            // Rows are appended after any rows tableBody already holds, and
            // PlaceControlInTargetPosition counts positions from the first row of the whole table.
            CreateDynamicTable(pageSettings.totalRows, pageSettings.totalColumns);
            foreach (UserPasswordSelfServiceCommon.PageSectionPositionSettings obS in pageSettings.avilableSections)
            {
                if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                    Tracer.Log(obS.pageSection.ToString());
                switch (obS.pageSection)
                {
                    case UserPasswordSelfServiceCommon.PageSections.LogOut:
                        PlaceControlInTargetPosition(obS.startingRow, obS.startingColumn, obS.endRow, obS.endColumn, obS.horizontalAlign, obS.verticalAlign, pnlLogout);
                        break;
                    case UserPasswordSelfServiceCommon.PageSections.NavigationStrip:
                        PlaceControlInTargetPosition(obS.startingRow, obS.startingColumn, obS.endRow, obS.endColumn, obS.horizontalAlign, obS.verticalAlign, divNavigation);
                        break;
                    case UserPasswordSelfServiceCommon.PageSections.Content:
                        PlaceControlInTargetPosition(obS.startingRow, obS.startingColumn, obS.endRow, obS.endColumn, obS.horizontalAlign, obS.verticalAlign, panelContent);
                        break;
                    case UserPasswordSelfServiceCommon.PageSections.Search:
                        PlaceControlInTargetPosition(obS.startingRow, obS.startingColumn, obS.endRow, obS.endColumn, obS.horizontalAlign, obS.verticalAlign, pnlSearchUser);
                        break;
                    case UserPasswordSelfServiceCommon.PageSections.Logo:
                        PlaceControlInTargetPosition(obS.startingRow, obS.startingColumn, obS.endRow, obS.endColumn, obS.horizontalAlign, obS.verticalAlign, imgLogo);
                        break;
                    case UserPasswordSelfServiceCommon.PageSections.Title:
                        PlaceControlInTargetPosition(obS.startingRow, obS.startingColumn, obS.endRow, obS.endColumn, obS.horizontalAlign, obS.verticalAlign, lblTitle);
                        break;

                    case UserPasswordSelfServiceCommon.PageSections.PageTitle:
                        // The page title is moved only when all four coordinates are positive; its
                        // text is set even when it keeps its markup position.
                        if (obS.startingRow > 0 && obS.startingColumn > 0 && obS.endRow > 0 && obS.endColumn > 0)
                            PlaceControlInTargetPosition(obS.startingRow, obS.startingColumn, obS.endRow, obS.endColumn, obS.horizontalAlign, obS.verticalAlign, lblPageTitle);
                        lblPageTitle.Text = pageSettings.title;
                        break;
                }
            }
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// The layout is applied before base.OnInit, so the sections are already in their cells
        /// when the content page and its children initialize.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace(this.ID);
            UserPasswordSelfServiceCommon.AllEndUserPagesAlignmentSettings pagesAlignSettings = UserPasswordSelfServiceCommon.AllEndUserPagesAlignmentSettings.GetClass(Request.PhysicalApplicationPath);

            SetPageAlignSettings(pagesAlignSettings);
            // Must follow SetPageAlignSettings, since a row counts as empty only after every
            // section has been placed.
            IncludeLineBreakForEmptyRows();
            base.OnInit(e);
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogExit(this.ID);
        }

        /// <summary>
        /// Positions are 1-based and inclusive; a section from row 2 column 1 to row 2 column 3
        /// goes into Rows[1].Cells[0] with ColSpan 3 and RowSpan 1.
        /// </summary>
        private void PlaceControlInTargetPosition(int startRow, int startCol, int endRow, int endCol, string align, string vertAlign, System.Web.UI.Control ctrlToPlace)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace(startRow, startCol, endRow, endCol, align, ctrlToPlace.ID);
            int spannedCols = endCol - startCol + 1;
            int spannedRow = endRow - startRow + 1;
            // Cells covered by the span are hidden so they do not render, keeping indices stable.
            for (int r = startRow - 1; r < endRow; r++)
                for (int c = startCol - 1; c < endCol; c++)
                    if (r != startRow - 1 || c != startCol - 1)
                        tableBody.Rows[r].Cells[c].Visible = false;

            // Adding the control to a cell moves it out of its original parent in the markup.
            tableBody.Rows[startRow - 1].Cells[startCol - 1].Controls.Add(ctrlToPlace);
                tableBody.Rows[startRow - 1].Cells[startCol - 1].ColSpan = spannedCols;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].RowSpan = spannedRow;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].Align = align;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].VAlign = vertAlign;
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Appends noOfRows rows, each holding noOfCols cells of equal width.
        /// </summary>
        private void CreateDynamicTable(int noOfRows, int noOfCols)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace(noOfCols, noOfRows);
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.Log("No. Of rows currently existing in the Table = ", tableBody.Rows.Count);
            for (int intRow = 0; intRow < noOfRows; intRow++)
            {
                // noOfRows is passed on only for tracing; each row's width depends on the column
                // count alone.
                tableBody.Rows.Add(GetTableRow(noOfCols, noOfRows));
            }
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogExit("New count of  No. Of rows currently existing in the Table = ", tableBody.Rows.Count);

        }

        private HtmlTableRow GetTableRow(int noOfCols, int noOfRows)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace(noOfCols, noOfRows);
            HtmlTableRow objRow = new HtmlTableRow();
            // 100.0 / noOfCols keeps the fraction, so 3 columns give 33.333...% each and 100% in
            // total; noOfCols must be positive.
            double colWidth = 100.0 / noOfCols;

            for (int colIndex = 0; colIndex < noOfCols; colIndex++)
            {
                HtmlTableCell objCell = new HtmlTableCell();
                objCell.Style.Add(System.Web.UI.HtmlTextWriterStyle.Width, colWidth.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%");

                objRow.Cells.Add(objCell);
            }

            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogExit(objRow.Cells.Count, objRow.Height);
            return objRow;
        }

        /// <summary>
        /// Puts a non-breaking space in every cell of rows without any control, so empty rows still
        /// render with height.
        /// </summary>
        private void IncludeLineBreakForEmptyRows()
        {
            foreach (HtmlTableRow tableRow in tableBody.Rows)
            {
                bool isRowEmpty = false;
                foreach (HtmlTableCell tblCell in tableRow.Cells)
                {
                    // The flag is overwritten for each cell and the loop stops at the first cell
                    // holding a control, so it ends true only when every cell is empty; a row with
                    // no cells stays false.
                    isRowEmpty = (0 == tblCell.Controls.Count);
                    if (!isRowEmpty)
                    {
                        break;
                    }
                }
                if (isRowEmpty)
                {
                    foreach (HtmlTableCell tblCell in tableRow.Cells)
                        tblCell.InnerHtml = @"&nbsp;";
                }
            }
        }
        /// <summary>
        /// Stores the chosen culture in Session and re-executes the current path within the same
        /// request, so the page is rebuilt with that value and the list preselects it.
        /// </summary>
        protected void ddlLanguages_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace(ddlLanguages.SelectedValue);
            Session[Constants.culture] = ddlLanguages.SelectedValue;
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogExit();
            this.Context.Server.Transfer(this.Context.Request.Path);
        }
    }
}
