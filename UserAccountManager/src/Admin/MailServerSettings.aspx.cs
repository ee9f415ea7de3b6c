/*
 * Lets an administrator view, test and save the SMTP settings held for the session's user scope.
 * Page_Load sends sessions without a management interface to Login.aspx, and on the first request
 * fills the form from stored XML and enables Save according to the license data in session. Test
 * and Save both run ValidateParameters first. Test sends a mail through SMTPMailClient, while Save
 * turns the form into XML and passes it, with the service-account credentials from session, to the
 * IUserManagement object. The handlers need the session keys "userManagementInterface" and
 * "userScopeDN", and Save also needs the service-account entries.
 */
using System;
using ElreVan.Utilities;
using System.Collections.Generic;
using System.Security;
using System.Web.UI;
using Telerik.Web.UI;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using ElreVan.ElreVanSystem.Security;

namespace UserAccountManager.Admin
{
    /// <summary>
    /// Mail Server Setting Page
    /// </summary>
    public partial class MailServerSettingsPage : ElreVan.Utilities.Common.Page.Basic
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // The current path is saved in "fromPage" before redirecting;
            // Response.Redirect(string) also ends the response, so the session casts below are not
            // reached.
            if (Session["userManagementInterface"] == null)
            {
                this.Session["fromPage"] = this.Request.Url.PathAndQuery;
                Response.Redirect("Login.aspx");
            }

            // Messages are cleared on every request, and click handlers run after Page_Load, so
            // only the current postback's message shows.
            panelResult.Visible = false;
            lbTest.Text = string.Empty;

            IUserManagement obj = (IUserManagement)Session["userManagementInterface"];
            ((Header)Master).SelectedPage = 7;

            // Stored values load only on the first request. On a postback the boxes keep what the
            // user typed, and Test or Save read those values; reloading here would overwrite the
            // user's edits first.
            if (!this.Page.IsPostBack)
            {
                Initialize();
                ValidateLicense();
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Checks run in order: server not blank, port parses as an Int32, user name not blank. The
        /// first failure writes its localized message into lbTest and returns false. TryParse
        /// accepts any Int32, so "0" or "-5" passes.
        /// </summary>
        private bool ValidateParameters()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            lbTest.Text = "";

           if (string.IsNullOrEmpty(tbMailServer.Text.Trim()))
            {
                lbTest.Visible = true;
                lbTest.Style.Remove("width");
                lbTest.Style.Add(HtmlTextWriterStyle.Width, "300px");
                // Replace turns the ''{0}'' placeholder into a single apostrophe instead of
                // formatting a value into it.
                lbTest.Text = GetLocalResourceObject("DataMailServerNotValid").ToString().Replace("''{0}''", "'");
                if (Constants.isDebugEnabled) Tracer.LogExit("Mail Server Not Valid");
                return false;
            }

            int parsedPort;
            if (!int.TryParse(tbPortAddresss.Text.Trim(), out parsedPort))
            {
                lbTest.Visible = true;
                lbTest.Style.Remove("width");
                lbTest.Style.Add(HtmlTextWriterStyle.Width, "300px");
                // The "as" cast yields null unless the runtime page is a
                // UserAccountManager.Users.Basic, and the EscapeApostrophe call then throws.
                lbTest.Text = (this.Page as global::UserAccountManager.Users.Basic).EscapeApostrophe(GetLocalResourceObject("DataPortNotValid").ToString());
                if (Constants.isDebugEnabled) Tracer.LogExit("Port Not Valid");
                return false;
            }

            if (string.IsNullOrEmpty(tbUserName.Text.Trim()))
            {
                lbTest.Visible = true;
                lbTest.Style.Remove("width");
                lbTest.Style.Add(HtmlTextWriterStyle.Width, "320px");
                lbTest.Text = (this.Page as global::UserAccountManager.Users.Basic).EscapeApostrophe(GetLocalResourceObject("DataFromAccountNotValid").ToString());
                if (Constants.isDebugEnabled) Tracer.LogExit("From Account Not Valid");
                return false;
            }

            if (Constants.isDebugEnabled) Tracer.LogExit("Parameters Valid");
            return true;
        }

