/*
 * Loads the OUs, users and groups exempted from the password policy out of the general settings
 * XML into the ucSelectScope control, and writes the edited lists back. Page_Load requires a
 * logged-in session user, then on the first request calls Initialize and ValidateLicense.
 * btnSave_Click reads the stored settings again, replaces only the excluded objects and saves them
 * with the administrator credentials held in session. btnCancel_Click reloads the stored lists.
 * Every step depends on session entries set elsewhere, such as the user management object, the
 * connection string, the admin password and the license data.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using UserAccountManager.Res.LanguageResource;
using ElreVan.Utilities;
using UserPasswordSelfServiceInterface;
using ElreVan.ElreVanSystem.Security;
using System.Security;
using UserPasswordSelfServiceCommon;
using Telerik.Web.UI;

namespace UserAccountManager.Admin
{
    public partial class ExcludeObject : Basic
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // With no logged-in user, the current URL is kept so login can return here.
            // Response.Redirect(string) ends the response by default, so the rest of the page code
            // does not run.
            if (Session["userManagementInterface"] == null)
            {
                Session["RedirectURL"] = Request.Url.PathAndQuery;
                if (Constants.isDebugEnabled)
                    Tracer.LogExit("RedirectToLoginresult");

                Response.Redirect("Login.aspx");
            }
            // This runs on every request, postbacks included, before Initialize fills in the
            // objects.
            ucSelectScope.SetDefaultControlsSettings(string.Empty, string.Empty);
            // Set default page
            Header master = (Header)this.Master;
            master.SelectedPage = (int)AdminPages.ExcludeObject;

            // Settings are loaded and the license checked only on the first request. On a postback
            // the stored lists are not reloaded, and btnSave.Enabled keeps the value set here
            // through view state.
            if (!this.Page.IsPostBack)
            {
                Initialize();
                ValidateLicense();
            }


            if (Constants.isDebugEnabled)
                Tracer.LogExit();


        }

        private void Initialize()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();


            // The currentScope session entry is cleared before the stored lists are loaded.
            Session["currentScope"] = null;
            IUserManagement objUserPasswordSelfServiceDAL = (IUserManagement)Session["userManagementInterface"];
            string returnedValue = objUserPasswordSelfServiceDAL.GetGeneralSettingsXML(Session["userScopeDN"].ToString());
            GeneralSettings gSettigns = GeneralSettings.GetClassFromXElement(returnedValue);
            ExcludedObjects ex = gSettigns.excludedObjects;
            Dictionary<ScopeType, List<string>> _objcts = new Dictionary<ScopeType, List<string>>();

            _objcts.Add(ScopeType.OU, ex.ous);
            _objcts.Add(ScopeType.User, ex.users);
            _objcts.Add(ScopeType.Group, ex.groups);
            // Domains get an empty list and the domain option is hidden, so only OUs, users and
            // groups can be excluded.
            _objcts.Add(ScopeType.Domain, new List<string>());
            ucSelectScope.ShowDomain = false;
            ucSelectScope.SetObjects(_objcts);

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {

            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();


            IUserManagement objUserPasswordSelfServiceDAL = (IUserManagement)Session["userManagementInterface"];

            // The new object is built from the three lists returned by the control. Any domain
            // entry is ignored.
            ExcludedObjects Obj = new ExcludedObjects();
            Dictionary<ScopeType, List<string>> _objects = ucSelectScope.GetObjects();

            Obj.groups = _objects[ScopeType.Group];
            Obj.users = _objects[ScopeType.User];
            Obj.ous = _objects[ScopeType.OU];

            // Settings are read again just before saving, so only excludedObjects changes and
            // every other setting keeps its stored value.
            GeneralSettings gSettigns = GeneralSettings.GetClassFromXElement(objUserPasswordSelfServiceDAL.GetGeneralSettingsXML(Session["userScopeDN"].ToString()));
            gSettigns.excludedObjects = Obj;
            // The save call needs the administrator password as a plain string, so it is taken out
            // of the SecureString.
            string sPassword = SecureStringUtil.GetPasswordStringFromSecureString((SecureString)Session["servicePassword"]);
            objUserPasswordSelfServiceDAL.SaveGeneralSettingsXml(GeneralSettings.GetXElemetFromClass(gSettigns), Session["userScopeDN"].ToString(), Session["serviceAccountName"].ToString(), sPassword, Session["userDomain"].ToString());

            // The success message is reached only if SaveGeneralSettingsXml returns without
            // throwing.
            panelResult.Visible = true;
            lbResult.Style.Remove("color");
            lbResult.Style.Add("color", "Navy");
            lbResult.Text = this.GetLocalResourceObject("Save_Settings_Success").ToString();


            if (Constants.isDebugEnabled)
                Tracer.LogExit("result=Save_Settings_Success");

        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            // Reloading from storage drops any unsaved edits. The license is not checked again.
            Initialize();

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        public void ValidateLicense()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            Dictionary<LicenseFeatureTypes, LicenseStatus> dFeatures = (Dictionary<LicenseFeatureTypes, LicenseStatus>)Session["licenseStatusInSession"];
            int iFeaturesStatus = (int)Session["InstalledFeaturesCode"];
            // Without the feature dictionary, base.CheckLicense decides instead, and any non-empty
            // message disables Save.
            if (dFeatures == null)
            {
                string sMessages = base.CheckLicense(Session["userManagementInterface"]);

                if (!String.IsNullOrEmpty(sMessages))
                    btnSave.Enabled = false;
            }
            else
            {

                // A missing feature entry sends the user to the no-license page. Otherwise Save is
                // enabled only for Allowed or ExpiredButInGracePeriodState.
                if (!dFeatures.ContainsKey(LicenseFeatureTypes.PasswordPolicyExceptions))
                    Response.Redirect("~/LicenseExpired.aspx");
                btnSave.Enabled = dFeatures[LicenseFeatureTypes.PasswordPolicyExceptions] == LicenseStatus.Allowed || dFeatures[LicenseFeatureTypes.PasswordPolicyExceptions] == LicenseStatus.ExpiredButInGracePeriodState;
            }


            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
        {
            // Only arguments that start with addClicked add the current selection to the grid. All
            // other AJAX requests are ignored.
            if (e.Argument.StartsWith("addClicked"))
                ucSelectScope.AddToObjectGrid();
        }
    }
}
