/*
 * Runs the admin page that lists the self-service policies in a grid and lets an administrator
 * reorder, delete, import and export them, change their layout and security-question switch, and
 * turn re-enrolment on or off. Most handlers read the scope, admin account, admin domain and
 * SecureString password from session state and call the IUserManagement object kept in session.
 * Policies arrive as one string of [name]xml parts, which SelfServicePolicySettings turns into a
 * name-to-XML dictionary. After reordering, deletion, import and layout changes, PopulatePolicies
 * rebuilds the DataTable and rebinds RadGrid1, whose rows are later read back by position to find
 * policy names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using System.IO;
using System.Security;
using System.Data;
using ElreVan.Utilities;
using ElreVan.ElreVanSystem.Security;

using Telerik;
using Telerik.Web.UI;

using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserAccountManager.Admin
{
    public partial class _Default : UserAccountManager.Basic
    {
        // CSS classes of the result panel.
        private const string SuccessfulResultPanelClass = "successPanel";
        private const string WarnningMessagePanelClass = "warningPanel";
        private const string ErrorMessagePanelClass = "errorPanel";
        public string defaultLayout = String.Empty;
        
        #region Events
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.ToString());
            
            // Response.Redirect with only a URL ends the response, so a missing scope or a request
            // with no referrer never reaches the code below.
            if ((Session[SessionKeys.scope] == null) || (null == Request.UrlReferrer))
                Redirect();

            // Nothing is checked here: the session must already hold the service object, or the
            // first call on it fails.
            IUserManagement IUM = (IUserManagement)Session[SessionKeys.oIUM];
            
            //To set the panel for displaying message to a invisible state
            panelResult.Visible = false;

            //Only at the first load, we load some initial info into the page
            if (!Page.IsPostBack)
            {
                //Authorization for changing "Policy" feature
                ValidateLicense();

                // The general settings are looked up with the domain session key, while the policy
                // grid uses the scope key. In UserManagement the argument is not used, and the
                // settings come from the single general settings store.
                string xmlGenSettings = IUM.GetGeneralSettingsXML(Session[SessionKeys.domain].ToString());
                GeneralSettings objGenSettings = GeneralSettings.GetClassFromXElement(xmlGenSettings);
                cbReenroll.Checked = objGenSettings.EnableReenroll;
                // Only on the first load; on postbacks the grid keeps its bound rows until a
                // handler calls PopulatePolicies again.
                PopulatePolicies();
            }


            // The cast needs the page to run under the Header master page.
            Header headerMaster = (Header)Master;
            headerMaster.SelectedPage = 2;


            if (Constants.isDebugEnabled)
                Tracer.LogExit(Request.Url.ToString());
        }
        
        private void ValidateLicense()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // A cached feature-to-status map in session skips the licence file check; when it is
            // absent, the licence at LicensePath is checked instead.
            Dictionary<LicenseFeatureTypes, LicenseStatus> LicenseInfo = (Dictionary<LicenseFeatureTypes, LicenseStatus>)Session[SessionKeys.IsPolicyFeature];
            // The session must hold a boxed int under Lic_Scope, because the value is unboxed
            // directly.
            int Scope = (int)Session[SessionKeys.Lic_Scope];
            if (LicenseInfo == null)
            {
                //step 2: validate for Policy feature
                string ErrorMessageFormat = CheckLicense(Session[SessionKeys.LicensePath]);

                // Assigning the result of IsNullOrEmpty inside this branch always yields false, so
                // a licence error disables both New Policy and Import, while no error leaves them
                // as they are.
                if (!string.IsNullOrEmpty(ErrorMessageFormat))
                    radMenuNewPolicy.Enabled = rauImportPolicy.Enabled = string.IsNullOrEmpty(ErrorMessageFormat);

                // The licence scope maps to a list of functional modes; without SelfService the
                // page is left for the disabled-feature page.
                List<FunctionalMode> lstFuncModeInfo = GeneralSettings.GetLicenseFeatureType(Scope);
                if (!lstFuncModeInfo.Contains(FunctionalMode.SelfService))
                    Response.Redirect(Constants.SelfServiceDisabledURL);
            }
            else if (LicenseInfo.ContainsKey(LicenseFeatureTypes.Policy))
            {
                // Only a correct or about-to-expire Policy licence enables creating policies; any
                // other status disables it.
                radMenuNewPolicy.Enabled =
                    (LicenseInfo[LicenseFeatureTypes.Policy] == LicenseStatus.Correct ||
                    LicenseInfo[LicenseFeatureTypes.Policy] == LicenseStatus.AboutToExpired);

                // Import follows the same licence rule as New Policy.
                rauImportPolicy.Enabled = radMenuNewPolicy.Enabled;
            }
            else
                Response.Redirect(Constants.NoPoliciesASPXURL);

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        
        private void Redirect()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // Saved before the redirect because Response.Redirect ends the request and nothing
            // after it runs.
            Session[SessionKeys.LastBrowserPage] = Request.Url.PathAndQuery;

            if (Constants.isDebugEnabled)
                Tracer.LogExit();

            Response.Redirect(Constants.LoginASPXURL);
        }

       
        private void PopulatePolicies()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // An empty scope leaves the grid unbound instead of failing.
            object domain = Session[SessionKeys.scope];
            if (domain != null)
            {
                //Initial the content of the list box
                RadGrid1.DataSource = GetListOfPoliciesAsDataTable(domain.ToString());
                RadGrid1.DataBind();
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }


        private DataTable GetListOfPoliciesAsDataTable(string scope)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(scope);

            DataTable dt = new DataTable();

            //add column name
            DataColumn colName = new DataColumn("Policy");
            dt.Columns.Add(colName);

            //add column name
            DataColumn colRank = new DataColumn("Rank", typeof(int));
            // Typed as int so the sort below is numeric: ranks 2 and 10 sort as 2, 10, while as
            // text "10" would come before "2".
            dt.Columns.Add(colRank);

            //add column name
            DataColumn colApplyTo = new DataColumn("ApplyTo");
            dt.Columns.Add(colApplyTo);

            //add column name
            DataColumn colPolicyID = new DataColumn("policyID");
            dt.Columns.Add(colPolicyID);

            //add column name
            DataColumn colEnableSQ = new DataColumn("EnableSQ");
            dt.Columns.Add(colEnableSQ);

            //add column name
            DataColumn colEnableMQ = new DataColumn("EnableMQ");
            dt.Columns.Add(colEnableMQ);



            SecureString securePwd = (SecureString)Session[SessionKeys.password];
            // The remote calls take the password as plain text, so it is taken out of the
            // SecureString for each request.
            string pwd = SecureStringUtil.GetPasswordStringFromSecureString(securePwd);
            IUserManagement IUM = (IUserManagement)Session[SessionKeys.oIUM];
            string xmlAllPolicies = IUM.GetAllSelfServicePoliciesSettingXML(scope, Session[SessionKeys.adminAcc].ToString(), Session[SessionKeys.adminDomain].ToString(), pwd);


            //Because the first concern is that each self-service policy has no key, we can't access it directly. Thus, we need to save each child node
            //in a dictionary first with its Key is its name(take it for granted)
            Dictionary<string, string> dictPolicy = SelfServicePolicySettings.DictionaryOfResetPolicy(xmlAllPolicies);

            // Each entry is one policy: the key is its name and the value its XML.
            foreach (KeyValuePair<string, string> pair in dictPolicy)
            {
                DataRow row = dt.NewRow();
                SelfServicePolicySettings tempObj = SelfServicePolicySettings.GetClassFromXElement(pair.Value);

                row["Policy"] = pair.Key;
                // The grid keeps the name twice, once for display and once as the row's ID.
                row["policyID"] = pair.Key;
                row["Rank"] = tempObj.Rank;
                // utilizers holds the policy's target list as XML, which GetApplyTo turns into
                // readable names.
                row["ApplyTo"] = GetApplyTo(tempObj.utilizers);
                row["EnableSQ"] = tempObj.enableSecurityQuestions;
                row["EnableMQ"] = tempObj.enableMobileCodeVerification;

                dt.Rows.Add(row);
            }

            // Sorting the view and copying it with ToTable gives a table whose rows are in rank
            // order, which the row-position lookups in GetPolicyNameOfARow depend on.
            dt.DefaultView.Sort = "Rank";
            dt = dt.DefaultView.ToTable();

            // The virtual count equals the real row count, so the grid's paging sees every policy.
            RadGrid1.VirtualItemCount = dt.Rows.Count;

            if (Constants.isDebugEnabled)
                Tracer.LogExit();

            return dt;
        }

        private string GetApplyTo(string policyXElement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(policyXElement);

            List<string> lstApplyTo = new List<string>();

            IUserManagement IUM = (IUserManagement)Session[SessionKeys.oIUM];
            // dicPolicy maps each scope type to the GUIDs it targets.
            Policy policy = Policy.GetClassFromXElementString(policyXElement);

            foreach (KeyValuePair<ScopeType, List<string>> pair in policy.dicPolicy)
            {
                switch (pair.Key)
                {
                    // OU, user and group GUIDs are resolved to account names; sites, standalone
                    // connectors and domains go through GetNameFromGUIDs, and any other scope type
                    // is skipped.
                    case ScopeType.OU:
                        lstApplyTo.AddRange(IUM.GetSamAccountNamesFromGuids(pair.Value));
                        break;

                    case ScopeType.User:
                    case ScopeType.Group:
                        lstApplyTo.AddRange(IUM.GetSamAccountNamesFromGuids(pair.Value));
                        break;

                    case ScopeType.ADSiteOrStandaloneConnector:
                        lstApplyTo.AddRange(IUM.GetNameFromGUIDs(pair.Value));
                        break;

                    case ScopeType.Domain:
                        lstApplyTo.AddRange(IUM.GetNameFromGUIDs(pair.Value));
                        break;
                }

            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit(String.Join(":", lstApplyTo.ToArray()));

            // For example, an OU resolving to Sales followed by a group resolving to Admins gives
            // "Sales:Admins", in the order dicPolicy enumerates.
            return String.Join(":", lstApplyTo.ToArray());
        }


        protected void imgMoveDown_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            ImageButton img = (ImageButton)sender;

            // CommandArgument is the row's 1-based position; Convert.ToInt16 throws on text that
            // is not a number or falls outside the Int16 range.
            int choosedRow = Convert.ToInt16(img.CommandArgument);
            if (Constants.isDebugEnabled)
                Tracer.Log("choosedRow:" + choosedRow.ToString());

            //Command Argument is the current position of row
            //Exchange current row with the next row
            ExchangeRanks(choosedRow, ++choosedRow);

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }


        protected void imgMoveUp_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            ImageButton img = (ImageButton)sender;

            int choosedRow = Convert.ToInt16(img.CommandArgument);
            if (Constants.isDebugEnabled)
                Tracer.Log("choosedRow:" + choosedRow.ToString());

            //Command Argument is the current position of row
            if (choosedRow == 0)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogExit("Rowindex was changed into:" + choosedRow);
                return;
            }

            //Exchange current row with the previous row
            ExchangeRanks(choosedRow, --choosedRow);

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        protected void onCheckChanged_cbSQE(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            CheckBox cb = (CheckBox)sender;

            // The checkbox carries the policy name in a custom attribute, and the stored XML for
            // that name is loaded fresh before it is changed.
            string policyName = cb.Attributes[AttributeKeys.policyName];
            IUserManagement IUM = (IUserManagement)Session[SessionKeys.oIUM];
            string UpdatedPolicyXml = IUM.GetSelfServiceSettingsXML(policyName, Session[SessionKeys.scope].ToString());

            SelfServicePolicySettings settings = SelfServicePolicySettings.GetClassFromXElement(UpdatedPolicyXml);
            // The value is saved when mobile verification is on, or when the box is being checked.
            // The only case that is not saved is switching questions off while mobile verification
            // is off, which would leave neither method enabled.
            if (settings.enableMobileCodeVerification || (!settings.enableMobileCodeVerification && cb.Checked))
            {
                SecureString securePwd = (SecureString)Session[SessionKeys.password];
                string pwd = SecureStringUtil.GetPasswordStringFromSecureString(securePwd);

                // Only the security-questions flag is changed; all other fields are written back
                // as they were read.
                settings.enableSecurityQuestions = cb.Checked;
                UpdatedPolicyXml = SelfServicePolicySettings.GetXElementFromClass(settings).ToString();
                IUM.SaveSelfServiceSettings(policyName,
                    UpdatedPolicyXml,
                    Session[SessionKeys.scope].ToString(),
                    Session[SessionKeys.adminAcc].ToString(),
                    pwd,
                    Session[SessionKeys.adminDomain].ToString());

                panelResult.Visible = true;

                panelResult.CssClass = SuccessfulResultPanelClass;
                lbResult.Text = GetLocalResourceObject("enableSQMessage").ToString();

            }
            else if (settings.enableMobileCodeVerification || settings.enableSecurityQuestions)
            {
                panelResult.Visible = true;

                panelResult.CssClass = WarnningMessagePanelClass;
                cb.Checked = true;
                lbResult.Text = GetLocalResourceObject("WarningForUnenablingSQFeature").ToString();
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit();

            return;
        }

        private void ExchangeRanks(int choosedRow, int prevOrNextRow)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(choosedRow, prevOrNextRow);

            object domain = Session[SessionKeys.scope];
            if (domain == null)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogExit("No scope is chosen");

                return;
            }

            // The two names come from the grid's current rows, so the grid must still be in the
            // rank order of its last bind.
            string PolicyNameForChoosedRow = GetPolicyNameOfARow(choosedRow);
            string PolicyNameForPrevRow = GetPolicyNameOfARow(prevOrNextRow);
            // An empty name means a position off either end of the grid, and then the ranks stay
            // as they are.
            if (!String.IsNullOrEmpty(PolicyNameForChoosedRow) && !String.IsNullOrEmpty(PolicyNameForPrevRow))
            {
                SecureString securePwd = (SecureString)Session[SessionKeys.password];
                string pwd = SecureStringUtil.GetPasswordStringFromSecureString(securePwd);

                IUserManagement IUM = (IUserManagement)Session[SessionKeys.oIUM];
                // The service swaps the stored ranks of the two named policies.
                IUM.ExchangeRankOfSelfServicePolicies(domain.ToString(),
                    PolicyNameForChoosedRow, PolicyNameForPrevRow,
                    Session[SessionKeys.adminAcc].ToString(), pwd, Session[SessionKeys.adminDomain].ToString());

                // Rebinding shows the new order and keeps row positions in step with the stored
                // ranks for the next move.
                PopulatePolicies();
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        private void ExportFile(string filePath)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(filePath);

            FileInfo fileInfo = new FileInfo(filePath);
            // A path that does not exist produces no response content.
            if (fileInfo.Exists == true)
            {
                Response.ClearContent();
                // The attachment header makes the browser save the file under its name, and the
                // length lets it show progress.
                Response.AddHeader("Content-Disposition", @"attachment; filename=" + fileInfo.Name);
                Response.AddHeader("Content-Length", fileInfo.Length.ToString());
                Response.ContentType = "application/octet-stream";
                Response.TransmitFile(fileInfo.FullName);
                Response.Flush();
                Response.Close();

                // The temporary export file is deleted once the response has been flushed and
                // closed, so each export writes a new file.
                if (File.Exists(fileInfo.FullName))
                    File.Delete(fileInfo.FullName);
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }


        private string CreateATempXMLFilePath(string policyName, bool exportTarget)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(policyName);

            string TempXMLFilePath = String.Empty;

            object scope = Session[SessionKeys.scope];
            if (scope != null)
            {
                IUserManagement IUM = (IUserManagement)Session[SessionKeys.oIUM];
                string xmlPolicyConfig = IUM.GetSelfServiceSettingsXML(policyName, scope.ToString());
                if (!String.IsNullOrEmpty(xmlPolicyConfig))
                {
                    // When targets are not exported, utilizers is cleared, so the file carries the
                    // policy settings without the accounts, groups or OUs it applies to.
                    if (!exportTarget)
                    {
                        SelfServicePolicySettings objPolicy = SelfServicePolicySettings.GetClassFromXElement(xmlPolicyConfig);
                        objPolicy.utilizers = string.Empty;
                        xmlPolicyConfig = SelfServicePolicySettings.GetXElementFromClass(objPolicy);
                    }

                    string candidatePath = Path.Combine(Constants.TempXMLPath, policyName + Constants.XMLFileExtenstion);
                    // The name comes from the Ajax argument; a name such as "..\x" resolves
                    // outside TempXMLPath, so no file is written and the empty path is returned.
                    if (IsInsideFolder(Constants.TempXMLPath, candidatePath))
                    {
                        TempXMLFilePath = candidatePath;
                        System.Xml.Linq.XElement xElement = System.Xml.Linq.XElement.Parse(xmlPolicyConfig);
                        // An existing file of the same name in the temporary folder is
                        // overwritten.
                        xElement.Save(TempXMLFilePath);
                    }
                }
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit(TempXMLFilePath);

            return TempXMLFilePath;
        }

        private static bool IsInsideFolder(string baseFolder, string path)
        {
            // An empty base folder means the current directory, and GetFullPath resolves "." and
            // ".." segments before the comparison.
            string fullBase = Path.GetFullPath(String.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            // The trailing separator stops a sibling folder from matching: with base "C:\Temp",
            // "C:\TempOther\a.xml" does not start with "C:\Temp\" and is rejected.
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                fullBase += Path.DirectorySeparatorChar;
            // The comparison ignores case, so the same folder written with different letter case
            // still matches.
            return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        private string GetPolicyNameOfARow(int rowIndex)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(rowIndex);

            string PolicyName = String.Empty;
            try
            {
                // Positions are 1-based, so position 1 reads grid item 0. The name is the text of
                // the lbPolicyName hyperlink in the second cell.
                Control PolicyNameControl = RadGrid1.MasterTableView.Items[rowIndex - 1].Cells[1].FindControl("lbPolicyName");
                if (PolicyNameControl is HyperLink)
                {
                    HyperLink lnkPolicy = (HyperLink)PolicyNameControl;
                    PolicyName = lnkPolicy.Text;
                }
            }
            catch (Exception ex)
            {
                // An out-of-range position throws here, and it is only traced, so callers receive
                // an empty name rather than an exception.
                if (Constants.isDebugEnabled)
                    Tracer.LogException(ex);
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit(PolicyName);

            return PolicyName;
        }

        private Dictionary<string, string> AssignRankForEachPolicy(Dictionary<string, string> servicePolicy)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            Dictionary<string, string> newDict = new Dictionary<string, string>();
            // Ranks restart at 1 and rise by one per policy in the dictionary's enumeration order,
            // so any gaps are closed: three remaining policies get 1, 2 and 3.
            int rank = 1;

            foreach (KeyValuePair<string, string> pair in servicePolicy)
            {
                SelfServicePolicySettings policySetting = SelfServicePolicySettings.GetClassFromXElement(pair.Value);
                policySetting.Rank = rank;

                // Keys are copied unchanged; only the Rank inside each policy's XML is rewritten.
                newDict.Add(pair.Key, SelfServicePolicySettings.GetXElementFromClass(policySetting).ToString());
                rank++;
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit(newDict.Count);

            return newDict;
        }

        protected void ImportFile()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // GetFileName drops any folders in the uploaded name, so only the bare file name is
            // joined to the dynamic path, and an earlier upload with the same name is overwritten.
            string selectedFilePath = Constants.GetDynamicPath(Path.GetFileName(rauImportPolicy.UploadedFiles[0].FileName));
            rauImportPolicy.UploadedFiles[0].SaveAs(selectedFilePath);

            string ftype = Path.GetExtension(selectedFilePath);
            // The imported policy takes its name from the file name: "Sales.xml" creates a policy
            // called Sales.
            string policyNameOfImportedFile = Path.GetFileNameWithoutExtension(selectedFilePath);
            // The extension is lower-cased before comparing, so ".XML" and ".xml" are handled
            // alike. Files with any other extension are ignored with no message.
            ftype = ftype.ToLower();
            if (ftype.Equals(Constants.XMLFileExtenstion))
            {
                System.Xml.Linq.XElement xELementOfImportedFile;
                System.Xml.XmlReaderSettings readerSettings = new System.Xml.XmlReaderSettings();
                // DTDs are refused and the resolver is removed, so the file cannot make the parser
                // load external entities or other files.
                readerSettings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(selectedFilePath, readerSettings))
                    xELementOfImportedFile = System.Xml.Linq.XElement.Load(reader);
                object scope = Session[SessionKeys.scope];

                SecureString securePwd = (SecureString)Session[SessionKeys.password];
                string pwd = SecureStringUtil.GetPasswordStringFromSecureString(securePwd);

                if (scope != null)
                {
                    panelResult.Visible = true;

                    IUserManagement IUM = (IUserManagement)Session[SessionKeys.oIUM];
                    // A false result is read as a policy of that name already existing, and
                    // nothing else is changed.
                    if (!IUM.AddSelfServiceSettings(policyNameOfImportedFile, xELementOfImportedFile.ToString(), scope.ToString(),
                        Session[SessionKeys.adminAcc].ToString(), Session[SessionKeys.adminDomain].ToString(),
                        pwd))
                    {
                        panelResult.CssClass = ErrorMessagePanelClass;
                        lbResult.Text = GetGlobalResourceObject("ExceptionsCollection", "ErrorPolicy_AlreadyExisted").ToString();

                        if (Constants.isDebugEnabled)
                            Tracer.LogExit(lbResult.Text);

                        return;
                    }
                    IUM.GetAllSelfServicePoliciesSettingXML((string)scope, Session[SessionKeys.adminAcc].ToString(), Session[SessionKeys.adminDomain].ToString(), pwd);

                    // Rebinding shows the imported policy in its rank position.
                    PopulatePolicies();

                    panelResult.CssClass = SuccessfulResultPanelClass;
                    lbResult.Text = String.Format("Ok! \"{0}\" is imported successfully", policyNameOfImportedFile);
                }
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }


        protected void cbReenroll_CheckedChanged(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(Session[SessionKeys.domain].ToString());

            IUserManagement IUM = (IUserManagement)Session[SessionKeys.oIUM];
            // The whole general settings element is read, one flag is changed, and all of it is
            // saved again.
            string xmlGenSettings = IUM.GetGeneralSettingsXML(Session[SessionKeys.domain].ToString());

            SecureString securePwd = (SecureString)Session[SessionKeys.password];
            string pwd = SecureStringUtil.GetPasswordStringFromSecureString(securePwd);

            GeneralSettings objGenSettings = GeneralSettings.GetClassFromXElement(xmlGenSettings);
            objGenSettings.EnableReenroll = cbReenroll.Checked;

            if (Constants.isDebugEnabled)
                Tracer.Log("Enable feature for Network Administrator to reenroll IDV result for selected users, cbReenroll.Checked:", cbReenroll.Checked);

            // The argument order here is password then admin domain, which matches the save
            // signature. In UserManagement the stored installation date replaces whatever date
            // this XML carries.
            IUM.SaveGeneralSettingsXml(GeneralSettings.GetXElemetFromClass(objGenSettings), Session[SessionKeys.domain].ToString(),
                Session[SessionKeys.adminAcc].ToString(), pwd, Session[SessionKeys.adminDomain].ToString());

            panelResult.Visible = true;
            panelResult.CssClass = SuccessfulResultPanelClass;
            lbResult.Text = GetLocalResourceObject("SaveSuccessfullyMsg").ToString();

            if (Constants.isDebugEnabled)
                Tracer.LogExit("saved successfully");
        }

        #endregion

        #region Menu Actions

        protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
        {
            // The argument starts with an action prefix. For export it splits on ';' into prefix,
            // policy name and "true" or "false" for keeping targets; Boolean.Parse throws on any
            // other value.
            if (e.Argument.StartsWith(AjaxMenu.Argument_Export))
            {
                string[] splittedWords = e.Argument.Split(';');
                ExportFile(CreateATempXMLFilePath(splittedWords[1], Boolean.Parse(splittedWords[2])));
            }
            else if (e.Argument.StartsWith(AjaxMenu.Argument_History))
            {
                // Everything after the history prefix is passed to the login history page as the
                // Scope query value.
                Response.Redirect(String.Format(@"./LoginHistory.aspx?Scope={0}", e.Argument.Replace(AjaxMenu.Argument_History, String.Empty)));
            }
            else if (e.Argument.StartsWith(AjaxMenu.Argument_Import) && rauImportPolicy.UploadedFiles.Count > 0 && rauImportPolicy.Enabled)
            {
                ImportFile();
            }
        }

        #endregion

        #region import function

        /// <summary>
        /// The import itself is started from the Ajax request handler through ImportFile, not from
        /// this upload event.
        /// </summary>
        protected void rauImportPolicy_FileUploaded(object sender, FileUploadedEventArgs e)
        {

        }
        #endregion


        #region Grid Actions


        protected void imgDelete_Click(object sender, ImageClickEventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            ImageButton img = (ImageButton)sender;

            // CommandArgument on the delete button is the policy name, which is used as the
            // dictionary key.
            IUserManagement IUM = (IUserManagement)Session[SessionKeys.oIUM];
            object domain = Session[SessionKeys.scope];


            if (Constants.isDebugEnabled)
                Tracer.Log(img.CommandArgument);

            if (domain != null)
            {
                SecureString securePwd = (SecureString)Session[SessionKeys.password];
                string pwd = SecureStringUtil.GetPasswordStringFromSecureString(securePwd);

                string panelMessageCssClass = WarnningMessagePanelClass;
                string operationResultMessage = String.Empty;

                //We aslo get ordered(by rank) list of self-update policies
                string xmlAllPolicies = IUM.GetAllSelfServicePoliciesSettingXML(domain.ToString(), Session[SessionKeys.adminAcc].ToString(), Session[SessionKeys.adminDomain].ToString(), pwd);



                //Because the first concern is that each self-update policy has no key, we can't access it directly. Thus, we need to save each child node
                //in a dictionary first with its Key is its name(take it for granted)
                Dictionary<string, string> dictServicePolicies = SelfServicePolicySettings.DictionaryOfResetPolicy(xmlAllPolicies);

                //Remove the chosen policy from the dictionary
                dictServicePolicies.Remove(img.CommandArgument);

                //Assign new rank for each policy after removing the chosen policy
                Dictionary<string, string> newDictPolicy = AssignRankForEachPolicy(dictServicePolicies);

                // Deleting the last policy leaves an empty dictionary, so nothing is saved and the
                // policy stays. A name that is not in the dictionary changes nothing, but the
                // remaining policies are still reranked and saved.
                if (newDictPolicy.Count > 0)
                {
                    // The whole set is written back as one [name]xml string, replacing the stored
                    // one with the renumbered ranks.
                    IUM.SaveAllSelfServiceSettings(SelfServicePolicySettings.GetStringFromDictOfResetPolicy(newDictPolicy),
                        domain.ToString(),
                        Session[SessionKeys.adminAcc].ToString(),
                        pwd,
                        Session[SessionKeys.adminDomain].ToString());

                    //Show message
                    panelResult.CssClass = SuccessfulResultPanelClass;
                    panelResult.Visible = true;
                    lbResult.Text = String.Format("The \"{0}\" has been removed successfully", img.CommandArgument);
                }
                else
                {
                    panelResult.CssClass = WarnningMessagePanelClass;
                    panelResult.Visible = true;
                    operationResultMessage = "You can\'t remove this policy, because you must have at least one policy in self-service settings.";
                    lbResult.Text = operationResultMessage;
                }
            }

            // The grid is rebound whatever the outcome; with no scope PopulatePolicies does
            // nothing.
            PopulatePolicies();
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        #endregion

        #region Combo box action

        protected void cmbSelfUpdate_SelectedIndexChanged(object sender, EventArgs e)
        {
            RadComboBox policyComboLayout = (RadComboBox)sender;
            // The combo box keeps the name of its policy in its tooltip.
            string policyName = policyComboLayout.ToolTip;

            IUserManagement IUM = (IUserManagement)Session[SessionKeys.oIUM];
            string xmlSavedPolicy = IUM.GetSelfServiceSettingsXML(policyName, Session[SessionKeys.scope].ToString());
            SelfServicePolicySettings policy = SelfServicePolicySettings.GetClassFromXElement(xmlSavedPolicy);

            // GetDatas puts "default" first, and choosing index 0 stores an empty layout instead
            // of that word; any other item stores the selected layout name.
            if (policyComboLayout.SelectedIndex != 0)
                policy.layout = policyComboLayout.SelectedValue;
            else
                policy.layout = String.Empty;

            SecureString securePwd = (SecureString)Session[SessionKeys.password];
            string pwd = SecureStringUtil.GetPasswordStringFromSecureString(securePwd);
            xmlSavedPolicy = SelfServicePolicySettings.GetXElementFromClass(policy).ToString();

            IUM.SaveSelfServiceSettings(policyName, xmlSavedPolicy, Session[SessionKeys.scope].ToString(),
                Session[SessionKeys.adminAcc].ToString(), pwd, Session[SessionKeys.adminDomain].ToString());

            panelResult.CssClass = SuccessfulResultPanelClass;
            panelResult.Visible = true;
            lbResult.Text = GetLocalResourceObject("LayoutMessage").ToString();

            PopulatePolicies();

            if (Constants.isDebugEnabled)
                Tracer.LogExit("Layout was saved successfully");
        }

        /// <summary>
        /// Returns "default" followed by the name of each stored self-update layout, for example
        /// "default", "Layout1", "Layout2".
        /// </summary>
        public List<string> GetDatas()
        {

            List<string> resultList = new List<string>();
            resultList.Add("default");
            //Because the method will be referenced before "Page_Load" method is executed, we need to initial these objects here.
            SecureString securePwd = (SecureString)Session[SessionKeys.password];
            string pwd = SecureStringUtil.GetPasswordStringFromSecureString(securePwd);
            IUserManagement IUM = (IUserManagement)Session[SessionKeys.oIUM];
            string xmlSavedPolicies = IUM.GetAllSelfUpdateSettingXML(Session[SessionKeys.scope].ToString(), Session[SessionKeys.adminAcc].ToString(), Session[SessionKeys.adminDomain].ToString(), pwd);
            // The layouts use the same [name]xml form as the policies, so the policy parser splits
            // them into names too.
            Dictionary<string, string> DictSavedPolicies = SelfServicePolicySettings.DictionaryOfResetPolicy(xmlSavedPolicies);
            foreach (KeyValuePair<string, string> pair in DictSavedPolicies)
                resultList.Add(pair.Key);


            return resultList;
        }
        #endregion



    }
}