        protected void btnTestSetting_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            if(!ValidateParameters())
            {
                if (Constants.isDebugEnabled) Tracer.LogExit("Application Not Valid");
                return;
            }

            lbTest.Visible = true;
            lbTest.Style.Remove("width");
            lbTest.Style.Add(HtmlTextWriterStyle.Width, "300px");
            lbTest.Text = "Please Wait.";
            string server = tbMailServer.Text.Trim();
            // ValidateParameters already accepted this same trimmed text, so Parse does not throw
            // on format or overflow here.
            int port = int.Parse(tbPortAddresss.Text.Trim());
            string userName = tbUserName.Text.Trim();
            string password = tbPassword.Text.Trim();

            //Directory Exchange Type should be always authenticated
            string exchangeType = "Authenticated";

            string applicationName = @"company.local";

            bool sslEnabled = cbSSLEnabled.Checked;
            tableMailServerSettings.Style.Add(HtmlTextWriterStyle.Cursor, "wait");
            // The entered account serves as the login and, through SendMail(userName), as the
            // recipient, so a passing test shows the server both accepts the credentials and
            // delivers mail to that address.
            SMTPMailClient smtp = new SMTPMailClient(userName, password, server, port,applicationName,  exchangeType,sslEnabled);
            try
            {
                smtp.SendMail(userName);
                if (Constants.isDebugEnabled) Tracer.LogExit("Test Mail Sent");
            }
            catch (System.Exception ex)
            {
                // The class is removed before the error style is added, so the attribute ends up
                // holding only "ms-StatusError". The return skips the success text.
                lbTest.Attributes.Remove("class");
                if (Constants.isDebugEnabled) Tracer.LogException(ex);
                lbTest.Attributes.Add("class", "ms-StatusError");
                lbTest.Text = ex.Message;
                return;
            }

