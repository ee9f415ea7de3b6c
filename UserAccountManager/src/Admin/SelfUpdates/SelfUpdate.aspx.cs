/*
 * Shows the self-update layouts in a Telerik grid, with the policies or directory objects each one
 * is applied to, and handles reordering, deleting, creating, importing and exporting them. Every
 * request checks the referrer and session. The first load also sets the create and import controls
 * from the license data in session. PopulateLayouts then rebuilds the grid from layout and policy
 * XML fetched through the IUserManagement object held in session. Reorder, delete and import
 * change data through that same service and call PopulateLayouts again, so the grid always shows
 * the stored order.
 */
#region Import Assemblies
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using UserPasswordSelfServiceCommon;
using System.Collections.Generic;
using ElreVan.Utilities;
using UserPasswordSelfServiceInterface;
using System.Xml.Linq;
using System.IO;
using System.Linq;
using ElreVan.ElreVanSystem.Security;
using System.Security;
using Telerik.Web.UI;
    
#endregion

namespace UserAccountManager.Admin.SelfUpdates
{
    /// <summary>
    /// Code-behind for the layout list page; almost every method reads the administrator's domain,
    /// user name, website and secured password from session before calling the service.
    /// </summary>
    public class SelfUpdate : Basic
    {
        protected ScriptManager ScriptManager1;
        protected RadAjaxManager RadAjaxManager1;
        protected RadAjaxLoadingPanel RadAjaxLoadingPanel1;
        protected Panel panelResult;
        protected Label lbResult;
        protected HtmlTable tabContent;
        protected RadAsyncUpload rauImportLayout;
        protected Button btnCreateLayout;
        protected RadGrid rgLayout;
        protected HiddenField hidExpLayout;
        protected RadWindowManager RadWindowManager1;
        protected RadWindow rwConfirm;
        protected Label Label1;
        protected Button btnYes;
        protected Button btnNo;
        protected Button btnCancel;
        protected RadScriptBlock RadScriptBlock1;

