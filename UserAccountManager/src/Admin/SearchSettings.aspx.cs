/*
 * Lets an administrator choose which directory attributes users can search by, and which modules
 * (help desk, self service, self update) may search. Page_Load checks the session, then on the
 * first request Initialize fills two list boxes from the service. The right list holds the
 * attributes in use; the left list holds every other known attribute. ValidateLicense hides module
 * check boxes the licence does not cover. Saving writes the module flags and the semicolon-joined
 * right list into the general settings, then writes the whole attribute catalogue from both lists
 * back to the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using ElreVanService;
using ElreVan.ElreVanSystem.DataModel;
using ElreVan.Security;
using ElreVan.ElreVanSystem.Security;

namespace UserAccountManager.Admin
{
    public class WebForm2 : Basic
    {
        #region Controls

        protected System.Web.UI.ScriptManager ScriptManager1;
        protected Telerik.Web.UI.RadFormDecorator RadFormDecorator1;
        protected Telerik.Web.UI.RadWindowManager RadWindowManager1;
        protected Telerik.Web.UI.RadWindow radWindow;
        protected Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
        protected System.Web.UI.WebControls.Panel pnlControls;
        protected System.Web.UI.WebControls.Panel panelResult;
        protected System.Web.UI.WebControls.Label lblResult;
        protected Telerik.Web.UI.RadDockZone RadDockZone1;
        protected Telerik.Web.UI.RadDock RadDock1;
        protected System.Web.UI.WebControls.LinkButton LinkButton1;
        protected System.Web.UI.WebControls.Panel Panel3;
        protected System.Web.UI.WebControls.LinkButton lbtnAddAttributes;
        protected System.Web.UI.WebControls.Label lblAttributes;
        protected System.Web.UI.WebControls.Label lblSelectedAttributes;
        protected Telerik.Web.UI.RadListBox rlbLeft;
        protected Telerik.Web.UI.RadListBox rlbRight;
        protected System.Web.UI.WebControls.CheckBox cbSelfService;
        protected System.Web.UI.WebControls.CheckBox cbHelpDesk;
        protected System.Web.UI.WebControls.CheckBox cbSelfUpdate;
        protected System.Web.UI.WebControls.Label lblNote;
        protected System.Web.UI.WebControls.Label lblDisabled;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected Telerik.Web.UI.RadScriptBlock RadScriptBlock1;

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            if(Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(Request.Url.ToString());

            // Without a referrer or a management service in session, the page cannot load
            // settings. Response.Redirect(string) ends the response, so the rest of the load does
            // not run.
            if (null == Request.UrlReferrer || null == Session["userManagementInterface"])
                Redirect();

            // The result panel is shown only by btnSave_Click. Hiding it on every load clears the
            // last message after any other postback.
            panelResult.Visible = false;

            Header master = (Header)Page.Master;
            master.SelectedPage = 4;

            // Filling the controls only on the first request keeps the user's list moves across
            // postbacks. Cancel reloads them on purpose.
            if (!Page.IsPostBack)
            {
                Initialize();
                
                ValidateLicense();
            }

            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(Request.Url.ToString());
        }

        /// <summary>
        /// Uses the licence result cached in session when there is one. Otherwise it runs
        /// CheckLicense and derives the visible modules from the product version held in session.
        /// </summary>
        public void ValidateLicense()
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();

            Dictionary<LicenseFeatureTypes, LicenseStatus> licenseCheckResult = (Dictionary<LicenseFeatureTypes, LicenseStatus>)Session["licenseStatusInSession"];

            if (null == licenseCheckResult)
            {
                string resultString = this.CheckLicense(Session["userManagementInterface"]);
                // A non-empty result from CheckLicense is treated as a licence problem, and saving
                // is blocked.
                if (!string.IsNullOrEmpty(resultString))
                    btnSave.Enabled = false;

                // The cast requires InstalledFeaturesCode to hold an int whenever no licence
                // result is cached.
                int productVer = (int)Session["InstalledFeaturesCode"];
                List<FunctionalMode> funMod = GeneralSettings.GetLicenseFeatureType(productVer);
                cbHelpDesk.Visible = funMod.Contains(FunctionalMode.HelpDesk);
                cbSelfService.Visible = funMod.Contains(FunctionalMode.SelfService);
                cbSelfUpdate.Visible = funMod.Contains(FunctionalMode.SelfUpdate);
            }
            else
            {
                // With a cached result, a module is shown when its feature key is present,
                // whatever status is stored for it.
                cbSelfUpdate.Visible = licenseCheckResult.ContainsKey(LicenseFeatureTypes.SelfUpdate);
                cbSelfService.Visible = licenseCheckResult.ContainsKey(LicenseFeatureTypes.SelfService);
                cbHelpDesk.Visible = licenseCheckResult.ContainsKey(LicenseFeatureTypes.HelpDesk);
            }

            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
        }

        /// <summary>
        /// Reads the general settings for the session's domain and the full attribute map from the
        /// service. It then fills the check boxes and both lists. It only appends to the lists, so
        /// callers that reload must clear them first.
        /// </summary>
        public void Initialize()
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();

            IUserManagement IWebservice = (IUserManagement)Session["userManagementInterface"];

            GeneralSettings GeneralSetting = GeneralSettings.GetClassFromXElement(IWebservice.GetGeneralSettingsXML(Session["userScopeDN"].ToString()));

            String attributes = IWebservice.LoadSearchAttributesSettingsXml();

            if(Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.Log(attributes);

            SearchAttributes searchAtt = SearchAttributes.GetClassFromXElement(attributes);
            
            cbHelpDesk.Checked = GeneralSetting.AllowSearchForHelpDesk;
            cbSelfService.Checked = GeneralSetting.AllowSearchForSelfService;
            cbSelfUpdate.Checked = GeneralSetting.AllowSearchForSelfUpdate;

            string selectedAttributes = GeneralSetting.selectedAttributes;
            RadListBoxItem item, item2;

            // The stored selection is a semicolon-separated list of attribute names. Empty pieces
            // are skipped, so "cn;;mail;" gives the items cn and mail. The display text is looked
            // up by the lowercased name, and the item value keeps the name as stored.
            foreach (string a in selectedAttributes.Split(';'))
            {
                if (string.IsNullOrEmpty(a))
                    continue;

                item = new RadListBoxItem(searchAtt.attributes[a.ToLower()], a);
                rlbRight.Items.Add(item);
            }

            // Every catalogue attribute not already in the right list goes to the left list, so
            // each attribute starts on exactly one side.
            foreach(KeyValuePair<string,string> kv in searchAtt.attributes)
            {
                item2 = new RadListBoxItem(kv.Value, kv.Key);
                Control control = rlbRight.FindItemByValue(kv.Key, true);
                if (control == null)
                    rlbLeft.Items.Add(item2);
            }

            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
        }

        private void Redirect()
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace("Session is end and redirect to Admin/Login.aspx.");

            // The session is cleared before BackUrl is written, so the return address is the only
            // value that survives into the login page.
            Session.Clear();
            Session["BackUrl"] = Request.Url.PathAndQuery;

            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit("Session BackUrl is save, call:BackToPage.aspx.");

            Response.Redirect("~/Admin/Login.aspx");
        }

        /// <summary>
        /// Rebuilds the full attribute catalogue from both list boxes, keyed by the lowercased
        /// value with the shown text as the display name. If two items share a key, the first one
        /// wins, and the left list is read first. The result is serialised for the service.
        /// </summary>
        private string GetAllAttributesDetails()
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();

            string details = string.Empty;
            SearchAttributes searchAtt = new SearchAttributes();

            foreach(RadListBoxItem item in rlbLeft.Items)
                if (!searchAtt.attributes.ContainsKey(item.Value.ToLower()))
                    searchAtt.attributes.Add(item.Value.ToLower(), item.Text);

            foreach(RadListBoxItem item in rlbRight.Items)
                if (!searchAtt.attributes.ContainsKey(item.Value.ToLower()))
                    searchAtt.attributes.Add(item.Value.ToLower(), item.Text);

            details = SearchAttributes.GetXElementFromClass(searchAtt);

            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();

            return details;
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();

            // Without a current customer in session, the click does nothing and shows no message.
            if (null == Session["serviceAccountName"])
                return;

            IUserManagement IWebservice = (IUserManagement)Session["userManagementInterface"];

            // The general settings are fetched fresh and only the search fields are changed, so
            // other settings saved elsewhere are kept.
            GeneralSettings GeneralSetting = GeneralSettings.GetClassFromXElement(IWebservice.GetGeneralSettingsXML(Session["userScopeDN"].ToString()));

            GeneralSetting.AllowSearchForSelfUpdate = cbSelfUpdate.Checked;
            GeneralSetting.AllowSearchForSelfService = cbSelfService.Checked;
            GeneralSetting.AllowSearchForHelpDesk = cbHelpDesk.Checked;

            string allItems = string.Empty;
            List<string> strList = new List<string>();

            foreach (RadListBoxItem item in rlbRight.Items)
                strList.Add(item.Value);

            // The saved selection keeps the right list's order. For example, items cn and mail
            // give "cn;mail", the format Initialize splits on.
            allItems = string.Join(";", strList.ToArray());

            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.Log(allItems);

            // An empty selection is refused before anything is sent to the service. The flags
            // changed above are then discarded with the unsaved object.
            if (rlbRight.Items.Count == 0)
            {
                panelResult.Visible = true;
                lblResult.Style.Remove("display");
                lblResult.Style.Add(HtmlTextWriterStyle.Display, "block");
                lblResult.Text = this.GetLocalResourceObject("msg_PleaseSelectAtLeastOne").ToString();
                
                if (Constants.isDebugEnabled)
                    ElreVan.Utilities.Tracer.LogExit("Please Select at Least One.");

                return;
            }

            // The administrator's password is kept as a SecureString in session and is converted
            // to a plain string only to pass it to the save call.
            System.Security.SecureString password = (System.Security.SecureString)Session["servicePassword"];
            string o = SecureStringUtil.GetPasswordStringFromSecureString(password);

            GeneralSetting.selectedAttributes = allItems;
            // The general settings are saved first and the attribute catalogue second. The success
            // message is shown only after both calls return.
            IWebservice.SaveGeneralSettingsXml(GeneralSettings.GetXElemetFromClass(GeneralSetting), Session["userScopeDN"].ToString(), Session["serviceAccountName"].ToString(), o, Session["userDomain"].ToString());
            IWebservice.SaveSearchAttributesSettingsXml(this.GetAllAttributesDetails(), Session["userScopeDN"].ToString());

            panelResult.Visible = true;
            lblResult.Style.Remove("display");
            lblResult.Style.Add(HtmlTextWriterStyle.Display, "block");
            lblResult.Text = this.GetLocalResourceObject("msg_SavedSuccessfully").ToString();

            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();

            // Initialize only appends items, so both lists are emptied first to avoid duplicates
            // when the stored settings are reloaded.
            rlbLeft.Items.Clear();
            rlbRight.Items.Clear();

            this.Initialize();

            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
        }
    }
}