            lbTest.Style.Remove("width");
            lbTest.Style.Add(HtmlTextWriterStyle.Width, "300px");
            lbTest.Text = (this.Page as global::UserAccountManager.Users.Basic).EscapeApostrophe(GetLocalResourceObject("TestEmailPassed").ToString());
        }

        /// <summary>
        /// Change the view based on License
        /// </summary>
        public void ValidateLicense()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // The direct (int) unboxing below needs an int stored under the upgrade key; if the
            // entry is missing, it throws.
            Dictionary<LicenseFeatureTypes, LicenseStatus> featureStatus = (Dictionary<LicenseFeatureTypes, LicenseStatus>)Session[Constants.SESSION_FEATURE_LICENSE_STATUS];
            int status = (int)Session[Constants.SESSION_UPGRADE_LICENESE_STATUS];

            // If no per-feature dictionary is in session, the CheckLicense result decides: a null
            // or empty string enables Save.
            if (featureStatus == null)
            {
                string result = CheckLicense(Session[Constants.SESSION_LICENSE_STATUS]);
                btnSave.Enabled = string.IsNullOrEmpty(result);
            }
            else
            {
                // A dictionary whose only key is OldLicense redirects to the expired page before
                // any other check.
                if (featureStatus.Keys.Count == 1 && featureStatus.ContainsKey(LicenseFeatureTypes.OldLicense))
                    Response.Redirect("~/LicenseExpired.aspx");

                bool valid = false;

                // The else-if chain lets the first present key among ExternalUser, ITHelpDeskUser
                // and OldLicense decide alone. For example, if ExternalUser is present but not
                // Valid while ITHelpDeskUser is Valid, valid stays false. Both Valid and
                // ValidRolloverAdd count.
                if(featureStatus.ContainsKey(LicenseFeatureTypes.ExternalUser))
                        valid = featureStatus[LicenseFeatureTypes.ExternalUser] == LicenseStatus.Valid || featureStatus[LicenseFeatureTypes.ExternalUser] == LicenseStatus.ValidRolloverAdd;
                else if (!valid && featureStatus.ContainsKey(LicenseFeatureTypes.ITHelpDeskUser))
                    valid = featureStatus[LicenseFeatureTypes.ITHelpDeskUser] == LicenseStatus.Valid || featureStatus[LicenseFeatureTypes.ITHelpDeskUser] == LicenseStatus.ValidRolloverAdd;
                else if (!valid && featureStatus.ContainsKey(LicenseFeatureTypes.OldLicense))
                    valid = featureStatus[LicenseFeatureTypes.OldLicense] == LicenseStatus.Valid || featureStatus[LicenseFeatureTypes.OldLicense] == LicenseStatus.ValidRolloverAdd;

                btnSave.Enabled = valid;
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Loads the XML for the scope DN and copies it into the form. If parsing yields null,
        /// every field keeps its current value.
        /// </summary>
        private void Initialize()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            IUserManagement obj = (IUserManagement)Session["userManagementInterface"];
            string xmlData = obj.GetMailServerSettingsXML(Session["userScopeDN"].ToString());
            MailServerSettings mailSetting = MailServerSettings.GetClassFromXML(xmlData);
            if (mailSetting != null)
            {
                tbUserName.Text = mailSetting.userName;
                tbPortAddresss.Text = mailSetting.portAddress.ToString();
                tbMailServer.Text = mailSetting.mailServer;
                cbSSLEnabled.Checked = mailSetting.isSSLEnabled;
                // The password goes into the rendered value attribute rather than Text. An empty
                // stored password leaves the attribute untouched.
                if (!string.IsNullOrEmpty(SecureStringUtil.GetPasswordStringFromSecureString(mailSetting.password)))
                  tbPassword.Attributes["value"] = SecureStringUtil.GetPasswordStringFromSecureString(mailSetting.password);
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// The setting is built from the untrimmed box text. int.Parse with default styles still
        /// allows surrounding whitespace, so " 25 " gives 25.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            if (!ValidateParameters())
            {
                if (Constants.isDebugEnabled) Tracer.LogExit("Invalid Parameters");
                return;
            }
            IUserManagement obj = (IUserManagement)Session["userManagementInterface"];
            string password = tbPassword.Text;
            MailServerSettings setting = new MailServerSettings();
            setting.mailServer = tbMailServer.Text;
            setting.userName = tbUserName.Text;
            setting.portAddress = int.Parse(tbPortAddresss.Text);
            setting.password = SecureStringUtil.GetSecureStringFromPasswordString(password);
            setting.isSSLEnabled = cbSSLEnabled.Checked;

            // The session service password is turned into a plain string for
            // SaveMailServerSettingsXml. Each Session entry used on the next lines must be
            // non-null, or ToString throws.
            SecureString ssPass = (SecureString)Session["servicePassword"];
            string converted = SecureStringUtil.GetPasswordStringFromSecureString(ssPass);

            string xmlData = MailServerSettings.GetMailServerSettingXElement(setting);
            obj.SaveMailServerSettingsXml(xmlData, Session["userScopeDN"].ToString(), Session["serviceAccountName"].ToString(), Session["userDomain"].ToString(), converted);
            // panelResult, which Page_Load hid, shows the saved message only after the save call
            // returns without throwing.
            panelResult.Visible = true;
            lbResult.Style.Remove("width");
            lbResult.Style.Add(HtmlTextWriterStyle.Width, "300px");
            lbResult.Text = (this.Page as global::UserAccountManager.Users.Basic).EscapeApostrophe(GetLocalResourceObject("DataSaved").ToString());
            if (Constants.isDebugEnabled) Tracer.LogExit("Completed");
        }

        protected void imgBtnClose_Click(object sender, ImageClickEventArgs e)
        {
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // Cancel reloads the stored settings over the posted values. If nothing is stored, the
            // user's edits remain.
            Initialize();
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
    }
}
