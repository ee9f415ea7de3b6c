/*
 * Builds the portal's home page from configuration and handles sign-in. During Init it reads the
 * end-user alignment settings, creates a grid table, moves the logo, title, login panel, language
 * bar, page title and feature panel into their configured cells, and pads rows that stay empty.
 * Page_Load then applies branding and, on the first request only, LoadScopes fills the domain
 * lists, binds an IUserManagement service into session, and uses that scope's general settings to
 * show the enabled feature rows and the language list. Session is the shared state: scope DN,
 * domain name, service interface, licence status and language choice are written here and read by
 * later requests and other pages. A login checks credentials against the chosen domain, stores the
 * user's policy and layout in session, and redirects to the end-user page or to a local URL that
 * the enroll link saved in hfUrl.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using ElreVan.Utilities;
using ElreVan.ElreVanSystem.Diagnostics;
using ElreVan.ElreVanSystem.Security;
using System.Collections.Generic;
using System.Linq;
using Telerik.Web.UI;

namespace UserAccountManager
{
    public partial class Home : Web
    {
        /// <summary>
        /// Runs after OnInit, so the controls it sets already sit in the layout table. Branding is
        /// reapplied on every request, while scope loading happens only on the first. The
        /// change-password window is reset to hidden on each load, and a login click handled later
        /// in the same request may reopen it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string applicationPath = Request.PhysicalApplicationPath;
            // The install mode decides where branding comes from. In Local mode the logo stays
            // hidden, and the title falls back to ElreVanPasswordResetSuite only when the markup
            // left it empty.
            InstallModeSettings installModeSettings = InstallModeSettings.GetClass(applicationPath);
            imgLogo.Visible = false;
            if (InstallationMode.EvaluationMode != installModeSettings.installMode)
            {
                // PhysicalApplicationPath normally ends with a separator, so GetParent returns the
                // application folder itself and Parent returns its containing folder. The shared
                // web settings are therefore read one level above the application.
                string webCommonPath = System.IO.Directory.GetParent(applicationPath).Parent.FullName;
                WebCommonSettings webSettings = WebCommonSettings.GetClass(webCommonPath);
                imgLogo.Visible = false;
                if (webSettings != null)
                {
                    // The logo is shown only when the shared settings give an image path, which is
                    // prefixed with SlashURL to form the image URL.
                    if (!string.IsNullOrEmpty(webSettings.imagePath))
                    {
                        imgLogo.ImageUrl = Constants.SlashURL + webSettings.imagePath;
                        imgLogo.Visible = true;
                    }
                    else
                        imgLogo.Visible = false;

                    lblTitle.Text = webSettings.title;
                }
            }
            else
                lblTitle.Text = string.IsNullOrEmpty(lblTitle.Text)? Constants.ElreVanPasswordResetSuite:lblTitle.Text;

            if (!this.Page.IsPostBack)
            {
                // The lowercased absolute URL is cut before the first occurrence of SlashURL, and
                // the desktop link is the home page under that prefix. If SlashURL does not occur, IndexOf
                // returns -1 and Substring throws.
                string rootPath = Request.Url.AbsoluteUri.ToLower();
                rootPath = rootPath.Substring(0, rootPath.IndexOf(Constants.SlashURL));
                lnkDesktop.NavigateUrl = rootPath + Constants.strUserPasswordSelfServiceHomapage;
                pnlMessage.Visible = false;

                // Scope lists, the session service binding, features and languages are set up only
                // on the first request. Postbacks reuse the session values stored then.
                LoadScopes();
            }
            rwChangePassword.VisibleOnPageLoad = false;
        }
        /// <summary>
        /// Builds a totalRows by totalColumns grid and places each configured section in it, in
        /// list order. A section type the switch does not match is ignored. Positions are 1-based
        /// and must lie inside the grid, because PlaceControlInTargetPosition indexes rows and
        /// cells directly.
        /// </summary>
        private void SetSectionSettings(SelfServiceEndUserPageAlignSettings pageSettings)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            CreateDynamicTable(pageSettings.totalRows, pageSettings.totalColumns);
            foreach (PageSectionPositionSettings pageSection in pageSettings.avilableSections)
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log(PageSectionPositionSettings.GetXElementFromClass(pageSection));
                switch (pageSection.pageSection)
                {
                    // Every case passes the same coordinates and alignments to
                    // PlaceControlInTargetPosition and differs only in which control is moved into
                    // the cell.
                    case PageSections.ChangePasswordSection:
                        PlaceControlInTargetPosition(pageSection.startingRow,
                        pageSection.startingColumn,
                        pageSection.endRow,
                        pageSection.endColumn,
                        pageSection.horizontalAlign,
                        pageSection.verticalAlign,
                        pnlContent);
                        break;
                    case PageSections.CompanyLogo:
                        PlaceControlInTargetPosition(pageSection.startingRow,
                       pageSection.startingColumn,
                       pageSection.endRow,
                       pageSection.endColumn,
                       pageSection.horizontalAlign,
                       pageSection.verticalAlign,
                       imgLogo);
                        break;
                    case PageSections.CompanyName:
                        PlaceControlInTargetPosition(pageSection.startingRow,
                      pageSection.startingColumn,
                      pageSection.endRow,
                      pageSection.endColumn,
                      pageSection.horizontalAlign,
                      pageSection.verticalAlign,
                      lblTitle);
                        break;
                    case PageSections.Login:
                        PlaceControlInTargetPosition(pageSection.startingRow,
                      pageSection.startingColumn,
                      pageSection.endRow,
                      pageSection.endColumn,
                      pageSection.horizontalAlign,
                      pageSection.verticalAlign,
                      Login);
                        break;
                    case PageSections.LanguageBar:
                        PlaceControlInTargetPosition(pageSection.startingRow,
                         pageSection.startingColumn,
                         pageSection.endRow,
                         pageSection.endColumn,
                         pageSection.horizontalAlign,
                         pageSection.verticalAlign,
                         pnlLanguageBar);
                        break;
                    case PageSections.PageTitle:
                        {
                            // The page title is the only section that may be left unplaced. It is
                            // positioned only when all four coordinates are positive, but its text
                            // is always set from the page settings.
                            if (pageSection.startingRow > 0 && pageSection.startingColumn > 0
                           && pageSection.endRow > 0 && pageSection.endColumn > 0)
                                PlaceControlInTargetPosition(pageSection.startingRow,
                            pageSection.startingColumn,
                            pageSection.endRow,
                            pageSection.endColumn,
                            pageSection.horizontalAlign,
                            pageSection.verticalAlign,
                            lblPageTitle);
                            lblPageTitle.Text = pageSettings.title;
                            break;
                        }
                }
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        /// <summary>
        /// Fills the domain choices and makes sure session holds a service interface, scope DN and
        /// domain name. It then uses that scope's general settings to set licence status, visible
        /// features and languages. Local mode talks to one local service and adds a single domain
        /// item whose value is the scope DN. Other modes list every remoting scope and store the
        /// serialized scope details as the item value, so they can be parsed back when an item is
        /// chosen.
        /// </summary>
        private void LoadScopes()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            InstallModeSettings installModeSettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            RemotingScopeDetails remotingDetails = null;
            IUserManagement userManagementInterface = null;
            // The installed-feature code is cleared here; on this page only
            // rcbScopes_SelectedIndexChanged sets it again.
            Session[UserPasswordSelfServiceCommon.Constants.InstalledFeature] = null;
            if (installModeSettings.installMode == InstallationMode.EvaluationMode)
            {
                userManagementInterface = RemotingClient.GetUserManagementInterface();
                Session[UserPasswordSelfServiceCommon.Constants.MyUserManagement] = userManagementInterface;
                Session[UserPasswordSelfServiceCommon.Constants.ScopeDN] = userManagementInterface.GetScopeDistinguishedName();
                Session[UserPasswordSelfServiceCommon.Constants.DomainName] = userManagementInterface.GetDomainName();
                if (ddlDomain.FindItemByValue(Session[UserPasswordSelfServiceCommon.Constants.DomainName].ToString()) == null)
                    ddlDomain.Items.Add(new RadComboBoxItem(userManagementInterface.GetDomainName(), userManagementInterface.GetScopeDistinguishedName()));
            }
            else
            {
                RemotingScope scopeList = RemotingScope.GetRemotingScope();

                foreach (RemotingScopeDetails scopeDetails in scopeList.remotingScopeDetails)
                {
                    // Items are de-duplicated by display name, so when two scopes share a display
                    // name only the first appears in each list.
                    if (ddlDomain.FindItemByText(scopeDetails.scopeDisplayName) == null)
                        ddlDomain.Items.Add(new RadComboBoxItem(scopeDetails.scopeDisplayName, RemotingScope.GetRemotingScopeStringFromClass(scopeDetails)));
                    if (rcbScopes.FindItemByText(scopeDetails.scopeDisplayName) == null)
                        rcbScopes.Items.Add(new RadComboBoxItem(scopeDetails.scopeDisplayName, RemotingScope.GetRemotingScopeStringFromClass(scopeDetails)));
                    if (Constants.isDebugEnabled)
                        Tracer.Log(scopeDetails.scopeDn);
                }
            }
            // The domain row and the scope picker appear only when there is a real choice, that
            // is, more than one item.
            scopeRow.Visible = ddlDomain.Items.Count > 1;
            rcbScopes.Visible = rcbScopes.Items.Count > 1;
            // In non-local mode a fresh session has no interface yet. One is created for the
            // selected domain item, and its DN and domain are stored alongside it.
            if (Session[Constants.MyUserManagement] == null)
            {
                remotingDetails = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlDomain.SelectedValue);
                Session[Constants.ScopeDN] = remotingDetails.scopeDn;
                Session[Constants.DomainName] = remotingDetails.domain;
                userManagementInterface = RemotingClient.GetUserManagementInterface(remotingDetails);
                Session[Constants.MyUserManagement] = userManagementInterface;
            }
            userManagementInterface = (IUserManagement)Session[Constants.MyUserManagement];
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            ServiceCodes serviceCode = default(ServiceCodes);
            // The general settings are fetched as XML for the session's scope DN and parsed; they
            // drive the feature rows and languages below.
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(userManagementInterface.GetGeneralSettingsXML(Session[UserPasswordSelfServiceCommon.Constants.ScopeDN].ToString()));

            // The status returned by CheckLicense is kept in session; the service code filled
            // as an out argument is not used here.
            Session[Constants.LicensCheckStatus] = userManagementInterface.CheckLicense(out serviceCode);
            ShowHideFeatures(generalSettings);
            LoadLanguagesToDropDownList(generalSettings);
            if (1 == this.ddlLanguageQuestions.Items.Count)
                this.pnlLanguageBar.Visible = false;
        }
        /// <summary>
        /// Switching scope replaces the session's service interface, scope DN and domain with the
        /// values parsed from the chosen item, then rereads that scope's settings. Features,
        /// licence status, installed-feature code and languages therefore follow the new scope.
        /// ddlDomain is left unchanged, and LogIn reads it in non-local mode.
        /// </summary>
        protected void rcbScopes_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            RemotingScopeDetails remotingDetails = RemotingScope.GetRemotingScopeDetailsFromXElement(rcbScopes.SelectedValue);
            Session[Constants.ScopeDN] = remotingDetails.scopeDn;
            Session[Constants.DomainName] = remotingDetails.domain;
            ServiceCodes serviceCode = default(ServiceCodes);
            IUserManagement userManagementInterface = RemotingClient.GetUserManagementInterface(remotingDetails);
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(userManagementInterface.GetGeneralSettingsXML(Session[UserPasswordSelfServiceCommon.Constants.ScopeDN].ToString()));
            Session[UserPasswordSelfServiceCommon.Constants.MyUserManagement] = userManagementInterface;
            Session[Constants.LicensCheckStatus] = userManagementInterface.CheckLicense(out serviceCode);
            Session[Constants.InstalledFeature] = generalSettings.InstalledFeaturesCode;
            ShowHideFeatures(generalSettings);
            LoadLanguagesToDropDownList(generalSettings);
        }


        /// <summary>
        /// Each feature row mirrors one flag from the general settings. When all five are off, the
        /// feature content is hidden and pnlNoFeatures shows a localized message instead.
        /// </summary>
        private void ShowHideFeatures(GeneralSettings settings)
        {
            rowChange.Visible = settings.ChangePasswordFeature;
            rowEnroll.Visible = settings.EnrollementFeature;
            rowReset.Visible = settings.PasswordResetFeature;
            rowSelf.Visible = settings.SelfUpdatePolicyFeature;
            rowUnlock.Visible = settings.UnlockAccountFeature;
            if ((!rowChange.Visible) && (!rowEnroll.Visible) && (!rowReset.Visible) && (!rowUnlock.Visible)
                && (!rowSelf.Visible))
            {
                pnlNoFeatures.Visible = true;
                pnlContent.Visible = false;
                lblNoFeatures.Text = GetGlobalResourceObject(UserPasswordSelfServiceCommon.Constants.UAMResourseKey, UserPasswordSelfServiceCommon.Constants.NoFeaetureAvailable).ToString();
            }
        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {

            string userName = tbUserName.Text.Trim();
            if (Constants.isDebugEnabled)
                Tracer.Log(userName);

            if (userName.Contains('\\'))
            {
                string[] splitUserName = userName.Split(new char[] { '\\' });
                userName = splitUserName[splitUserName.Length - 1];
            }

            LogIn(userName);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        /// <summary>
        /// Authenticates against the chosen domain and, on success, resolves the user's policy and
        /// layout. Before redirecting, it stores in session everything the end-user pages need. The
        /// password goes into session twice, each time as a secure string: under SO, and under
        /// LogedInUsrPas once authentication succeeds.
        /// </summary>
        private void LogIn(string userName)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(userName);
            string selectedDomain = string.Empty;
            string selectedDomainDN = string.Empty;
            Session[UserPasswordSelfServiceCommon.Constants.SelfKey] = string.Empty;
            Session[UserPasswordSelfServiceCommon.Constants.UserName] = tbUserName.Text.Trim();
            Session[UserPasswordSelfServiceCommon.Constants.SO] = SecureStringUtil.GetSecureStringFromPasswordString(tbPassword.Text);
            IUserManagement userManagement = (IUserManagement)Session[UserPasswordSelfServiceCommon.Constants.MyUserManagement];
            // The settings for CurrentScopeDN only decide the install mode here; they are reread
            // for the user's own scope after authentication.
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(userManagement.GetGeneralSettingsXML(Constants.CurrentScopeDN));
            NewSelfUpdateManagement activitySetting = null;
            // Non-local mode always builds a fresh interface from the selected domain item. The
            // login therefore targets that scope even if session holds an interface bound to
            // another one.
            if (InstallationMode.EvaluationMode != generalSettings.installationMode)
            {
                RemotingScopeDetails remotingDetails = RemotingScope.GetRemotingScopeDetailsFromXElement(this.ddlDomain.SelectedValue);
                userManagement = RemotingClient.GetUserManagementInterface(remotingDetails);
                selectedDomain = remotingDetails.domain;
                selectedDomainDN = remotingDetails.scopeDn;
            }
            else
            {
                selectedDomain = userManagement.GetDomainName();
                selectedDomainDN = userManagement.GetScopeDistinguishedName();
            }
            ServiceCodes code = ServiceCodes.Success;
            ServiceCodes licenseCode = default(ServiceCodes);

            // An empty domain skips authentication entirely and falls to the failure branch with
            // code still Success. In that case the resource text keyed by Success is shown.
            if (!string.IsNullOrEmpty(selectedDomain) &&
                userManagement.IsAuthenticatedUser(tbUserName.Text.Trim(), selectedDomain,
                tbPassword.Text, ref code))
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("IsAuthenticated=True");
                // The policy is resolved for the user's scope, and code is overwritten by this
                // call.
                string policyXml = userManagement.ResolvePolicyForUser(tbUserName.Text.Trim(), selectedDomainDN, selectedDomain, out code);
                string resolvedLayoutXml = string.Empty;
                generalSettings = GeneralSettings.GetClassFromXElement(userManagement.GetGeneralSettingsXML(
                                selectedDomainDN));
                SelfServicePolicySettings resolvedPolicy = SelfServicePolicySettings.GetClassFromXElement(policyXml);

                if (resolvedPolicy != null)
                {
                    // When the policy names a layout, all self-update settings are fetched with
                    // the user's credentials, mapped by name, and the named layout is looked up. A
                    // missing name is caught and traced, which leaves resolvedLayoutXml empty.
                    // When the policy names no layout, the service resolves the layout directly.
                    if (!string.IsNullOrEmpty(resolvedPolicy.layout))
                    {
                        string allSetting = userManagement.GetAllSelfUpdateSettingXML(selectedDomainDN, tbUserName.Text, selectedDomain, tbPassword.Text);
                        Dictionary<string, string> dicLayouts = SelfServicePolicySettings.DictionaryOfResetPolicy(allSetting);
                        try
                        {
                            resolvedLayoutXml = dicLayouts[resolvedPolicy.layout];
                        }
                        catch (KeyNotFoundException excep)
                        {
                            if (Constants.isDebugEnabled)
                                Tracer.LogException(excep);
                        }

                    }
                    else
                        resolvedLayoutXml = userManagement.ResolveLayoutForUser(tbUserName.Text.Trim(), selectedDomainDN, selectedDomain, out code);

                    // Only a null layout skips parsing. An empty string, such as the one a missing
                    // named layout leaves, is still passed to
                    // NewSelfUpdateManagement.GetClassFromXElement.
                    if (resolvedLayoutXml != null)
                        activitySetting = NewSelfUpdateManagement.GetClassFromXElement(resolvedLayoutXml);
                    // These entries hand off to the end-user pages: the interface that
                    // authenticated, the user name, the secure password, scope, domain, policy and
                    // parsed layout.
                    Session[UserPasswordSelfServiceCommon.Constants.MyUserManagement] = userManagement;
                    Session[UserPasswordSelfServiceCommon.Constants.LogedInUsrName] = tbUserName.Text.Trim();
                    Session[UserPasswordSelfServiceCommon.Constants.LogedInUsrPas] = SecureStringUtil.GetSecureStringFromPasswordString(tbPassword.Text);
                    Session[UserPasswordSelfServiceCommon.Constants.ScopeDN] = selectedDomainDN;
                    Session[UserPasswordSelfServiceCommon.Constants.DomainName] = selectedDomain;
                    Session[UserPasswordSelfServiceCommon.Constants.ResolvedPolicy] = resolvedPolicy;
                    Session[UserPasswordSelfServiceCommon.Constants.ActivitySettings] = activitySetting;
                    // The licence status is stored under LicensCheckStatus, and the code filled
                    // as an out argument is stored under IsLicensed.
                    Session[UserPasswordSelfServiceCommon.Constants.LicensCheckStatus] =
                        userManagement.CheckLicense(out licenseCode);
                    Session[UserPasswordSelfServiceCommon.Constants.IsLicensed] = licenseCode;
                    string header = Request.QueryString["from"];
                    // The switch has only a default branch, so every value of the "from"
                    // parameter, including none, takes the same redirect path.
                    switch (header)
                    {
                        default:
                            // hfUrl is followed only when IsLocalRedirectUrl accepts it; any other
                            // value, including an empty one, leads to
                            // ChangePassword.aspx. Response.Redirect(string) ends the
                            // response, so the break is not reached.
                            if (!IsLocalRedirectUrl(this.hfUrl.Value))
                                Response.Redirect("~/ChangePassword.aspx");
                            else
                                Response.Redirect(this.hfUrl.Value);
                            break;
                    }
                }
                else
                {
                    // A user who authenticates but gets no parsed policy sees the generic
                    // login-failure message.
                    pnlMessage.Visible = true;
                    pnlMessage.CssClass = pnlMessage.CssClass = "errorMessage";
                    lbResult.Text = GetGlobalResourceObject(UserPasswordSelfServiceCommon.Constants.UAMResourseKey, UserPasswordSelfServiceCommon.Constants.LoginFailureMessage).ToString();
                }

            }
            else
            {
                // Service code 72 opens the change-password window instead of an error message.
                // Any other code is shown as the global resource text keyed by the enum name. A
                // code with no resource entry gives null, and the ToString call then throws.
                if ((ServiceCodes)72 == code)
                {
                    // The change window works on the account and scope signed in with.
                    Session[CommonServiceConstants.SESSION_NameUserID] = tbUserName.Text.Trim();
                    Session[CommonServiceConstants.SESSION_LDAPServer] = selectedDomainDN;
                    Session[CommonServiceConstants.SESSION_AccessInfo] = selectedDomain;
                    Session[CommonServiceConstants.PROPERTY_UserServiceConnection] = userManagement;
                    // Once changed there, the user goes on to the page a sign-in goes to.
                    Session[CommonServiceConstants.SESSION_RedirectTo] = CommonServiceConstants.URL_FairPasswordComparator;
                    Session[CommonServiceConstants.SESSION_OtherInformation] = IsLocalRedirectUrl(this.hfUrl.Value) ? this.hfUrl.Value : "~/ChangePassword.aspx";
                    rwChangePassword.VisibleOnPageLoad = true;
                }
                else
                {
                    pnlMessage.Visible = true;
                    pnlMessage.CssClass = pnlMessage.CssClass = "errorMessage";
                    lbResult.Text = GetGlobalResourceObject(UserPasswordSelfServiceCommon.Constants.UAMResourseKey, code.ToString()).ToString();
                }
            }

        }

        /// <summary>
        /// Accepts only URLs that cannot be read as absolute. Null, empty or control-character
        /// input is refused, and one leading "~" is dropped. Paths starting with "//", "/\" or "\"
        /// are also refused before the final check. For example, "~/Enroll.aspx" becomes
        /// "/Enroll.aspx" and returns true, while a URL with a scheme such as http parses as
        /// absolute and returns false.
        /// </summary>
        private static bool IsLocalRedirectUrl(string url)
        {
            if (string.IsNullOrEmpty(url) || url.Any(char.IsControl))
                return false;
            string path = url.StartsWith("~") ? url.Substring(1) : url;
            // These prefixes are refused outright, whatever Uri.TryCreate would make of them.
            if (path.StartsWith("//") || path.StartsWith("/\\") || path.StartsWith("\\"))
                return false;
            Uri absoluteUri;
            // Mono reads a rooted path such as "/Enroll.aspx" as an absolute file URI.
            return !Uri.TryCreate(path, UriKind.Absolute, out absoluteUri) || absoluteUri.IsFile && path.StartsWith("/");
        }

        /// <summary>
        /// Takes the last URL segment up to its first dot as a page name, so a path ending in
        /// "Home.aspx" gives "Home". The name is then parsed case-insensitively as AvailablePages,
        /// and a name that is not a member makes Enum.Parse throw.
        /// </summary>
        private void SetPageAlignSettings(AllEndUserPagesAlignmentSettings pagesAlignSettings)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            string pagePath = Request.Url.AbsolutePath;
            string pageParam = pagePath.Substring(pagePath.LastIndexOf('/') + 1).Split(new char[] { '.' })[0];
            AvailablePages availablePage = (AvailablePages)Enum.Parse(typeof(AvailablePages), pageParam, true);
            // The layout always comes from the HomePage entry. Without that entry no grid rows are
            // created, and every section stays where the markup placed it.
            if (pagesAlignSettings.dicPageSettings.ContainsKey(AvailablePages.Home))
                SetSectionSettings(pagesAlignSettings.dicPageSettings[AvailablePages.Home]);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        /// <summary>
        /// hasControls stays true only while every cell scanned is empty; the inner loop stops at
        /// the first cell that holds a control. A row whose cells are all empty gets "&lt;br&gt;"
        /// in each cell, and a row with no cells is left alone.
        /// </summary>
        private void IncludeLineBreakForEmptyRows()
        {
            bool hasControls;
            foreach (HtmlTableRow row in tableBody.Rows)
            {
                hasControls = false;
                foreach (HtmlTableCell cell in row.Cells)
                {
                    hasControls = cell.Controls.Count == 0;
                    if (!hasControls)
                        break;

                }
                if (hasControls)
                    foreach (HtmlTableCell cell in row.Cells)
                        cell.InnerHtml = "<br>";
            }
        }
        /// <summary>
        /// The layout is built in Init on every request, including postbacks, because dynamically
        /// added rows are not kept between requests. Padding must follow placement so that only
        /// rows without a section are filled.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            AllEndUserPagesAlignmentSettings pagesAlignSettings = AllEndUserPagesAlignmentSettings.GetClass(Request.PhysicalApplicationPath);
            SetPageAlignSettings(pagesAlignSettings);
            IncludeLineBreakForEmptyRows();
            base.OnInit(e);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Coordinates are 1-based and inclusive. For example, start (2,1) to end (3,2) puts the
        /// control in Rows[1].Cells[0] with ColSpan 2 and RowSpan 2. The align strings are copied
        /// to the cell unchanged, and adding the control moves it into that cell.
        /// </summary>
        private void PlaceControlInTargetPosition(int startRow, int startCol, int endRow, int endCol, string align,
            string vertAlign, Control ctrlToPlace)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(startRow, startCol, endRow, endCol, align, ctrlToPlace.ID);
            int compWidth = endCol - startCol + 1;
            int compHeight = endRow - startRow + 1;
            // Cells covered by the span are hidden so they do not render, keeping indices stable.
            for (int r = startRow - 1; r < endRow; r++)
                for (int c = startCol - 1; c < endCol; c++)
                    if (r != startRow - 1 || c != startCol - 1)
                        tableBody.Rows[r].Cells[c].Visible = false;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].Controls.Add(ctrlToPlace);
            tableBody.Rows[startRow - 1].Cells[startCol - 1].ColSpan = compWidth;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].RowSpan = compHeight;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].Align = align;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].VAlign = vertAlign;
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }


        /// <summary>
        /// Appends noOfRows new rows after any rows tableBody already has. Placement positions
        /// count from the table's first row, whichever rows come first.
        /// </summary>
        private void CreateDynamicTable(int noOfRows, int noOfCols)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(noOfCols, noOfRows);
            if (Constants.isDebugEnabled)
                Tracer.Log("Number of Rows=", tableBody.Rows.Count);
            for (int i = 0; i < noOfRows; i++)
            {
                tableBody.Rows.Add(GetTableRow(noOfCols, noOfRows));
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit("After Adding Number of Rows=", tableBody.Rows.Count);
        }
        /// <summary>
        /// Each cell gets an equal percentage width computed by integer division before conversion
        /// to double, so 3 columns give 33% and 7 give 14%. Zero columns make the division throw
        /// DivideByZeroException. noOfRows is used only for tracing.
        /// </summary>
        private HtmlTableRow GetTableRow(int noOfCols, int noOfRows)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(noOfCols, noOfRows);
            HtmlTableRow tableRow = new HtmlTableRow();
            double width = 100.0 / noOfCols;
            for (int i = 0; i < noOfCols; i++)
            {

                HtmlTableCell cell = new HtmlTableCell();
                cell.Style.Add(HtmlTextWriterStyle.Width, width.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%");
                tableRow.Cells.Add(cell);
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(tableRow.Cells.Count, tableRow.Height);
            return tableRow;
        }
        /// <summary>
        /// Swaps the home panel for the enroll panel and saves the link's CommandArgument in hfUrl.
        /// The hidden field keeps that value across postbacks, and LogIn redirects to it when
        /// IsLocalRedirectUrl accepts it.
        /// </summary>
        protected void lnkBtnEnroll_Click(object sender, EventArgs e)
        {


            pnlHome.Visible = false;
            hfUrl.Value = (sender as LinkButton).CommandArgument;
            pnlEnroll.Visible = true;
            pnlLanguageBar.Visible = false;
        }
        /// <summary>
        /// The list is cleared first so that a scope switch does not duplicate items. Both
        /// install-mode branches work the same way: supportedLanguages is split on ';', and only
        /// codes found in GeneralSettings.AllLanguages become items, with the display name as text
        /// and the code as value. A null supportedLanguages makes Split throw.
        /// </summary>
        private void LoadLanguagesToDropDownList(GeneralSettings generalSettings)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            ddlLanguageQuestions.Items.Clear();
            string[] languages;
            if (generalSettings.installationMode == InstallationMode.EvaluationMode)
            {
                string supLang = generalSettings.supportedLanguages;
                languages = supLang.Split(new char[] { ';' });
                foreach (string sLang in languages)
                {
                    if (GeneralSettings.AllLanguages.ContainsKey(sLang))
                    {
                        RadComboBoxItem item = new RadComboBoxItem();
                        item.Text = GeneralSettings.AllLanguages[sLang];
                        item.Value = sLang;
                        ddlLanguageQuestions.Items.Add(item);
                    }
                }

            }
            else
            {
                string supLang = generalSettings.supportedLanguages;
                languages = supLang.Split(new char[] { ';' });
                foreach (string sLang in languages)
                {
                    if (GeneralSettings.AllLanguages.ContainsKey(sLang))
                    {
                        RadComboBoxItem item = new RadComboBoxItem();
                        item.Text = GeneralSettings.AllLanguages[sLang];
                        item.Value = sLang;
                        ddlLanguageQuestions.Items.Add(item);
                    }
                }
            }
            // A language chosen earlier in this session is restored as the selection.
            if (Session[Constants.LanguageSelection] != null)
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("Previously Selected Language:" + Session[Constants.LanguageSelection].ToString());
                ddlLanguageQuestions.SelectedValue = Session[Constants.LanguageSelection].ToString();
            }
            // The language bar is shown only when there is more than one language to choose from.
            this.pnlLanguageBar.Visible = (ddlLanguageQuestions.Items.Count > 1);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Stores the chosen code in session, then runs the same page path again through
        /// Server.Transfer, which ends the current response. LoadLanguagesToDropDownList restores
        /// the stored code as the selection.
        /// </summary>
        protected void ddlLanguageQuestions_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(ddlLanguageQuestions.SelectedValue);
            Session[Constants.LanguageSelection] = ddlLanguageQuestions.SelectedValue;
            if (Constants.isDebugEnabled)
                Tracer.LogExit(Context.Request.Path);
            Context.Server.Transfer(Context.Request.Path);
        }
    }

}
