/*
 * Handles the form where a user must set a new password at sign-in. On the change button, the code
 * checks the captcha first. It then checks that the new password is non-empty and matches its
 * confirmation. Next it calls the user-management service kept in session: help-desk sessions use
 * the help-desk call, and all others use a policy-checked change followed by a lookup of the
 * user's self-update layout. On success it writes the user name, the new password as a secure
 * string, settings, license data and layout into session for later pages, then calls Redirect,
 * which follows a one-shot target stored in session. On failure the service's message is shown in
 * the message panel.
 */
namespace UserAccountManager 
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Collections.Generic;
    using System.Drawing;
    using svc = UserPasswordSelfServiceInterface;

	public class ChangePasswordAtLogon : UserControl 
	{
        protected Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
        protected Panel pnlContent;
        protected HtmlTable tblChange;
        protected Panel pnlMessage;
        protected Label lblErrMessage;
        protected Panel pnlNote;
        protected Label lblMessage;
        protected Label lblCurrentPassword;
        protected TextBox txtOldPassword;
        protected Label lblNewPassword;
        protected TextBox txtNewPassword;
        protected Label lblConfirmPassword;
        protected TextBox txtCnfrmNewPassword;
        protected HtmlTableRow rowCaptcha;
        protected Telerik.Web.UI.RadCaptcha RadCaptcha1;
        protected Label Label9;
        protected TextBox TextBox4;
        protected Button btnChange;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so an error message only shows on the
            // request that set it.
            pnlMessage.Visible = false;
        }

        protected void btnChange_Click(object sender, EventArgs e)
		{
            // The user name and object id come from session, so the sign-in flow must have stored
            // them before this control posts back; the object id is only used for the self-update
            // settings lookup.
            string Username = Session[CommonServiceConstants.SESSION_NameUserID].ToString();
            string ObjectId = Session[CommonServiceConstants.SESSION_ObjectId].ToString();
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();
            object exRes = null;

            UserPasswordSelfServiceCommon.ServiceCodes serviceCode = new UserPasswordSelfServiceCommon.ServiceCodes();
                
                // A hidden captcha counts as passed, so the change goes ahead when the captcha is
                // not shown.
                if (RadCaptcha1.IsValid || RadCaptcha1.Visible == false)
                {
                    // An empty new password is treated like a mismatch. The comparison is ordinal
                    // and case-sensitive, so "Abc1" and "abc1" do not match.
                    if (!string.IsNullOrEmpty(txtNewPassword.Text) && txtNewPassword.Text.Equals(txtCnfrmNewPassword.Text))
                    {
                        string LDAPServer = Session[CommonServiceConstants.SESSION_LDAPServer].ToString();
                        string AccessInfo = Session[CommonServiceConstants.SESSION_AccessInfo].ToString();
                        

                        svc.IUserManagement service = (svc.IUserManagement)Session[CommonServiceConstants.PROPERTY_UserServiceConnection];
                        // Help-desk sessions take a shorter path that resolves no policy or layout
                        // and passes no LDAP server to the change call.
                        if (Session["IsHelpDesk"] != null && Session[UserPasswordSelfServiceCommon.Constants.IsHelpDesk].Equals(UserPasswordSelfServiceCommon.Constants.IsHelpDeskYes))
                        {
                            // The service reports success by its return value; on failure exRes
                            // carries the message shown to the user.
                            if (service.HelpDeskChangePassword(Username, AccessInfo, txtOldPassword.Text, txtNewPassword.Text, out serviceCode, out exRes))
                            {
                                UserPasswordSelfServiceCommon.GeneralSettings GeneralSettingsClass = UserPasswordSelfServiceCommon.GeneralSettings.GetClassFromXElement(service.GetGeneralSettingsXML(LDAPServer));

                                Session[CommonServiceConstants.SESSION_Username] = Username;
                                // The new password is kept in session as a secure string rather
                                // than as plain text, for the pages reached after the redirect.
                                Session[CommonServiceConstants.SESSION_ChangedPassword] = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetSecureStringFromPasswordString(txtNewPassword.Text);
                                Session[CommonServiceConstants.SESSION_LDAPServer] = LDAPServer;
                                Session[CommonServiceConstants.SESSION_AccessInfo] = AccessInfo;
                                Session["InstalledFeaturesCode"] = GeneralSettingsClass.InstalledFeaturesCode;
                                // CheckLicense reuses serviceCode, so LicenseCode holds the
                                // license check's code, not the code from the password change.
                                Session["LicenseRights"] = service.CheckLicense(out serviceCode);
                                Session["LicenseCode"] = serviceCode;

                                // The label is cleared before Redirect; if no redirect target is
                                // in session, the page renders again with this empty label.
                                lblErrMessage.Visible = true;
                                lblErrMessage.Text = "";
                                lblErrMessage.Font.Size = 15;
                                lblErrMessage.ForeColor = System.Drawing.Color.Black;
                                Redirect();
                            }
                            else
                            {
                                pnlMessage.Visible = true;
                                lblErrMessage.Text = exRes.ToString();
                            }
                        }
                        else
                        {
                            UserPasswordSelfServiceCommon.SelfServicePolicySettings PolicyClass = (UserPasswordSelfServiceCommon.SelfServicePolicySettings)Session["GetPolicySettingsClass"];

                            // The policy is resolved fresh for this user. The same XML is passed
                            // to ChangePassword and parsed here so its layout name can be read.
                            string PolicyXML = service.ResolvePolicyForUser(Username, LDAPServer, AccessInfo, out serviceCode);
                            UserPasswordSelfServiceCommon.SelfServicePolicySettings PolicyClassX = UserPasswordSelfServiceCommon.SelfServicePolicySettings.GetClassFromXElement(PolicyXML);

                            if (service.ChangePassword(LDAPServer,
                                                        AccessInfo,
                                                        PolicyXML,
                                                        Username,
                                                        txtOldPassword.Text,
                                                        txtNewPassword.Text,
                                                        Request.UserHostAddress,
                                                        (string)Session[UserPasswordSelfServiceCommon.Constants.culture],
                                                        out serviceCode,
                                                        out exRes))
                            {
                                UserPasswordSelfServiceCommon.NewSelfUpdateManagement NewSelfUpdateManagementClass = null;
                                string newselfupdatemanagementxml = "";

                                // When the policy names a layout, that layout's XML is looked up
                                // by name among all self-update settings. Otherwise the service
                                // resolves a layout for the trimmed user name.
                                if (!string.IsNullOrEmpty(PolicyClassX.layout))
                                {
                                    string GetAllSelfUpdateSettingsXML = service.GetAllSelfUpdateSettingXML(LDAPServer, Username, AccessInfo, ObjectId);
                                    Dictionary<string, string> ConditionalSelfUpdateLayoutsDictionary = UserPasswordSelfServiceCommon.SelfServicePolicySettings.DictionaryOfResetPolicy(GetAllSelfUpdateSettingsXML);
                                    // An unknown layout name leaves the XML empty, so no layout
                                    // object is built. The exception is only logged when debug is
                                    // on.
                                    try
                                    {
                                        newselfupdatemanagementxml = ConditionalSelfUpdateLayoutsDictionary[PolicyClassX.layout];
                                    }
                                    catch (KeyNotFoundException exception)
                                    {
                                        if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                                        {
                                            ElreVan.Utilities.Tracer.LogException(exception);
                                        }
                                    }
                                }
                                else
                                {
                                    newselfupdatemanagementxml = service.ResolveLayoutForUser(Username.Trim(), LDAPServer, AccessInfo, out serviceCode);
                                }

                                // With no layout XML, null is stored under NewSelfUpdateManagement
                                // in session.
                                if (!string.IsNullOrEmpty(newselfupdatemanagementxml))
                                {
                                    NewSelfUpdateManagementClass = UserPasswordSelfServiceCommon.NewSelfUpdateManagement.GetClassFromXElement(newselfupdatemanagementxml);
                                }

                                UserPasswordSelfServiceCommon.GeneralSettings GeneralSettingsClass = UserPasswordSelfServiceCommon.GeneralSettings.GetClassFromXElement(service.GetGeneralSettingsXML(LDAPServer));
                                Session[CommonServiceConstants.SESSION_Username] = Username;
                                Session[CommonServiceConstants.SESSION_ChangedPassword] = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetSecureStringFromPasswordString(txtNewPassword.Text);
                                Session[CommonServiceConstants.SESSION_LDAPServer] = LDAPServer;
                                Session[CommonServiceConstants.SESSION_AccessInfo] = AccessInfo;
                                Session[UserPasswordSelfServiceCommon.Constants.ResolvedPolicy] = PolicyClassX;
                                Session["NewSelfUpdateManagement"] = NewSelfUpdateManagementClass;
                                Session["InstalledFeaturesCode"] = GeneralSettingsClass.InstalledFeaturesCode;
                                Session["LicenseRights"] = service.CheckLicense(out serviceCode);
                                Session["LicenseCode"] = serviceCode;

                                lblErrMessage.Visible = true;
                                lblErrMessage.Text = "";
                                lblErrMessage.Font.Size = 15;
                                lblErrMessage.ForeColor = System.Drawing.Color.Black;
                                Redirect();
                            }
                            else
                            {
                                pnlMessage.Visible = true;
                                lblErrMessage.Text = exRes.ToString();
                            }
                        }

                        // Reached when the change call fails, or when Redirect found no target;
                        // Response.Redirect(url) ends the response.
                        if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                            ElreVan.Utilities.Tracer.Log("Password modified");
                    }
                    else
                    {
                        pnlMessage.Visible = true;
                        // The same resource message covers both an empty new password and a
                        // confirmation that differs.
                        lblErrMessage.Text = GetLocalResourceObject("PasswordsMatch").ToString();

                        if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                            ElreVan.Utilities.Tracer.Log("Password entered are not matching");
                    }
                }
                else 
                {
                    // Only the captcha's error message is set; the passwords are not checked and
                    // the service is not called.
                    RadCaptcha1.ErrorMessage = GetLocalResourceObject("InvalidCAPTCHA").ToString();
                }
		}

        /// <summary>
        /// Navigates only when a redirect target is in session. It clears that target, the
        /// formatting syntax and the cached general settings XML before redirecting, so a later
        /// visit cannot reuse them. For example, a target equal to the alternate referrer goes to
        /// the skin folder path if one is stored, otherwise to the alternate default URL.
        /// </summary>
        private void Redirect()
        {
            if (Session[CommonServiceConstants.SESSION_RedirectTo] != null)
            {
                string ch = Session[CommonServiceConstants.SESSION_RedirectTo].ToString();
                Session[CommonServiceConstants.SESSION_RedirectTo] = null;
                Session[CommonServiceConstants.SESSION_FormattingSyntax] = null;
                Session[CommonServiceConstants.SESSION_GeneralSettingsXML] = null;
                if (ch.Equals(CommonServiceConstants.URL_AlternateReferrer))
                {
                    if (Session[CommonServiceConstants.SESSION_SkinFolderFullPath] == null)
                        Response.Redirect(CommonServiceConstants.URL_AlternateDefaultURL);
                    else
                        Response.Redirect(Session[CommonServiceConstants.SESSION_SkinFolderFullPath].ToString());
                }
                else if (ch.Equals(CommonServiceConstants.URL_SecondaryReferrer))
                {
                    if (Session[CommonServiceConstants.SESSION_SkinFolderFullPath] == null)
                        Response.Redirect(CommonServiceConstants.URL_SecondaryDefaultURL);
                    else
                        Response.Redirect(Session[CommonServiceConstants.SESSION_SkinFolderFullPath].ToString());
                }
                else if (ch.Equals(CommonServiceConstants.URL_FairPasswordComparator))
                {
                    if (Session[CommonServiceConstants.SESSION_OtherInformation] == null)
                        Response.Redirect(CommonServiceConstants.URL_ChangePasswordDefaultURL);
                    else
                    {
                        if (Session[CommonServiceConstants.SESSION_OtherInformation].ToString().ToLowerInvariant().Contains("http://") || 
                            Session[CommonServiceConstants.SESSION_OtherInformation].ToString().ToLowerInvariant().Contains("https://"))
                            Response.Redirect(CommonServiceConstants.URL_ChangePasswordDefaultURL);
                        else
                            Response.Redirect(Session[CommonServiceConstants.SESSION_OtherInformation].ToString());
                    }
                }
                else
                {
                    // Any other target value gets the same choice: the skin folder path if set,
                    // else the default change-password URL.
                    if (Session[CommonServiceConstants.SESSION_SkinFolderFullPath] == null)
                        Response.Redirect(CommonServiceConstants.URL_ChangePasswordDefaultURL);
                    else
                        Response.Redirect(Session[CommonServiceConstants.SESSION_SkinFolderFullPath].ToString());
                }
            }
        }
	}
}
