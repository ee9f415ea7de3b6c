/*
 * Lets an admin view, test and save SMTP mail server settings. On the first request, Initialize
 * reads settings XML through the IUserManagement object kept in session and fills the form. The
 * "type" query string picks primary or alternate settings, and the save handler uses the same
 * switch. The test button builds an SMTPMailClient from the form values, sends one message and
 * shows the outcome in lbTest. Save turns the form into MailServerSettings XML, stores it with
 * session-held account details and then queues the client script ConfirmOperation.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using ElreVan.Utilities;
using UserPasswordSelfServiceCommon;
using ElreVan.ElreVanSystem.Security;
using System.Security;
using UserPasswordSelfServiceInterface;

namespace UserAccountManager.Admin.usercontrols
{
    public partial class MailServerSetting : System.Web.UI.UserControl
    {
        [TraceStack]
        protected void Page_Load(object sender, EventArgs e)
        {
            // The label is cleared on every request so a message from an earlier postback does not
            // carry over.
            lbTest.Text = string.Empty;
            // Fields are filled only on the first request; refilling on postback would overwrite
            // the user's edits with the stored values before the click handlers read them.
            if (!this.Page.IsPostBack)
            {
                Initialize();
            }
        }

        [TraceStack]
        protected void btnTestSetting_Click(object sender, EventArgs e)
        {
            lbTest.Visible = true;
            lbTest.Style.Remove(HTMLStyle.display);
            lbTest.Style.Add(HTMLStyle.display, HTMLStyle.inlineDisplay);
            lbTest.Text = "Please wait while mail server settings are verified...";
            string smtpServerName = tbMailServer.Text.Trim();
            int portNo;
            // A port that is not an integer ends the test before any connection is tried, with the
            // message taken from local resources.
            if (!int.TryParse(tbPortAddresss.Text.Trim(), out portNo))
            {
                lbTest.Text = GetLocalResourceObject("DataPortNotValid").ToString();
                return;
            }
            string username = tbUserName.Text.Trim();
            string password = tbPassword.Text.Trim();
            string fromAddress = "mss@localhost.com";
            string toAddress = "mss@localhost.com";
            bool IsSSLEnabled = cbSSLEnabled.Checked;
            // The table is dimmed while the send runs; the finally block removes the opacity
            // whether the send succeeds or fails.
            tableMailServerSettings.Style.Add("opacity", "0.2");
            SMTPMailClient active = new SMTPMailClient(username, password, smtpServerName, portNo, toAddress, fromAddress, IsSSLEnabled);
            try
            {
                active.SendMail(username);
                Tracer.LogExit("Send mail Succeed");
            }
            catch (Exception ex)
            {
                // On failure the exception message is shown and the method returns, so the success
                // text below is never set.
                lbTest.Attributes.Remove(HTMLStyle.display);
                Tracer.LogException(ex);
                lbTest.Attributes.Add(HTMLStyle.display, HTMLStyle.inlineDisplay);
                lbTest.Text = ex.Message;
                return;
            }
            finally
            {
                tableMailServerSettings.Style.Remove("opacity");
            }
            lbTest.Style.Remove(HTMLStyle.display);
            lbTest.Style.Add(HTMLStyle.display, HTMLStyle.inlineDisplay);
            lbTest.Text = GetLocalResourceObject("MailServerVerifyTestResult_Success").ToString();
        }

        [TraceStack]
        private void Initialize()
        {
            MailServerSettings mailSettings = null;
            IUserManagement manager = (IUserManagement)Session[Constants.UserManagementSessionString];
            string xmlString = string.Empty;
            // With no "type" value, the primary settings keyed by the caller ID are loaded; with
            // any value, the alternate settings keyed by the user scope DN are loaded.
            if (string.IsNullOrEmpty(Request.QueryString["type"]))
            {
                xmlString = manager.GetMailServerSettingsXML(Session[Constants.CallerID].ToString());
            }
            else
            {
                xmlString = manager.GetAlternateMailServerSettingsXML(Session["userScopeDN"].ToString());
            }
            mailSettings = MailServerSettings.GetClassFromXML(xmlString);
            // A null result from parsing leaves every field empty.
            if (mailSettings != null)
            {
                tbUserName.Text = mailSettings.userName;
                tbPortAddresss.Text = mailSettings.portAddress.ToString();
                tbMailServer.Text = mailSettings.mailServer;
                cbSSLEnabled.Checked = mailSettings.isSSLEnabled;
                // The password is written through the control's value attribute, not Text, and
                // only when the decoded password is non-empty.
                if (!string.IsNullOrEmpty(SecureStringUtil.GetPasswordStringFromSecureString(mailSettings.password)))
                {
                    tbPassword.Attributes["value"] = SecureStringUtil.GetPasswordStringFromSecureString(mailSettings.password);
                }
            }
        }

        [TraceStack]
        protected void btnSave_Click(object sender, EventArgs e)
        {
            IUserManagement manager = (IUserManagement)Session[Constants.UserManagementSessionString];

            // Unlike the test handler, the values here are not trimmed before saving.
            string pwd = tbPassword.Text;
            MailServerSettings settings = new MailServerSettings();

            settings.mailServer = tbMailServer.Text;
            settings.userName = tbUserName.Text;
            settings.portAddress = int.Parse(tbPortAddresss.Text);
            settings.password = SecureStringUtil.GetSecureStringFromPasswordString(pwd);
            settings.isSSLEnabled = cbSSLEnabled.Checked;

            // The marshal account password is kept in session as a SecureString and converted to a
            // plain string for the save call.
            SecureString marshalAccountPwd = (SecureString)Session[Constants.ElreVanDirectories.MarshalAccountPassword];

            string marshalAccountPassword = SecureStringUtil.GetPasswordStringFromSecureString(marshalAccountPwd);

            string xml = MailServerSettings.GetMailServerSettingXElement(settings);
            // The query string switch matches Initialize, so settings are saved back to the same
            // store they were loaded from.
            if (string.IsNullOrEmpty(Request.QueryString["type"]))
            {
                manager.SaveMailServerSettingsXml(xml, Session[Constants.CallerID].ToString(), Session["serviceAccountName"].ToString(), Session[Constants.User.DomainName].ToString(), marshalAccountPassword);
            }
            else
            {
                manager.SaveAlternateMailServerSettingsXml(xml, Session["userScopeDN"].ToString(), Session["serviceAccountName"].ToString(), Session["userDomain"].ToString(), marshalAccountPassword);
            }

            lbTest.Style.Remove(HTMLStyle.display);
            // The label's display is set to none; the confirmation itself comes from the
            // ConfirmOperation script, which RadAjaxManager queues to run in the browser after the
            // response.
            lbTest.Style.Add(HTMLStyle.display, HTMLStyle.noneDisplay);
            lbTest.Text = GetLocalResourceObject("MailServerSettingsSaveSuccess").ToString();
            Tracer.LogExit("Save successful");
            Telerik.Web.UI.RadAjaxManager.GetCurrent(this.Page).ResponseScripts.Add("ConfirmOperation()");
        }
    }
}
