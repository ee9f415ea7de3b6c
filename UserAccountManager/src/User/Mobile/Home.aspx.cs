/*
 * Builds the mobile start page for a chosen directory scope. Page_Load sets the title and logo,
 * and on the first request LoadScopes fills the domain list. It then picks a scope and opens an
 * IUserManagement for it, which supplies that scope's general settings and a license check. The
 * scope and the interface are kept in Session under "scopeDn", "domainName",
 * "userManagementInterface" and "isLicensed". ShowHideFeatures and LoadLanguagesToDropDownList
 * then shape the page from those settings. A domain change repeats that work through ChangeScope,
 * and a language change stores "requiredLanguage" and transfers back to the same path.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Security.Principal;

using ElreVan.Utilities;

using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserAccountManager.User.Mobile
{
    public partial class Home : MobileBase
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {
            InstallModeSettings installModeSettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            
            // Outside independent mode, the title and logo come from common web settings found in
            // a folder above the application path; in independent mode the title falls back to the
            // suite constant only when the label is empty.
            if (installModeSettings.installMode != InstallationMode.Independent)
            {
                WebCommonSettings webCommonSettings = WebCommonSettings.
                        GetClass(Directory.GetParent(Request.PhysicalApplicationPath).Parent.FullName);

                if (webCommonSettings != null)
                {
                    lblTitle.Text = webCommonSettings.title;

                    // The image path is made application-relative, so "img/logo.png" becomes
                    // "~/img/logo.png"; an empty path hides the logo instead of showing a broken
                    // image.
                    if (!String.IsNullOrEmpty(webCommonSettings.imagePath))
                        imgLogo.ImageUrl = "~/" + webCommonSettings.imagePath;
                    else
                        imgLogo.Visible = false;
                }
            }
            else
                lblTitle.Text = String.IsNullOrEmpty(lblTitle.Text) ? Constants.ElreVanPasswordResetSuite : lblTitle.Text;

            // Scopes, settings and session values are built only on the first request; postbacks
            // keep them and rely on the event handlers below to change them.
            if (!Page.IsPostBack)
                LoadScopes();

        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadScopes()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            InstallModeSettings installModeSettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            IUserManagement userManagement = null;

            // Cleared first so a scope from an earlier visit is not reused if no scope gets chosen
            // below.
            Session["scopeDn"] = null;

            // Independent mode has exactly one scope, taken from the default remoting client, and
            // its interface is stored right away; this leaves userManagement non-null, so the
            // first-load block below is skipped.
            if (installModeSettings.installMode == InstallationMode.Independent)
            {
                userManagement = RemotingClient.GetUserManagementInterface();
                Session["userManagementInterface"] = userManagement;
                Session["scopeDn"] = userManagement.GetScopeDistinguishedName();

                Session["domainName"] = userManagement.GetDomainName();

                // The list item is added only if its value is not already present, so repeated
                // loads do not duplicate the single domain.
                if (ddlDomain.Items.FindByValue(Session["scopeDn"].ToString()) == null)
                    ddlDomain.Items.Add(new ListItem(userManagement.GetDomainName(), userManagement.GetScopeDistinguishedName()));
            }
            else
            {
                // Other modes list every configured scope, with the display name as text and a
                // serialized scope string as value; ChangeScope and the first-load block later
                // parse that string back into scope details.
                foreach (RemotingScopeDetails remotingScopeDetails in
                    RemotingScope.GetRemotingScope().remotingScopeDetails)
                {
                    // Duplicates are detected by display name, so two scopes that share a display
                    // name yield only the first one.
                    if (ddlDomain.Items.FindByText(remotingScopeDetails.scopeDisplayName) == null)
                        ddlDomain.Items.Add(new ListItem(remotingScopeDetails.scopeDisplayName,
                            RemotingScope.GetRemotingScopeStringFromClass(remotingScopeDetails)));

                    if (Constants.isDebugEnabled)
                        Tracer.Log(remotingScopeDetails.scopeDn);
                }
            }

            #region Load first time     

            // The domain picker is shown only when there is a real choice, i.e. two or more
            // scopes.
            scopeRow.Visible = ddlDomain.Items.Count > 1;

            // Reached only on the multi-scope path; the dropdown's current selection, which is the
            // first item on a fresh list, becomes the active scope.
            if (userManagement == null)  //Load first time
            {
                RemotingScopeDetails remotingScopeDetails = RemotingScope.
                    GetRemotingScopeDetailsFromXElement(ddlDomain.SelectedValue);

                Session["scopeDn"] = ddlDomain.SelectedValue;
                Session["domainName"] = remotingScopeDetails.domain;

                userManagement = RemotingClient.GetUserManagementInterface(remotingScopeDetails);
                Session["userManagementInterface"] = userManagement;
            }

            #endregion 
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            // Settings are read for the scope now held in Session["scopeDn"], so that value must
            // be set before this point on both paths.
            ServiceCodes serviceCodes;
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(
                userManagement.GetGeneralSettingsXML(Session["scopeDn"].ToString()));
            // The license result is stored as a flag in Session; the service codes returned with
            // it are not used on this page.
            Session["isLicensed"] = userManagement.CheckLicense(out serviceCodes);
            ShowHideFeatures(generalSettings);
            LoadLanguagesToDropDownList(generalSettings);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadLanguagesToDropDownList(GeneralSettings generalSettings)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // Clearing first lets ChangeScope call this again for a new scope without appending to
            // the old list.
            ddlLanguage.Items.Clear();

            if (generalSettings.installationMode == InstallationMode.Independent)
            {
                // supportedLanguages is a semicolon-separated list of codes, and codes missing
                // from AllLanguages are skipped; for example, "en;fr;zz" gives two items if only
                // en and fr are known.
                foreach (String language in generalSettings.supportedLanguages.Split(';'))
                    if (GeneralSettings.AllLanguages.ContainsKey(language))
                    {
                        ListItem ddlItem = new ListItem();
                        ddlItem.Text = GeneralSettings.AllLanguages[language];
                        ddlItem.Value = language;
                        ddlLanguage.Items.Add(ddlItem);
                    }
            }
            else
            {
                foreach (String language in generalSettings.supportedLanguages.Split(';'))
                    if (GeneralSettings.AllLanguages.ContainsKey(language))
                    {
                        ListItem ddlItem = new ListItem();
                        ddlItem.Text = GeneralSettings.AllLanguages[language];
                        ddlItem.Value = language;
                        ddlLanguage.Items.Add(ddlItem);
                    }
            }

            // Restores the language the user picked before the page was transferred back to
            // itself.
            if (Session["requiredLanguage"] != null)
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("Session[requiredLanguage] - " + Session["requiredLanguage"].ToString());
                if (ddlLanguage.Items.FindByValue(Session["requiredLanguage"].ToString()) != null)
                    ddlLanguage.SelectedValue = Session["requiredLanguage"].ToString();
            }

            // The language picker is shown only when two or more languages are offered.
            tdLanguage.Visible = ddlLanguage.Items.Count > 1;

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowHideFeatures(GeneralSettings settings)
        {
            liChange.Visible = settings.ChangePasswordFeature;
            liEnroll.Visible = settings.EnrollementFeature;
            liReset.Visible = settings.PasswordResetFeature;
            liUnlock.Visible = settings.UnlockAccountFeature;

            // With all four services off, a localized message from the ErrorTexts resource (key
            // NoServicesLic) is shown instead of an empty menu.
            if (!liChange.Visible && !liEnroll.Visible && !liReset.Visible && !liUnlock.Visible)
            {
                lblError.Visible = true;
                lblError.CssClass = "error";
                lblError.Text = this.GetGlobalResourceObject("ErrorTexts", "NoServicesLic").ToString();
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void ddlDomain_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangeScope();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChangeScope()
        {
            // The selected value is the serialized scope string added in LoadScopes, parsed back
            // into its details.
            RemotingScopeDetails remotingScopeDetails = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlDomain.SelectedValue);

            Session["scopeDn"] = ddlDomain.SelectedValue;
            Session["domainName"] = remotingScopeDetails.domain;

            ServiceCodes serviceCodes;
            // A fresh interface is opened for the new scope and replaces the one in Session, so
            // later pages act on the newly selected domain.
            IUserManagement userManagement = RemotingClient.GetUserManagementInterface(remotingScopeDetails);
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(
                userManagement.GetGeneralSettingsXML(Session["scopeDn"].ToString()));
            Session["userManagementInterface"] = userManagement;
            Session["isLicensed"] = userManagement.CheckLicense(out serviceCodes);
            ShowHideFeatures(generalSettings);
            LoadLanguagesToDropDownList(generalSettings);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnGoDomain_Click(object sender, EventArgs e)
        {
            ChangeScope();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void ddlLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(ddlLanguage.SelectedValue);

            // The choice is kept in Session so that LoadLanguagesToDropDownList can reselect it
            // when the page runs again.
            Session["requiredLanguage"] = ddlLanguage.SelectedValue;

            if (Constants.isDebugEnabled)
                Tracer.LogExit(this.Context.Request.Path);

            // Server.Transfer re-executes the page at the same path within the current request,
            // rather than sending a redirect to the browser.
            Context.Server.Transfer(this.Context.Request.Path);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void GoLanguageBtn_Click(object sender, EventArgs e)
        {
            // Does the same as ddlLanguage_SelectedIndexChanged without tracing, for use with the
            // Go button.
            Session["requiredLanguage"] = ddlLanguage.SelectedValue;            
            Context.Server.Transfer(this.Context.Request.Path);
        }
    }
}