        /// <summary>
        /// Holds the table most recently bound to the grid; each call to PopulateLayouts replaces
        /// it.
        /// </summary>
        private DataTable dataTable = new DataTable();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(Request.Url.ToString());
            // A request with no referrer or no signed-in user clears the session and is sent back
            // to the sign-in page.
            if (null == Request.UrlReferrer || Session["userScopeDN"] == null)
                Redirect();
            // License checks and the toolbox load run only on the first GET, because the Visible
            // and Enabled settings they make persist through view state on postbacks.
            if (!IsPostBack)
            {
                ValidateLicense();
                IUserManagement userManagement = (IUserManagement)Session["userManagementInterface"];
                ToolBoxManagement toolBox = ToolBoxManagement.GetClassFromXElement(userManagement.GetToolBoxXml());
                Session["ToolBoxManagement"] = toolBox;
            }
            // Runs on every request, postbacks included, so the grid's rows exist before the move
            // and delete handlers look up rows by index.
            PopulateLayouts();
            Header header = (Header)Master;
            header.SelectedPage = (int)PAGE.LAYOUTS;
            if (Constants.isDebugEnabled) Tracer.LogExit(Request.Url.ToString());
            // The layout editor keeps the layout being edited under this key; coming back to the
            // list ends that edit, so the next one starts from the stored layout.
            Session["layouts"] = null;
        }
        /// <summary>
        /// Exports the layout named in the hidden field together with its policy links and target
        /// objects.
        /// </summary>
        protected void btnYes_Click(object sender, EventArgs e)
        {
            ExportFile(CreateATempXMLFilePath(hidExpLayout.Value, true));
        }
        /// <summary>
        /// Exports the same layout with its policy links and targets removed.
        /// </summary>
        protected void btnNo_Click(object sender, EventArgs e)
        {
            ExportFile(CreateATempXMLFilePath(hidExpLayout.Value, false));
        }
        private void Redirect()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            Session.Clear();
            // Stores the requested path and query so the sign-in flow can return here.
            Session["SigninRedirectUrl"] = Request.Url.PathAndQuery;
            if (Constants.isDebugEnabled) Tracer.Log("Redirecting to Login Page");
            if (Constants.isDebugEnabled) Tracer.Log("Good Bye");
            Response.Redirect("~/Admin/Login.aspx");
        }
        private void ValidateLicense()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // A null dictionary means no per-feature license data is in session, so the functional
            // mode decides which controls appear.
            Dictionary<LicenseFeatureTypes, LicenseStatus> allowedLicense = (Dictionary<LicenseFeatureTypes, LicenseStatus>)Session["licenseStatusInSession"];
            if (allowedLicense == null)
            {
                int functionalMode = (int)Session["InstalledFeaturesCode"];
                // The enum's hash code equals its underlying integer, so this compares the stored
                // mode number with Live; in that mode the page is left for the licence page.
                if (functionalMode == FunctionalMode.Live.GetHashCode())
                    Response.Redirect("~/LicenseExpired.aspx");
                List<FunctionalMode> licenseType = GeneralSettings.GetLicenseFeatureType(functionalMode);
                string checkLicense = this.CheckLicense(Session["userManagementInterface"]);
                // Create and import are shown only when the mode includes SelfUpdate and
                // CheckLicense returns an empty message for the domain.
                btnCreateLayout.Visible = licenseType.Contains(FunctionalMode.SelfUpdate) && string.IsNullOrEmpty(checkLicense);
                rauImportLayout.Visible = licenseType.Contains(FunctionalMode.SelfUpdate) && string.IsNullOrEmpty(checkLicense);
            }
            else
            {
                if (allowedLicense.ContainsKey(LicenseFeatureTypes.SelfUpdate))
                {
                    // Licensed or Trial enables create and import; any other status leaves them
                    // visible but disabled.
                    btnCreateLayout.Enabled = allowedLicense[LicenseFeatureTypes.SelfUpdate] == LicenseStatus.Licensed ||
                                              allowedLicense[LicenseFeatureTypes.SelfUpdate] == LicenseStatus.Trial;
                    rauImportLayout.Enabled = btnCreateLayout.Enabled;
                }
                else if (allowedLicense.ContainsKey(LicenseFeatureTypes.Basic))
                {
                    btnCreateLayout.Visible = false;
                    rauImportLayout.Visible = false;
                }
                else
                    Response.Redirect("~/LicenseExpired.aspx");
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        private void PopulateLayouts()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            dataTable = GetLayoutsDataTable();
            rgLayout.DataSource = dataTable;
            rgLayout.DataBind();
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        /// <summary>
        /// Builds a table with one row per layout. It fetches the layout XML and the policy XML,
        /// splits each into name-to-XML dictionaries, and adds rows in the order
        /// ArrangeLayOutByRank enumerates them.
        /// </summary>
        private DataTable GetLayoutsDataTable()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            DataTable dTable = new DataTable();

            DataColumn runningCount = new DataColumn("RunningCount");
            DataColumn settingName = new DataColumn("Name");
            DataColumn appliedTo = new DataColumn("AppliedTo");
            // Rank is typed int, so the string assigned below is converted back to a number by the
            // DataTable.
            DataColumn intRank = new DataColumn("Rank", typeof(int));

            dTable.Columns.Add(runningCount);
            dTable.Columns.Add(settingName);
            dTable.Columns.Add(appliedTo);
            dTable.Columns.Add(intRank);

            SecureString passwordSecStr = (SecureString)Session["servicePassword"];
            string adminPassword = SecureStringUtil.GetPasswordStringFromSecureString(passwordSecStr);
            IUserManagement userManagement = (IUserManagement)Session["userManagementInterface"];
            string allLayoutsXml = userManagement.GetAllSelfUpdateSettingXML(Session["userScopeDN"].ToString(), Session["serviceAccountName"].ToString(), Session["userDomain"].ToString(), adminPassword);
            if (Constants.isDebugEnabled) Tracer.Log(allLayoutsXml);
            Dictionary<string, string> policyWithValue = SelfServicePolicySettings.DictionaryOfResetPolicy(allLayoutsXml);
            string allPoliciesXml = userManagement.GetAllSelfServicePoliciesSettingXML(Session["userScopeDN"].ToString(), Session["serviceAccountName"].ToString(), Session["userDomain"].ToString(), adminPassword);
            Dictionary<string, string> dicAllPolicies = SelfServicePolicySettings.DictionaryOfResetPolicy(allPoliciesXml);
            if (Constants.isDebugEnabled) Tracer.Log("Arranching layouts by their rank.");
            foreach (KeyValuePair<string, int> layout in NewSelfUpdateManagement.ArrangeLayOutByRank(policyWithValue))
            {
                DataRow row = dTable.NewRow();
                row["Name"] = layout.Key;
                if (Constants.isDebugEnabled) Tracer.Log("        Adding layout: " + layout.Key);
                row["Rank"] = layout.Value.ToString();
                if (Constants.isDebugEnabled) Tracer.Log("        Each rank is: " + layout.Value.ToString());
                NewSelfUpdateManagement updateManagementClass = NewSelfUpdateManagement.GetClassFromXElement(policyWithValue[layout.Key]);
                // A layout linked to policies gets an empty value here. Otherwise its directory
                // targets are resolved to readable names.
                row["AppliedTo"] = updateManagementClass.linkToPolicy == true ? string.Empty : GetApplyTo(policyWithValue[layout.Key]);
                // For a layout linked to policies, the comma-separated ids are turned into the
                // matching policy names.
                if (updateManagementClass.linkToPolicy)
                    row["AppliedTo"] = !string.IsNullOrEmpty(updateManagementClass.linkedPolicyIds) ? GetPolicyNamesFromIds(updateManagementClass.linkedPolicyIds, dicAllPolicies) : string.Empty;
                dTable.Rows.Add(row);
                if (Constants.isDebugEnabled) Tracer.Log("       Rank is stored in the table as: " + row["Rank"]);
            }

            // The virtual count matches the real row count, so the grid pages over exactly these
            // rows.
            rgLayout.VirtualItemCount = dTable.Rows.Count;
            return dTable;
        }

        /// <summary>
        /// Returns the names of the policies whose policyId appears in the comma-separated id list,
        /// joined with ", ". Ids are matched exactly, with no trimming, and names come out in
        /// dictionary order rather than id order. For example, ids "a,b", with P1 having id b and
        /// P2 having id a, give "P1, P2". Ids with no matching policy are dropped.
        /// </summary>
        private string GetPolicyNamesFromIds(string ids, Dictionary<string, string> policyWithValue)
        {
            List<string> policyNames = new List<string>();
            foreach (KeyValuePair<string, string> policy in policyWithValue)
            {
                SelfServicePolicySettings policySettings = SelfServicePolicySettings.GetClassFromXElement(policy.Value);
                foreach (string item in ids.Split(','))
                {
                    if (item.Equals(policySettings.policyId))
                        policyNames.Add(policy.Key);
                }
            }
            return string.Join(", ", policyNames.ToArray());
        }

        /// <summary>
        /// Parses the layout's appliesTo scope into lists of GUIDs per scope type and resolves them
        /// through the service. OUs and groups use GetSamAccountNamesFromGuids, users and computers
        /// use GetNameFromGUIDs, and any other scope type is ignored. The result is a single ",
        /// "-joined string.
        /// </summary>
        private string GetApplyTo(string layoutXelement)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(layoutXelement);
            List<string> appliedTo = new List<string>();
            IUserManagement userManagement = (IUserManagement)Session["userManagementInterface"];
            Dictionary<ScopeType, List<String>> allTraceeCounts = Policy.GetClassFromXElementString(NewSelfUpdateManagement.GetClassFromXElement(layoutXelement).appliesTo).dicPolicy;
            foreach (KeyValuePair<ScopeType, List<string>> oneItem in allTraceeCounts)
            {
                switch (oneItem.Key)
                {
                    case ScopeType.OU:
                        appliedTo.AddRange(userManagement.GetSamAccountNamesFromGuids(oneItem.Value));
                        break;
                    case ScopeType.Group:
                        appliedTo.AddRange(userManagement.GetSamAccountNamesFromGuids(oneItem.Value));
                        break;
                    case ScopeType.User:
                        appliedTo.AddRange(userManagement.GetNameFromGUIDs(oneItem.Value));
                        break;
                    case ScopeType.Computers:
                        appliedTo.AddRange(userManagement.GetNameFromGUIDs(oneItem.Value));
                        break;
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(string.Join(", ", appliedTo.ToArray()));
            return string.Join(", ", appliedTo.ToArray());
        }

        protected void imgMoveDown_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            ImageButton imgSender = (ImageButton)sender;
            // CommandArgument holds the row's 1-based position in the grid; a non-numeric value
            // throws here.
            int choosedRow = Convert.ToInt16(imgSender.CommandArgument);
            if (Constants.isDebugEnabled) Tracer.Log("This is the choosed row: " + choosedRow);
            // Arguments are evaluated left to right, so row n is paired with n+1. For the last
            // row, n+1 has no grid item, the name lookup comes back empty and nothing is
            // exchanged.
            ExchangeRanks(choosedRow, ++choosedRow);
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        protected void imgMoveUp_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            ImageButton imgSender = (ImageButton)sender;
            int choosedRow = Convert.ToInt16(imgSender.CommandArgument);
            if (Constants.isDebugEnabled) Tracer.Log("This is the choosed row: " + choosedRow);
            // Pairs row n with n-1. For row 1 this gives 0, index -1 fails inside
            // GetLayoutNameOfARow and no exchange happens.
            ExchangeRanks(choosedRow, --choosedRow);
            if (Constants.isDebugEnabled) Tracer.LogExit();
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Compares layout names without regard to case, so "Default" and "default" count as the
        /// same layout.
        /// </summary>
        private bool CheckLayoutExists(Dictionary<string, string> layouts, string layoutName)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(layouts.Count, layoutName);
            bool isFound = false;
            foreach (KeyValuePair<string, string> pair in layouts)
            {
                if (pair.Key.Equals(layoutName, StringComparison.InvariantCultureIgnoreCase))
                {
                    isFound = true;
                    break;
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(isFound);
            return isFound;
        }
        
        /// <summary>
        /// Looks up both layout names from the bound grid and asks the service to swap their ranks.
        /// The grid is rebound only when both names were found. Without a signed-in user it does
        /// nothing.
        /// </summary>
        private void ExchangeRanks(int choosedRow, int prevOrNextRow)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            object authenticatedUserName = Session["userScopeDN"];
            if (authenticatedUserName == null)
            {
                if (Constants.isDebugEnabled) Tracer.LogExit("Unauthorized user");
                return;
            }
            string selectedLayoutName = GetLayoutNameOfARow(choosedRow);
            string changingLayoutName = GetLayoutNameOfARow(prevOrNextRow);
            if (!string.IsNullOrEmpty(selectedLayoutName) && !string.IsNullOrEmpty(changingLayoutName))
            {
                SecureString passwordSecureString = (SecureString)Session["servicePassword"];
                string adminPassword = SecureStringUtil.GetPasswordStringFromSecureString(passwordSecureString);
                IUserManagement userManagement = (IUserManagement)Session["userManagementInterface"];
                userManagement.ExchangeRankOfSelfUpdateLayouts(Session["userScopeDN"].ToString(), selectedLayoutName, changingLayoutName, Session["serviceAccountName"].ToString(), adminPassword, Session["userDomain"].ToString());
                PopulateLayouts();
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        /// <summary>
        /// Converts the 1-based row number to a grid item index and reads the text of the lbName
        /// hyperlink in the second cell. An out-of-range index is caught and logged, and any other
        /// control type leaves the name empty, so callers treat an empty string as "no such row".
        /// </summary>
        private string GetLayoutNameOfARow(int rowIndex)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(rowIndex);
            string layoutName = string.Empty;
            try
            {
                Control ctr = rgLayout.MasterTableView.Items[rowIndex-1].Cells[1].FindControl("lbName");
                if (ctr is HyperLink)
                {
                    HyperLink lnkName = (HyperLink)ctr;
                    layoutName = lnkName.Text;
                }
            }
            catch (Exception exp)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(exp);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(layoutName);
            return layoutName;
        }
        /// <summary>
        /// Deletes the layout whose name is the button's CommandArgument. It reloads all layouts,
        /// removes that key, renumbers the remaining ranks and saves the whole set back as one XML
        /// string.
        /// </summary>
        protected void imgDelete_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            ImageButton imageButton = (ImageButton)sender;
            IUserManagement userManagement = (IUserManagement)Session["userManagementInterface"];
            object authenticatedUserName = Session["userScopeDN"];

            if (Constants.isDebugEnabled) Tracer.Log(imageButton.CommandArgument );

            if (authenticatedUserName != null)
            {
                SecureString passwordSecureString = (SecureString)Session["servicePassword"];
                string adminPassword = SecureStringUtil.GetPasswordStringFromSecureString(passwordSecureString);

                string allLayoutsYml = userManagement.GetAllSelfUpdateSettingXML(authenticatedUserName.ToString(),
                    Session["serviceAccountName"].ToString(), Session["userDomain"].ToString(), adminPassword);
                Dictionary<string, string> allLayouts = SelfServicePolicySettings.DictionaryOfResetPolicy(allLayoutsYml);
                // Removing a name that is not present leaves the dictionary unchanged, so the
                // remaining layouts are still renumbered and saved.
                allLayouts.Remove(imageButton.CommandArgument);

                Dictionary<string, string> updateRankOfLayouts = UpdateRankForEachLayout(allLayouts);

                // When no layout would remain, nothing is saved and the SU_006 message is shown
                // instead.
                if (updateRankOfLayouts.Count > 0)
                {
                    string newXelementString = SelfServicePolicySettings.GetStringFromDictOfResetPolicy(updateRankOfLayouts);
                    userManagement.SaveAllSelfUpdateSettings(newXelementString, authenticatedUserName.ToString(),
                        Session["serviceAccountName"].ToString(), adminPassword, Session["userDomain"].ToString());
                }
                else
                {
                    panelResult.Visible = true;
                    panelResult.CssClass = "result-error";
                    lbResult.Text = GetGlobalResourceObject("SelfUpdateMessages", "SU_006").ToString();
                }
            }
            // Rebinds in every case, so the grid reflects the saved set or the unchanged one.
            PopulateLayouts();
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Renumbers layouts to consecutive ranks starting at 1 while keeping their relative order.
        /// Ranks 1, 3 and 4 left after deleting rank 2 become 1, 2 and 3. Each layout's XML is
        /// rewritten with its new rank.
        /// </summary>
        private Dictionary<string, string> UpdateRankForEachLayout(Dictionary<string, string> allLayouts)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            Dictionary<string, string> layoutWithNewRanks = new Dictionary<string, string>();
            Dictionary<int, KeyValuePair<string, string>> layoutWithRank = new Dictionary<int, KeyValuePair<string, string>>();
            int rank = 1;

            foreach (KeyValuePair<string, string> pair in allLayouts)
            {
                NewSelfUpdateManagement selfupdateManagement = NewSelfUpdateManagement.GetClassFromXElement(pair.Value);
                // Ranks are dictionary keys, so two layouts with the same stored rank make Add
                // throw ArgumentException.
                layoutWithRank.Add(selfupdateManagement.rank, pair);
            }
            // Sorting descending and then reversing yields ascending rank order, so the lowest
            // stored rank receives new rank 1.
            IEnumerable<KeyValuePair<int, KeyValuePair<string, string>>> sortedlayoutWithRank = layoutWithRank.OrderByDescending(i => i.Key).Reverse();
            foreach (KeyValuePair<int, KeyValuePair<string, string>> sortedPair in sortedlayoutWithRank)
            {
                KeyValuePair<string, string> layoutNameAndClass = sortedPair.Value;
                NewSelfUpdateManagement updateSetting = NewSelfUpdateManagement.GetClassFromXElement(layoutNameAndClass.Value);
                updateSetting.rank = rank;
                layoutWithNewRanks.Add(layoutNameAndClass.Key, NewSelfUpdateManagement.GetXElementFromClass(updateSetting).ToString());
                ++rank;
            }
            return layoutWithNewRanks;
        }

        /// <summary>
        /// Handles client AJAX calls. An argument starting with "Import" triggers the upload
        /// import. Any other non-empty argument is taken as the name of a new layout, which is sent
        /// to the layout editor in create mode unless a layout with that name, ignoring case,
        /// already exists.
        /// </summary>
        protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(e.Argument);
            if (!string.IsNullOrEmpty(e.Argument))
            {
                if (e.Argument.StartsWith("Import"))
                {
                    // Import runs only when a file was uploaded and the control is enabled, so a
                    // license that disabled import also blocks this path.
                    if (rauImportLayout.UploadedFiles.Count > 0 && rauImportLayout.Enabled)
                        ImportFile();
                }
                else
                {
                    SecureString passwordSecureString = (SecureString)Session["servicePassword"];
                    string adminPassword = SecureStringUtil.GetPasswordStringFromSecureString(passwordSecureString);
                    IUserManagement userManagement = (IUserManagement)Session["userManagementInterface"];
                    string allLayoutsYml = userManagement.GetAllSelfUpdateSettingXML(Session["userScopeDN"].ToString(), Session["serviceAccountName"].ToString(), Session["userDomain"].ToString(), adminPassword);
                    Dictionary<string, string> allLayouts = SelfServicePolicySettings.DictionaryOfResetPolicy(allLayoutsYml);
                    if (!CheckLayoutExists(allLayouts, e.Argument))
                    {
                        if (Constants.isDebugEnabled) Tracer.LogExit("Redirecting to layout creation");
                        // The entered name is appended to the query string as typed.
                        Response.Redirect("~/Admin/SelfUpdates/LayoutEditor.aspx?ActionName=Default&parameter=Group&layout=" + e.Argument);
                    }
                    else
                        RadAjaxManager.GetCurrent(this).Alert(Resources.SelfUpdateMessages.SU_023);
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        protected void rauImportLayout_FileUploaded(object sender, FileUploadedEventArgs e)
        {
        }

        /// <summary>
        /// Saves the first uploaded file to a dynamic path, then processes it only if its extension
        /// is .xml in any letter case. The file name without its extension becomes the layout name.
        /// The XML is handed to AddSelfUpdateLayoutSettings, and the outcome is shown in the result
        /// panel.
        /// </summary>
        protected void ImportFile()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            string dynamicPath = Constants.GetDynamicPath(Path.GetFileName(rauImportLayout.UploadedFiles[0].FileName));
            rauImportLayout.UploadedFiles[0].SaveAs(dynamicPath);
            string extension = Path.GetExtension(dynamicPath);
            string layoutName = Path.GetFileNameWithoutExtension(dynamicPath);
            extension = extension.ToLower();
            if (extension.Equals(".xml"))
            {
                XElement element = XElement.Load(dynamicPath);
                object authenticatedUserName = Session["userScopeDN"];
                SecureString passwordSecureString = (SecureString)Session["servicePassword"];
                string adminPassword = SecureStringUtil.GetPasswordStringFromSecureString(passwordSecureString);
                if (authenticatedUserName != null)
                {
                    panelResult.Visible = true;
                    IUserManagement userManagement = (IUserManagement)Session["userManagementInterface"];
                    ServiceCodes returnCode;
                    if (!userManagement.AddSelfUpdateLayoutSettings(layoutName, element.ToString(), authenticatedUserName.ToString(), Session["serviceAccountName"].ToString(), Session["userDomain"].ToString(), adminPassword, out returnCode))
                    {
                        panelResult.CssClass = "result-error";
                        // The failure code's name is used as the resource key, so every
                        // ServiceCodes value this call can return needs a matching entry in
                        // SelfUpdateMessages.
                        lbResult.Text = GetGlobalResourceObject("SelfUpdateMessages", returnCode.ToString()).ToString();
                        if (Constants.isDebugEnabled) Tracer.LogExit(lbResult.Text);
                        return;
                    }

                    string allPoliciesYML = userManagement.GetAllSelfServicePoliciesSettingXML(authenticatedUserName.ToString(), Session["serviceAccountName"].ToString(), Session["userDomain"].ToString(), adminPassword);
                    PopulateLayouts();
                    panelResult.CssClass = "result-success";
                    // SU_005 is formatted with the imported layout name as its first placeholder.
                    lbResult.Text = string.Format(GetGlobalResourceObject("SelfUpdateMessages", "SU_005").ToString(), layoutName);
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Streams an existing file as a download attachment named after the file, then deletes it
        /// so the export copy is not left in the temporary folder. Nothing is sent when the path
        /// does not exist.
        /// </summary>
        private void ExportFile(string filePath)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(filePath);
            FileInfo fileInfo = new FileInfo(filePath);
            if (fileInfo.Exists)
            {
                Response.ClearContent();
                Response.AddHeader("Content-Disposition", "attachment; filename=" + fileInfo.Name);
                Response.AddHeader("Content-Length", fileInfo.Length.ToString());
                Response.ContentType = "application/octet-stream";
                Response.TransmitFile(fileInfo.FullName);
                // Flush and Close send the transmitted content before the file is removed.
                Response.Flush();
                Response.Close();
                if (File.Exists(fileInfo.FullName))
                    File.Delete(fileInfo.FullName);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Fetches one layout's XML and, when targets are not wanted, clears its policy links and
        /// appliesTo scope before saving it as name.xml in the temporary XML folder. Returns the
        /// written path, or an empty string when there is no session value, the service returns no
        /// XML, or the path falls outside that folder.
        /// </summary>
        private string CreateATempXMLFilePath(string layoutName, bool exportWithTarget)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(layoutName);
            string layoutPath = string.Empty;
            object authenticatedUserName = Session["userScopeDN"];
            if (authenticatedUserName != null)
            {
                IUserManagement userManagement = (IUserManagement)Session["userManagementInterface"];
                string xml = userManagement.GetSelfUpdateXml(layoutName, authenticatedUserName.ToString());
                if (!string.IsNullOrEmpty(xml))
                {
                    if (!exportWithTarget)
                    {
                        NewSelfUpdateManagement updateManagement = NewSelfUpdateManagement.GetClassFromXElement(xml);
                        updateManagement.linkedPolicyIds = string.Empty;
                        updateManagement.linkToPolicy = false;
                        updateManagement.appliesTo = string.Empty;
                        xml = NewSelfUpdateManagement.GetXElementFromClass(updateManagement);
                    }
                    string candidatePath = Path.Combine(Constants.TempXMLPath, layoutName + ".xml");
                    // The layout name comes from a client-side hidden field, so the combined path
                    // is checked to stay inside the temporary folder before anything is written.
                    if (IsInsideFolder(Constants.TempXMLPath, candidatePath))
                    {
                        layoutPath = candidatePath;
                        XElement ele = XElement.Parse(xml);
                        ele.Save(layoutPath);
                    }
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(layoutPath);
            return layoutPath;
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks for a prefix, ignoring case. The base
        /// always ends in exactly one separator, so a base of X matches X followed by a separator
        /// and a file name, but not a sibling folder named X2. A name containing ".." that resolves
        /// above the base fails. An empty base means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }
    }
}
