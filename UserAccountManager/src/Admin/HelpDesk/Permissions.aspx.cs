/*
 * Code-behind for a grid that edits help-desk permission mappings, each pairing a set of help-desk
 * administrators with a set of managed directory objects. The working copy is a DataTable held in
 * session: LoadPermissions fills it from the stored help-desk settings, grid insert, update and
 * delete commands change it in place, NeedDataSource binds the grid to it, and Save writes its raw
 * columns back into the settings. Each row holds two HTML display columns built by LoadRowContent
 * and two raw columns of semicolon-separated identifiers, and the code reads these four columns by
 * position. Page_Load runs first in each request; it turns away requests without a session user
 * and sets the userManagement field that row building needs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ElreVan.ElreVanSystem.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using ElreVan.Utilities;
using System.Security;
using Telerik.Web.UI;
using System.Linq;

namespace UserAccountManager.Admin.HelpDesk
{
    public partial class Permissions : Basic
    {
        public enum ObjectType
        {
            Group,
            User
        }

        /// <summary>
        /// Set from session on every Page_Load, so LoadRowContent can use it from later event
        /// handlers in the same request.
        /// </summary>
        IUserManagement userManagement;      

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(Request.Url.ToString());
            // A request with no Referer header, such as a URL opened directly, goes to the login
            // page; Response.Redirect ends the response, so nothing below runs for it.
            if (null == Request.UrlReferrer)
                this.Redirect();
            // A missing user name means the session expired or was never signed in, and the login
            // redirect also ends the request.
            if (Session[SessionVariables.UserName] == null)
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("NULL SESSION.");
                Redirect();
            }

            userManagement = (IUserManagement)Session[SessionVariables.UserManagement];

            // Only reached when a user name is in session, because both checks above end the
            // request otherwise.
            if (Constants.isDebugEnabled) Tracer.LogEntrace("UserName : ", Session[SessionVariables.UserName].ToString());

            // On the first GET, the session table is cleared before LoadPermissions so a table
            // left over from an earlier visit is not shown. Postbacks keep the edited table.
            if (!Page.IsPostBack)
            {
                panelResult.Visible = false;
                Session[SessionVariables.HelpDeskPermissions] = null;
                LoadPermissions();
                ValidateLicense();
            }
           
            (Master as UserAccountManager.Admin.HelpDesk.HelpDesk).SelectedPage = 0;
            if (Constants.isDebugEnabled)
                Tracer.LogExit(Request.Url.ToString());
        }
        /// <summary>
        /// Enables Save only when the help-desk feature is licensed. Without the HELPDESK feature
        /// the user is sent to the migration page.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ValidateLicense()
        {

            Dictionary<LicenseFeatureTypes, LicenseStatus> _validLicenseFeatures = (System.Collections.Generic.Dictionary<UserPasswordSelfServiceCommon.LicenseFeatureTypes, UserPasswordSelfServiceCommon.LicenseStatus>)Session[Session_Keys.session_ValidLicenseFeatures];
            int _licenseFeatureValue = (int)Session[Session_Keys.session_licFeatureVal];

            // No validated feature list in session, so the functional modes are derived from the
            // numeric feature value stored in session.
            if (_validLicenseFeatures == null)
            {/* License Not Validated */
                List<FunctionalMode> lstFunctionalMode = GeneralSettings.GetLicenseFeatureType(_licenseFeatureValue);

                if (!lstFunctionalMode.Contains(FunctionalMode.HelpDesk))
                    Response.Redirect("~/LicenseExpired.aspx");

                // CheckLicense returns a message when there is a license problem; an empty or null
                // message means the license is usable.
                string Message = CheckLicense(Session[SessionVariables.UserType]);

                this.btnSave.Enabled = String.IsNullOrEmpty(Message);
            }
            else
            {/* License Validated */
                // With a validated list, Save is enabled only for the InUse and OK statuses; any
                // other status leaves the button disabled.
                if (_validLicenseFeatures.ContainsKey(LicenseFeatureTypes.HelpDesk))
                    this.btnSave.Enabled = _validLicenseFeatures[LicenseFeatureTypes.HelpDesk] == LicenseStatus.InUse ||
                        _validLicenseFeatures[LicenseFeatureTypes.HelpDesk] == LicenseStatus.OK;
                else
                    Response.Redirect("~/LicenseExpired.aspx");
            }
        }

        /// <summary>
        /// Clears the session first and then stores the current path and query under the Url key;
        /// in the reverse order the clear would erase the stored path.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Redirect()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            Session.Clear();
            Session[SessionVariables.Url] = Request.Url.PathAndQuery;
            if (Constants.isDebugEnabled)
                Tracer.Log("URL : ");
            if (Constants.isDebugEnabled)
                Tracer.Log("session cleared, redirecting to login page.");
            Response.Redirect("~/HelpDeskLogin.aspx");
        }

        /// <summary>
        /// Builds a four-column table from the grid items currently rendered, reading cell text by
        /// column name and not from the session table.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DataTable GetPermissions()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            DataTable permisionTable = new DataTable();
            permisionTable.Columns.Add("Helpdesk Admins (SamAccountName)");
            permisionTable.Columns.Add("Managed Objects (SamAccountName)");
            permisionTable.Columns.Add("CompleteHelpdeskAdmins");
            permisionTable.Columns.Add("CompleteManagedObjects");

            foreach (GridDataItem item in radGridPermission.Items)
            {
                List<string> row = new System.Collections.Generic.List<string>();
                row.Add(((GridEditableItem)item)["Helpdesk Admins (SamAccountName)"].Text);
                row.Add(((GridEditableItem)item)["Managed Objects (SamAccountName)"].Text);
                row.Add(((GridEditableItem)item)["CompleteHelpdeskAdmins"].Text);
                row.Add(((GridEditableItem)item)["CompleteManagedObjects"].Text);
                permisionTable.Rows.Add(row.ToArray());
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(permisionTable.Rows.Count);
            return permisionTable;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddPermission()
        {
        }

        /// <summary>
        /// Rebuilds the session table from the saved help-desk settings of the help-desk object in
        /// session. The table must be stored in session before Rebind, because Rebind raises
        /// NeedDataSource, which reads it from there. When no help-desk object is in session, the
        /// table and the grid are left unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadPermissions()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            IHelpDeskManagement helpdeskManagement = (IHelpDeskManagement)Session[SessionVariables.HelpDeskManagement];
            IUserManagement userManagement = (IUserManagement)Session[SessionVariables.UserManagement];
            object helpDeskObject = Session[SessionVariables.HelpDeskObject];
            if (helpDeskObject != null)
            {
                DataTable permisionTable = new DataTable();
                HelpDeskSettings objHelpdeskSettings = HelpDeskSettings.LoadSettings(helpdeskManagement.GetHelpDeskSettingsXml(helpDeskObject.ToString()));
                permisionTable.Columns.Add("Helpdesk Admins (SamAccountName)");
                permisionTable.Columns.Add("Managed Objects (SamAccountName)");
                permisionTable.Columns.Add("CompleteHelpdeskAdmins");
                permisionTable.Columns.Add("CompleteManagedObjects");

                // Each stored permission is a key of administrator identifiers and a value of
                // managed-object identifiers, and each becomes one grid row.
                foreach (KeyValuePair<string, string> tempDictObj in objHelpdeskSettings.permissions)
                { 
                    // helpdesk admins need to be stored in one single string (this may include both users and groups
                    string[] row = LoadRowContent(tempDictObj.Key, tempDictObj.Value);
                    permisionTable.Rows.Add(row);
                }

                Session[SessionVariables.HelpDeskPermissions] = permisionTable;
                radGridPermission.Rebind();

            }
            if (Constants.isDebugEnabled) Tracer.LogExit(radGridPermission.Items.Count);

        }

        /// <summary>
        /// Returns one row in column order: admin display HTML, managed-object display HTML, raw
        /// admin identifiers, raw managed identifiers. btnSave_Click reads indexes 2 and 3, so this
        /// order must match the columns added in LoadPermissions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string[] LoadRowContent(string helpDeskAdmins, string managedObjects)
        {
            string strHelpDeskAdmins = string.Empty;
            // A semicolon marks a list, handled by GetSamAccNamefromGuid. On .NET Framework,
            // Contains with a char argument binds to LINQ's Enumerable.Contains over the
            // characters.
            if (helpDeskAdmins.Contains(';'))
                strHelpDeskAdmins = GetSamAccNamefromGuid(helpDeskAdmins);
            else
            {
                // The lookup result is split on semicolons. The part before the first one is the
                // text shown, and the part after it names the PNG icon. For example,
                // "Admins;Group" renders as an img tag for Group.png, a space, and then Admins. An
                // empty result leaves the cell empty.
                string result = userManagement.GetObjectTypeFromGuid(helpDeskAdmins);
                if (!string.IsNullOrEmpty(result))
                {
                    string[] temp = result.Split(';');
                    string imgString = string.Format("<img border=\"0\" src=\"../../App_Themes/CollapsibleTile/images/{0}.png\" alt=\"\" style=\"vertical-align: middle\" class=\"RadUpload_Remove\"/>", temp[1]);
                    strHelpDeskAdmins = string.Format("{0} {1}", imgString, temp[0]);
                }

            }
            string strMangedObjectAdmins = string.Empty;
            if (managedObjects.Contains(';'))
                strMangedObjectAdmins = GetSamAccNamefromGuid(managedObjects);
            else
            {
                string result = userManagement.GetObjectTypeFromGuid(managedObjects);
                if (!string.IsNullOrEmpty(result))
                {
                    string[] temp = result.Split(';');
                    string imgString = string.Format("<img border=\"0\" src=\"../../App_Themes/CollapsibleTile/images/{0}.png\" alt=\"\" style=\"vertical-align: middle\" class=\"RadUpload_Remove\"/>", temp[1]);
                    strMangedObjectAdmins = string.Format("{0} {1}", imgString, temp[0]);
                }

            }
            string[] row = new string[] { strHelpDeskAdmins, strMangedObjectAdmins, helpDeskAdmins, managedObjects };
            return row;
        }

        /// <summary>
        /// Resolves each semicolon-separated identifier and joins the rendered entries with two
        /// line breaks. Unresolved identifiers are dropped, so with two identifiers of which one
        /// fails, the result is one entry with no separator.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetSamAccNamefromGuid(string guids)
        {
            // Uses the session's user management object instead of the field, so it does not
            // depend on Page_Load having set the field.
            IUserManagement userManagement = (IUserManagement)Session[SessionVariables.UserManagement];
            List<string> accountNames = new List<string>();

            foreach (string guid in guids.Split(';'))
            {
                string result = userManagement.GetObjectTypeFromGuid(guid);
                if (!string.IsNullOrEmpty(result))
                {
                    string[] temp = result.Split(';');
                    string imgString = string.Format("<img border=\"0\" src=\"../../App_Themes/CollapsibleTile/images/{0}.png\" alt=\"\" style=\"vertical-align: middle\" class=\"RadUpload_Remove\"/>", temp[1]);
                    accountNames.Add(string.Format("{0} {1}", imgString, temp[0]));
                }
            }

            return string.Join("<br/><br/>", accountNames.ToArray());
        }

        /// <summary>
        /// Reloads the full settings from the store and replaces only the permissions list, so the
        /// other help-desk settings are written back unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnSave_Click(object sender, EventArgs e)
        {

            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            IHelpDeskManagement helpdeskManagement = (IHelpDeskManagement)Session[SessionVariables.HelpDeskManagement];
            object
            helpDeskObject = Session[SessionVariables.HelpDeskObject];
            if (helpDeskObject != null)
            {
                HelpDeskSettings objHelpdeskSettings = HelpDeskSettings.LoadSettings(
                    helpdeskManagement.GetHelpDeskSettingsXml(helpDeskObject.ToString()));
                DataTable permisionTable = Session[SessionVariables.HelpDeskPermissions] as DataTable;
                List<KeyValuePair<string, string>> lstHelpdeskPermissions = new List<KeyValuePair<string, string>>();

                // Only the raw identifier columns are saved. The HTML display columns exist just
                // for the grid.
                foreach (DataRow row in permisionTable.Rows)
                {
                    KeyValuePair<string, string> data = new KeyValuePair<string, string>(row.ItemArray[2].ToString(),
                        row.ItemArray[3].ToString());
                    lstHelpdeskPermissions.Add(data);
                }

                objHelpdeskSettings.permissions = lstHelpdeskPermissions;

                // The symmetric key, user name and password come from session and are passed with
                // the serialized settings XML.
                SecureString symmetricKey = (SecureString)this.Session[SessionVariables.HelpDeskSymKey];
                string symmetricKey_String = SecureStringUtil.GetPasswordStringFromSecureString(symmetricKey);
                XElement xelement = HelpDeskSettings.GetXElementFromClass(objHelpdeskSettings);

                helpdeskManagement.SaveHelpDeskSettings(
                    xelement.ToString(),
                    helpDeskObject.ToString(),
                    Session[SessionVariables.UserName].ToString(),
                    Session[SessionVariables.Password].ToString(),
                    symmetricKey_String
                    );

                // The result panel is hidden on the first load and is made visible here after a save.
                panelResult.Visible = true;
                lbResult.Text = GetLocalResourceObject("strSuccessfullySaved").ToString();
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Discards unsaved edits by rebuilding the session table from the stored settings.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            LoadPermissions();
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnOK_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            AddPermission();
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnDuCancel_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Handles client AJAX calls that start with the [AP] or [ADHOC] prefixes. Every occurrence
        /// of the text before the first semicolon followed by "|||" is removed, and the remainder
        /// goes to the picker in the first edit form that is in edit mode.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
        {
            if (e.Argument.StartsWith("[AP]") || e.Argument.StartsWith("[ADHOC]"))
            {
                GridItem[] items = this.radGridPermission.MasterTableView.GetItems(GridItemType.EditFormItem);
                foreach (GridItem item in items)
                {
                    if (item is GridEditableItem && item.IsInEditMode)
                    {
                        HelpDeskPicker helpDeskPicker = (HelpDeskPicker)(item as GridEditableItem).FindControl("helpDeskPicker");

                        helpDeskPicker.SetSelectedObjects(e.Argument.Replace(e.Argument.Split(';').ToArray()[0] + "|||", string.Empty));
                        break;
                    }
                }
            }

        }
        /// <summary>
        /// The session table and the grid must keep the same row order, because update and delete
        /// find table rows by the grid item's ItemIndex.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void radGridPermission_ItemCommand(object sender, GridCommandEventArgs e)
        {
            if (e.CommandName.Equals("RowDelete", StringComparison.InvariantCultureIgnoreCase))
            {
                DeleteItem(e);
                return;
            }
            if (e.CommandName.Equals("PerformInsert", StringComparison.InvariantCultureIgnoreCase))
            {
                GridEditableItem editedItem = e.Item as GridEditableItem;
                HelpDeskPicker helpDeskPicker = (HelpDeskPicker)editedItem.FindControl("helpDeskPicker");

                DataTable permisionTable = Session[SessionVariables.HelpDeskPermissions] as DataTable;
                // The insert is ignored when the picker has no administrators or no managed
                // objects, so a row always has both sides.
                if (string.IsNullOrEmpty(helpDeskPicker.HelpDeskAdmins) || string.IsNullOrEmpty(helpDeskPicker.ManagedObjects))
                {
                    return;
                }

                permisionTable.Rows.Add(LoadRowContent(helpDeskPicker.HelpDeskAdmins, helpDeskPicker.ManagedObjects));



                Session[SessionVariables.HelpDeskPermissions] = permisionTable;
                radGridPermission.Rebind();
            }

            if (e.CommandName.Equals("PerformUpdate", StringComparison.InvariantCultureIgnoreCase))
            {
                GridEditableItem editedItem = e.Item as GridEditableItem;
                HelpDeskPicker helpDeskPicker = (HelpDeskPicker)editedItem.FindControl("helpDeskPicker");

                DataTable permisionTable = Session[SessionVariables.HelpDeskPermissions] as DataTable;
                // An update that leaves either side empty keeps the existing row as it was.
                if (!string.IsNullOrEmpty(helpDeskPicker.HelpDeskAdmins) && !string.IsNullOrEmpty(helpDeskPicker.ManagedObjects))
                {
                    // Replacing ItemArray rewrites all four columns in place, so the display HTML
                    // is rebuilt from the new identifiers.
                    permisionTable.Rows[e.Item.ItemIndex].ItemArray = LoadRowContent(helpDeskPicker.HelpDeskAdmins, helpDeskPicker.ManagedObjects);
                    Session[SessionVariables.HelpDeskPermissions] = permisionTable;
                    radGridPermission.Rebind();

                }
            }
        }

        /// <summary>
        /// Removes the table row at the clicked item's index; the change is kept in session only
        /// until Save.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DeleteItem(GridCommandEventArgs e)
        {
            DataTable permisionTable = (DataTable)Session[SessionVariables.HelpDeskPermissions];
            permisionTable.Rows.RemoveAt(e.Item.ItemIndex);
            Session[SessionVariables.HelpDeskPermissions] = permisionTable;
            radGridPermission.Rebind();
        }

        /// <summary>
        /// The grid asks for data on each rebind, and the session table is its only source, so
        /// every edit must first be written to that table.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void radGridPermission_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
        {
            this.radGridPermission.DataSource = (DataTable)Session[SessionVariables.HelpDeskPermissions];
        }
    }
}
