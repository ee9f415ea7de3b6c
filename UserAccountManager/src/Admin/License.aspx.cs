/*
 * Runs the license administration page: it shows the installed domain and machine, lists the
 * licensed features, and edits help-desk admin and managed-object scopes for three feature types
 * in rgLicScopes. Every method reads the IUserManagement object from
 * Session["userManagementInterface"], so that entry must exist before any request reaches the
 * page. The scope rows are kept as a DataTable in Session["AppliedObjectsSource"], which is shared
 * by rgLicScopes_NeedDataSource, the AJAX handler and the apply command. Applying a scope checks
 * the picker's values, updates the cached row, rewrites the matching feature in a freshly fetched
 * license, registers that license again and rebinds both grids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ElreVan.Utilities;
using Telerik.Web.UI;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserAccountManager.Admin
{
    public partial class License : Basic
    {
        protected void Page_Load(object sender, EventArgs e)
        {            
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.ToString());

            // A missing referrer or missing user session sends the browser to login; Redirect uses
            // Response.Redirect(url), which ends the response, so the rest of the method does not
            // run.
            if (null == Request.UrlReferrer
                || Session["serviceAccountName"] == null)
                this.Redirect();
      
            panelResult.Visible = false;
            Header masterPage = (Header)this.Master;
            masterPage.SelectedPage = 6; 
            // The labels and the feature grid are filled only on the first load; on postbacks they
            // keep their values through view state.
            if (!IsPostBack)
            {
               IUserManagement accessManager = (IUserManagement)Session["userManagementInterface"];
               lblDomain.Text = accessManager.GetInstalledDomain();
               lblMachine.Text = accessManager.GetInstalledMachine();
               GetRegisteredLicense();               
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit(Request.Url.ToString());
        }

        /// <summary>
        /// Rebinds rgFeatures from the currently registered license, then stores the result of
        /// CheckLicense in Session["LicenseSettingAvailability"]; the service codes returned here
        /// are not inspected.
        /// </summary>
        private void GetRegisteredLicense()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            IUserManagement accessManager = (IUserManagement)Session["userManagementInterface"];
            ServiceCodes serviceCode;
            LicenseSettings licSettings = accessManager.GetRegisteredLicense(out serviceCode);
            rgFeatures.DataSource = GetDataSourceFromLicense(licSettings);
            rgFeatures.DataBind();

            Session["LicenseSettingAvailability"] = accessManager.CheckLicense(out serviceCode);

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        private void Redirect()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace("Session expired...");

            // Clears the whole session before writing NextPage, so the page path and query are the
            // only value left for the login step.
            Session.Clear();
            Session["NextPage"] = Request.Url.PathAndQuery;
          
            if (Constants.isDebugEnabled)
                Tracer.LogExit("Session expired...");

            Response.Redirect(HelpLinks.LINK_LOGIN); 
        }

        /// <summary>
        /// The client sends either "LoadGrid" or a picker selection that starts with the Admins or
        /// Managed type name followed by ';' and the chosen objects.
        /// </summary>
        protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
        {
            if (e.Argument.Equals("LoadGrid"))
            {
                GetRegisteredLicense();

                // Clearing the cache makes the Rebind below go through the license branch of
                // rgLicScopes_NeedDataSource, which rebuilds the rows from the license now
                // registered.
                Session["AppliedObjectsSource"] = null;
                rgLicScopes.DataSource = null;
                rgLicScopes.Rebind();
            }
            else if (e.Argument.StartsWith(HelpType.Admins.ToString()) || e.Argument.StartsWith( HelpType.Managed.ToString()))
            {
                GridItem[] editForm = rgLicScopes.MasterTableView.GetItems(GridItemType.EditFormItem);
                if (null != editForm && editForm.Length > 0)
                {
                    foreach (GridItem item in editForm)
                    {
                        GridEditFormItem eItem = item as GridEditFormItem;
                        HelpDesk.HelpDeskPicker ctrl = eItem.FindControl("HelpDeskPicker1") as HelpDesk.HelpDeskPicker;
                        if (null != ctrl)
                        {
                            // For "Admins;g1;g2", types[0] is "Admins" and removing "Admins;"
                            // leaves "g1;g2" for the picker; only the first edit form that holds a
                            // picker receives it, because of the break.
                            string[] types = e.Argument.Split(';');
                            ctrl.SetSelectedObjects(e.Argument.Replace(types.ToArray()[0] + ';', string.Empty));
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On first load, or when no cached table exists, the rows are rebuilt from the registered
        /// license, and GetAppliedObjsSource caches them; on other postbacks the cached table is
        /// reused, so rows changed by the apply command show without a new license fetch.
        /// </summary>
        protected void rgLicScopes_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
        {                        
            if (null == Session["AppliedObjectsSource"] || !this.Page.IsPostBack)
            {
                IUserManagement accessManager = (IUserManagement)Session["userManagementInterface"];
                ServiceCodes serviceCode;
                rgLicScopes.DataSource = GetAppliedObjsSource(accessManager.GetRegisteredLicense(out serviceCode));
            }
            else            
                rgLicScopes.DataSource = Session["AppliedObjectsSource"];
        }

        /// <summary>
        /// Column order matches the values built here: the feature type name, then the admin and
        /// managed display markup, then the raw admin and managed scope strings, exactly as
        /// LoadRowContent returns them.
        /// </summary>
        protected DataTable GetAppliedObjsSource(LicenseSettings licSettings)
        {
            DataTable settings = new DataTable();
            settings.Columns.Add("FeatureType");
            settings.Columns.Add("FeatureAdmin");
            settings.Columns.Add("ManagedObject");  
            settings.Columns.Add("SamAccAdmins");
            settings.Columns.Add("SamAccManaged");
            // The key on FeatureType lets Rows.Find return the existing row when the license lists
            // the same feature more than once.
            settings.PrimaryKey = new DataColumn[] { settings.Columns[0] }; 

            if (null != licSettings)
                foreach (LicenseFeatureParameters licFeature in licSettings.LicDetails)
                {
                    // Only the auditing trends, audit search alerts and inventory features get a
                    // scope row; every other feature is skipped.
                    if ((licFeature.LicFeatureType != LicenseFeatureTypes.LicAuditingTrends) &&
                        (licFeature.LicFeatureType != LicenseFeatureTypes.LicAuditSearchAlerts) &&
                        (licFeature.LicFeatureType != LicenseFeatureTypes.LicInventory))
                        continue;
                    
                    DataRow row = settings.Rows.Find(licFeature.LicFeatureType);
                    List<string> drow = new List<string>();
                    drow.Add(licFeature.LicFeatureType.ToString());
                    
                    if (row == null)
                    {
                        drow.AddRange(LoadRowContent(licFeature.AppliedScopes, licFeature.ExcludedScopes));
                        settings.Rows.Add(drow.ToArray());
                    }
                    else
                        if ((!string.IsNullOrEmpty(licFeature.ExcludedScopes)) || (!string.IsNullOrEmpty(licFeature.AppliedScopes)))
                        {
                            drow.AddRange(LoadRowContent(licFeature.AppliedScopes, licFeature.ExcludedScopes));
                            row.ItemArray = drow.ToArray();
                        }                                   
                }
            Session["AppliedObjectsSource"] = settings;

            return settings;
        }

        /// <summary>
        /// Both arguments must be non-null, because Contains is called on each; a value with ';'
        /// holds several GUIDs, while one without it is resolved as a single GUID.
        /// </summary>
        private string[] LoadRowContent(string helpDeskAdmins, string managedObjects)
        {
            IUserManagement accessManager = (IUserManagement)Session["userManagementInterface"]; 
            string adminSamAcc = string.Empty;
            string managedSamAcc = string.Empty;
            if (helpDeskAdmins.Contains(';'))
                adminSamAcc = GetSamAccNamefromGuid(helpDeskAdmins);
            else
            {
                string objectType = accessManager.GetObjectTypeFromGuid(helpDeskAdmins);
                if (!string.IsNullOrEmpty(objectType))
                {
                    // GetObjectTypeFromGuid returns "name;kind", where the kind part picks the
                    // image and the name goes into the hidden-text span; an empty lookup leaves
                    // the display value as an empty string.
                    string[] splits = objectType.Split(';');
                    string img = string.Format(HelpDeskPickerHelper.imageFormat, splits[1]);
                    adminSamAcc = string.Format(HelpDeskPickerHelper.spanHideTextFormat, img, splits[0]);
                }
            }
            if (managedObjects.Contains(';'))
                managedSamAcc = GetSamAccNamefromGuid(managedObjects);
            else
            {
                string objectType = accessManager.GetObjectTypeFromGuid(managedObjects);
                if (!string.IsNullOrEmpty(objectType))
                {
                    string[] splits = objectType.Split(';');
                    string img = string.Format(HelpDeskPickerHelper.imageFormat, splits[1]);
                    managedSamAcc = string.Format(HelpDeskPickerHelper.spanHideTextFormat, img, splits[0]);
                }

            }

            return new string[] { adminSamAcc, managedSamAcc, helpDeskAdmins, managedObjects };
        }

        /// <summary>
        /// Each GUID is resolved separately and unresolved ones are dropped; for "g1;g2", where
        /// only g1 resolves, the result is g1's span alone, with no separator.
        /// </summary>
        private string GetSamAccNamefromGuid(string guids)
        {
            IUserManagement accessManager = (IUserManagement)Session["userManagementInterface"];
            List<string> retVals = new List<string>();
            foreach (string strGuid in guids.Split(';'))
            {
                string objectType = accessManager.GetObjectTypeFromGuid(strGuid);
                if (!string.IsNullOrEmpty(objectType))
                {
                    string[] splits = objectType.Split(';');
                    string img = string.Format(HelpDeskPickerHelper.imageFormat, splits[1]);
                    retVals.Add(string.Format(HelpDeskPickerHelper.spanHideTextFormat, img, splits[0]));
                }
            } 
            return string.Join(HelpDeskPickerHelper.separatorAdminsManaged, retVals.ToArray());
        }
        
        protected void rgLicScopes_ItemCommand(object sender, GridCommandEventArgs e)
        {
            List<string> settings = new List<string>();

            // Only the "apply" command, matched without regard to case, is handled; any other
            // command passes through unchanged.
            if (e.CommandName.Equals("apply", StringComparison.InvariantCultureIgnoreCase))
            {
                var accessManager = (Session["userManagementInterface"] as IUserManagement);
                GridEditableItem item = e.Item as GridEditableItem;
                var w = item.FindControl("HelpDeskPicker1") as HelpDesk.HelpDeskPicker;

                DataTable dt = Session["AppliedObjectsSource"] as DataTable;
                // The grid's ItemIndex is used as the row index of the cached table, which relies
                // on the grid showing the rows in table order.
                settings.Add(dt.Rows[e.Item.ItemIndex][0].ToString());
                string admins = w.HelpDeskAdmins;
                string managedObjects = w.ManagedObjects;
                // CheckLicenseExcludeObjects can rewrite admins and managedObjects through ref,
                // and only the returned values are stored; if it returns false, the edit is
                // cancelled and the edit form stays open with the local error message.
                if (accessManager.CheckLicenseExcludeObjects(ref admins, ref managedObjects))
                {
                    settings.AddRange(LoadRowContent(admins, managedObjects));
                    dt.Rows[e.Item.ItemIndex].ItemArray = settings.ToArray();
                    Session["AppliedObjectsSource"] = dt;

                    // Parsing works because the first column always holds
                    // LicFeatureType.ToString().
                    LicenseFeatureTypes licType = (LicenseFeatureTypes)Enum.Parse(typeof(LicenseFeatureTypes), dt.Rows[e.Item.ItemIndex][0].ToString());
                    ServiceCodes serviceCode;
                    LicenseSettings licSettings = accessManager.GetRegisteredLicense(out serviceCode);
                    // The license is fetched again rather than rebuilt from the table, and every
                    // entry of this feature type gets the admins as AppliedScopes and the managed
                    // objects as ExcludedScopes, the same fields GetAppliedObjsSource reads back.
                    foreach (LicenseFeatureParameters licSetting in licSettings.LicDetails)
                        if (licType == licSetting.LicFeatureType)
                        {
                            licSetting.AppliedScopes = admins;
                            licSetting.ExcludedScopes = managedObjects;
                        }
                    if (accessManager.RegisterLicense(licSettings.GetStringFromClass(), out serviceCode))
                    {
                        // This is a postback and the cache is filled, so Rebind shows the updated
                        // cached row; GetRegisteredLicense then refreshes the feature grid.
                        rgLicScopes.Rebind();
                        GetRegisteredLicense();
                    }
                    else
                    {
                        // The service code's name is used as the key into the global ErrorMessage
                        // resources, and cancelling the event keeps the form open.
                        w.ErrorMessage = this.GetGlobalResourceObject("ErrorMessage", serviceCode.ToString()).ToString();
                        e.Canceled = true;
                    }
                }
                else
                {
                    w.ErrorMessage = this.GetLocalResourceObject("ScopeExcludesErrorMsg").ToString();
                    e.Canceled = true;
                }               
            }
        }

        /// <summary>
        /// The picker in an edit form shows its domain list only when the scope's DN
        /// resolves to an object whose kind parses, ignoring case, to DOMAIN; both group lists are
        /// always hidden. Session["userScopeDN"] must be set before this runs.
        /// </summary>
        protected void rgLicScopes_ItemCreated(object sender, GridItemEventArgs e)
        { 
            if (e.Item.IsInEditMode)
            {             
                    HelpDesk.HelpDeskPicker w = e.Item.FindControl("HelpDeskPicker1") as HelpDesk.HelpDeskPicker;
                    if (null != w)
                    {
                        IUserManagement accessManager = (Session["userManagementInterface"] as IUserManagement);
                        string objectType = accessManager.GetObjectTypeFromGuid(accessManager.GetGuidFromDN(Session["userScopeDN"].ToString()));
                        if (!string.IsNullOrEmpty(objectType))
                        {
                            string[] splits = objectType.Split(';');
                            ObjectType objType = (ObjectType)Enum.Parse(typeof(ObjectType), splits[1], true);
                            w.ShowLeftDomain = (objType == ObjectType.Domain);
                        }
                        w.ShowLeftGroup = false;
                        w.ShowRightGroup = false;
                        w.LeftTitle = this.GetLocalResourceObject("HelpDeskAdmins").ToString();
                        w.RightTitle = this.GetLocalResourceObject("ScopableObjects").ToString();
                    }                
            }
        }
    }
}
