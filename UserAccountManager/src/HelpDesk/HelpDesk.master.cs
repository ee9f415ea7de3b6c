/*
 * Builds the shared help-desk page frame on every request: the signed-in name, a language picker,
 * the logo and title, and whether the user search panel is visible. On the first load,
 * LoadLanguagesToDropDownList asks LoadLanguages for the languages of every scope.
 * GetCollapsedLanguages removes duplicates, and only codes known to GeneralSettings.AllLanguages
 * are kept. Choosing a language stores it in session and re-runs the request, so the picker then
 * preselects it. Logo and title come from web.config-backed settings in Standard install mode and
 * from a default constant otherwise, and log-out clears the whole session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Web.Configuration;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using ElreVan.Utilities;
using Telerik.Web.UI;

namespace UserAccountManager.HelpDesk
{
    public partial class HelpDesk : System.Web.UI.MasterPage
    {
        #region Page events
        #region Page load
        /// <summary>
        /// Runs before the content page's Page_Load. An administrator's sign-in writes the keys the
        /// agents' pages check too, and a failed one leaves some of them; only the agents' sign-in
        /// writes the agent's GUID.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (Session[Constants.UserGUID] == null)
                Response.Redirect("~/HelpDesk/Default.aspx");
        }

        /// <summary>
        /// Page load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.ToString());

            // The name label is filled only when the session holds a login name; otherwise it
            // keeps its markup text.
            if (Session[SessionVariables.LoginName.ToString()] != null)
                lblName.Text = Session[SessionVariables.LoginName.ToString()].ToString();

            // Languages, picker visibility and search-panel visibility are set only on the first
            // load; postbacks skip these steps.
            if (!Page.IsPostBack == true)
            {
                LoadLanguagesToDropDownList();

                // The combo box lives inside the template of the menu item whose value is
                // "languages", so it must be looked up through that item.
                RadMenuItem item = radMenuLanguage.FindItemByValue("languages");
                Control control = item.FindControl("radCboBoxLanguage");
                if (control is RadComboBox)
                {
                    RadComboBox radCboBox = (RadComboBox)control;
                    // With a single language there is nothing to choose, so the whole picker cell
                    // is hidden; with zero items the cell stays visible.
                    if (radCboBox.Items.Count == 1)
                    {
                        cellLanguage.Visible = false;
                    }
                }

                // This must run after LoadLanguagesToDropDownList, because in Express mode
                // LoadLanguages is what stores the remoting object in session; in other modes the
                // object must already be there.
                IUserManagement remotingObj = (IUserManagement)Session[SessionVariables.RemotingObj.ToString()];
                // The session must hold a domain name, since calling ToString on a missing entry
                // throws.
                GeneralSettings gSettings = GeneralSettings.GetClassFromXElement(remotingObj.GetGeneralSettingsXML(Session[SessionVariables.DomainName.ToString()].ToString()));
                // The panel is hidden with CSS visibility rather than the Visible property, so it
                // is still rendered and keeps its place in the layout.
                pnlSearchResult.Attributes.CssStyle.Add(HtmlTextWriterStyle.Visibility, gSettings.AllowSearchForHelpDesk ? "visible" : "hidden");
                
            }

            // Runs on every request, postbacks included, so the logo and title are reapplied each
            // time.
            SetCustomisedImageAndText();
        }      
        #endregion
        #endregion

        #region Page properties
        /// <summary>
        /// Selected page.
        /// </summary>
        public int SelectedPage
        {
            // Write-only: value is the zero-based index of the top-level RadMenu1 item to mark as
            // selected.
            set
            {
                RadMenu1.Items[value].Selected = true;
            }
        }
        #endregion

        #region Methods
        #region Load languages to drop down list
        /// <summary>
        /// Load languages to drop down list.
        /// </summary>
        private void LoadLanguagesToDropDownList()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            RadMenuItem item = radMenuLanguage.FindItemByValue("languages");
            Control control = item.FindControl("radCboBoxLanguage");
            if (control is RadComboBox)
            {
                RadComboBox radCboBox = (RadComboBox)control;
                List<string> languages = LoadLanguages();
                foreach (string value in languages)
                {
                    // Codes without a display name in GeneralSettings.AllLanguages are skipped.
                    // For example, scopes returning "en", "fr", "en" with only "en" known give a
                    // single item.
                    if (GeneralSettings.AllLanguages.ContainsKey(value))
                    {
                        RadComboBoxItem cbi = new RadComboBoxItem();
                        cbi.Text = GeneralSettings.AllLanguages[value];
                        cbi.Value = value;
                        radCboBox.Items.Add(cbi);
                    }
                }

                // Preselects the language stored by ddlLanguageQuestions_SelectedIndexChanged;
                // before any choice is made, the combo keeps its default selection.
                if (Session[SessionVariables.UserSelectLanguage.ToString()] != null)
                    radCboBox.SelectedValue = Session[SessionVariables.UserSelectLanguage.ToString()].ToString();              
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        #endregion

        #region Load languages
        /// <summary>
        /// Load language
        /// </summary>
        /// <returns></returns>
        public List<string> LoadLanguages()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            List<string> languages = new List<string>();

            InstallModeSettings imSettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            if (imSettings.installMode == InstallationMode.Express)
            {
                // In Express mode a new remoting interface is fetched and cached in session for
                // the code that follows, and only the scope it reports is asked for languages.
                IUserManagement remotingObj = RemotingClient.GetUserManagementInterface();
                Session[SessionVariables.RemotingObj.ToString()] = remotingObj;
                languages.AddRange(remotingObj.GetSupportedLanguages(remotingObj.GetScopeDistinguishedName()));
            }
            else
            {
                // In other modes each configured remoting scope is queried through the remoting
                // object already held in session.
                RemotingScope rs = RemotingScope.GetRemotingScope();
                foreach (RemotingScopeDetails rsd in rs.remotingScopeDetails)
                {
                    // A failing scope is logged when debugging is on and then skipped, so the
                    // remaining scopes still contribute their languages.
                    try
                    {
                        IUserManagement remotingObj = (IUserManagement)Session[SessionVariables.RemotingObj.ToString()];
                        languages.AddRange(remotingObj.GetSupportedLanguages(rsd.scopeDn));
                    }
                    catch (Exception exception)
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(exception);
                    }
                }
            }

            // Several scopes can report the same language, so duplicates are removed before the
            // list is returned.
            languages = GetCollapsedLanguages(languages);
            if (Constants.isDebugEnabled)
                Tracer.LogExit(languages.Count);

            return languages;
        }
        #endregion

        #region Get collapsed languages

        /// <summary>
        /// Keeps the first occurrence of each value in its original order; for example,
        /// "en","de","en","fr" becomes "en","de","fr". An empty input gives an empty list.
        /// </summary>
        private List<string> GetCollapsedLanguages(List<string> languages)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            List<string> newLanguages = new List<string>();
            foreach (string value in languages)
            {
                if (!newLanguages.Contains(value))
                {
                    newLanguages.Add(value);
                }
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit(newLanguages);

            return newLanguages;

        }
        #endregion

        #region Set customised image and text
        /// <summary>
        /// Set Customised Image and text
        /// </summary>
        private void SetCustomisedImageAndText()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            System.Configuration.Configuration rootConfigFile = WebConfigurationManager.OpenWebConfiguration(Request.ApplicationPath);
            // The empty section is only a placeholder; Standard mode replaces it with the section
            // read from web.config.
            ConnectionStringsSection webconfig_connectionStrings = new ConnectionStringsSection();
            string connectionString = string.Empty;

            InstallModeSettings imSettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);

            // The logo starts hidden, so it shows only when Standard-mode settings supply a
            // non-empty image path.
            imgLogo.Visible = false;
            // Only Standard mode reads branding settings. Other modes keep the label's existing
            // text and fall back to the default title constant only when that text is empty.
            if (imSettings.installMode == InstallationMode.Standard)
            {
                webconfig_connectionStrings = rootConfigFile.ConnectionStrings;
                // The named connection string must exist in web.config; otherwise the indexer
                // returns null and reading ConnectionString throws.
                connectionString = webconfig_connectionStrings.ConnectionStrings[Constants.BHDSConnNameInWebConfig].ConnectionString;
                WebCommonSettings webcommonsettings = WebCommonSettings.GetClass(connectionString);
                // When no settings come back, the logo stays hidden and the title keeps whatever
                // text it had.
                if (webcommonsettings != null)
                {
                    if (!string.IsNullOrEmpty(webcommonsettings.imagePath))
                    {
                        // The stored path is treated as app-relative; for example,
                        // "Images\logo.png" becomes "~\Images\logo.png".
                        imgLogo.ImageUrl = @"~\" + webcommonsettings.imagePath;
                        imgLogo.Visible = true;
                    }
                    else imgLogo.Visible = false;

                    lblTitle.Text = webcommonsettings.title;
                }
            }
            else
                lblTitle.Text = string.IsNullOrEmpty(lblTitle.Text) ? UserPasswordSelfServiceCommon.Constants.ElreVanPasswordResetSuite : lblTitle.Text;
            

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        #endregion
        #endregion

        #region links buttons events
        #region lnkbtnLogOut_Click
        /// <summary>
        /// Log out event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lnkbtnLogOut_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
            {
                Tracer.LogEntrace();
            }

            // Removes every session entry, including the remoting object, the login name and the
            // chosen language.
            Session.Clear();

            if (Constants.isDebugEnabled)
            {
                Tracer.LogExit("~/HelpDesk/Default.aspx");
            }
            // Response.Redirect ends the current response, so nothing after it runs.
            Response.Redirect("~/HelpDesk/Default.aspx");
        }
        #endregion

        #region lnkBtnReset_Init
        /// <summary>
        /// Handles the Init event of the lnkBtnReset control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void lnkBtnReset_Init(object sender, EventArgs e)
        {
            // Only traces entry and exit; the Init event triggers no other work.
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        #endregion

        #region lnkBtnUnlock_Init
        /// <summary>
        /// lnkBtnUnlock init event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lnkBtnUnlock_Init(object sender, EventArgs e)
        {
            // Like lnkBtnReset_Init, this handler only traces entry and exit.
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        #endregion
        #endregion

        #region ddlLanguageQuestions
        /// <summary>
        /// Event fired when the language option change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlLanguageQuestions_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            if (Constants.isDebugEnabled)
            {
                Tracer.LogEntrace(e.Value);
            }

            // The chosen code becomes the session language that LoadLanguagesToDropDownList
            // preselects.
            Session[SessionVariables.UserSelectLanguage.ToString()] = e.Value;

            if (Constants.isDebugEnabled)
            {
                Tracer.LogExit();
            }

            // Re-executes the current path on the server, so the page is built again with the new
            // session language instead of this postback finishing normally.
            Context.Server.Transfer(Context.Request.Path);
        }
        #endregion
    }
}
