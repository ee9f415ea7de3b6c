/*
 * Resets a directory account's password from a help-desk form. Page_Load requires a referrer and
 * the help-desk session object. It then uses the session's help-desk and user-management objects
 * to show or hide options according to the loaded settings, and on a first load with a
 * query-string value it fills in the account and its display name. A client-side CallServer
 * function sends a typed account name back through RaiseCallbackEvent, which stores the looked-up
 * display name in a field that GetCallbackResult returns in the same request. Button1_Click checks
 * for blank fields, the account's licence and a matching confirmation before asking the help-desk
 * object to reset the password, optionally forcing a change at next logon and unlocking the
 * account.
 */
namespace UserAccountManager.HelpDesk
{
	using System;
	using System.Drawing;
	using System.Linq;
	using System.Web;
	using System.Collections.Generic;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using ElreVan.ElreVanSystem.Security;
	using ElreVan.Utilities;
	using UserAccountManager.Authentication;
	using UserAccountManager.MasterPages;
	using UserAccountManager.EndUser;
	using UserAccountManager.Reports;
	using System.Security;

	using IHelpDeskManagement = UserPasswordSelfServiceInterface.IHelpDeskManagement;
	using UserPasswordSelfServiceCommon;
	using IUserManagement = UserPasswordSelfServiceInterface.IUserManagement;

	/// <summary>
	/// ElreVan UA&PM Web Interface for reset user password in HelpDesk Module
	/// </summary>
	public class ResetPassword : Web, ICallbackEventHandler
	{
		protected global::System.Web.UI.ScriptManager ScriptManager1;
		protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;
		protected global::System.Web.UI.WebControls.Label Label1;
		protected global::System.Web.UI.WebControls.Panel Panel1;
		protected global::System.Web.UI.WebControls.Panel pnlResult;
		protected global::System.Web.UI.WebControls.Label lblError;
		protected global::System.Web.UI.WebControls.Label Label2;
		protected global::System.Web.UI.WebControls.TextBox txtUserName;
		protected global::System.Web.UI.WebControls.Label lblDisplayName;
		protected global::System.Web.UI.WebControls.Label Label3;
		/// <summary>
		/// New password entry; Button1_Click sends this value to the reset only when it equals
		/// txtPassword0 exactly.
		/// </summary>
		protected CustomWebControls.CustomTextBox txtPassword;
		protected global::System.Web.UI.WebControls.CheckBox cbNewPassword;
		protected global::System.Web.UI.WebControls.Button btnRandomPwd;
		protected global::System.Web.UI.WebControls.Label Label4;
		/// <summary>
		/// Confirmation entry, compared with txtPassword before any reset is attempted.
		/// </summary>
		protected CustomWebControls.CustomTextBox txtPassword0;
		protected global::System.Web.UI.WebControls.CheckBox cbConfirmNewPassword;
		protected global::System.Web.UI.WebControls.CheckBox cbChangePasswordAtNextLogon;
		protected global::System.Web.UI.WebControls.CheckBox cbUnlockAccount;
		protected global::System.Web.UI.WebControls.Button Button1;
		protected global::AjaxControlToolkit.RoundedCornersExtender RoundedCornersExtender1;

		/// <summary>
		/// Carries the display name from RaiseCallbackEvent to GetCallbackResult, since ASP.NET
		/// calls the two one after the other on the same page instance during a callback.
		/// </summary>
		private String callBackDisplayName = String.Empty;

		/// <summary>
		/// Page load event which validates the session state and configures the reset form from the help desk settings
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event argument</param>
		[global::ElreVan.Utilities.Logger.CodeObfuscation]
		protected void
		Page_Load(Object sender, EventArgs e)
		{
			if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogEntrace(Request.Url.ToString());
			// Both a referrer and the help-desk session object are required, so opening the URL
			// directly, or after the session expires, goes through Redirect, and Response.Redirect
			// ends the response there.
			if (Request.UrlReferrer == null || Session[UserPasswordSelfServiceCommon.Constants.HelpDeskManipulator] == null) Redirect();

			pnlResult.Visible = false;
			IHelpDeskManagement helpdesk = (IHelpDeskManagement)Session[UserPasswordSelfServiceCommon.Constants.HelpDeskManipulator];
			Object userGUID = Session[UserPasswordSelfServiceCommon.Constants.UserGUID];
			// Settings are reloaded on every request, including postbacks and callbacks, from the
			// XML returned for the session's user GUID.
			HelpDeskSettings pSettings = HelpDeskSettings.LoadSettings(helpdesk.GetHelpDeskSettingsXml(userGUID.ToString()));
			IUserManagement pManager = (IUserManagement)Session[UserPasswordSelfServiceCommon.Constants.UserManipulator];
			GeneralSettings gSettings = GeneralSettings.GetClassFromXElement(pManager.GetGeneralSettingsXML(Session[UserPasswordSelfServiceCommon.Constants.DomainName].ToString()));

			cbConfirmNewPassword.Visible = pSettings.showPassword;
			cbNewPassword.Visible = pSettings.showPassword;

			// The next-logon option is offered only when the setting holds the enum's default
			// (zero) value.
			cbChangePasswordAtNextLogon.Visible = default(UserMustChangePasswordAtNextLogon) == pSettings.changePwdAtNextLogon;
			cbUnlockAccount.Visible = pSettings.showUnlock;
			btnRandomPwd.Visible = pSettings.enableRandomPasswordGeneration;

			// The cast throws InvalidCastException if this page is ever given a master page other
			// than HelpDesk.
			HelpDesk master = (HelpDesk)Master;
			master.SelectedPage = 0;

			string displayName;
			// Filling the form only when it is not a postback keeps a name the operator has typed
			// from being overwritten when the form is submitted.
			if (!String.IsNullOrEmpty(Request.QueryString[Constants.SamAccountName]) && !Page.IsPostBack)
			{
				// The query-string value is passed to a GUID lookup, so the link carries the
				// account's GUID and the text box receives the resolved account name.
				txtUserName.Text = pManager.GetSamAccNamefromGuid(Request.QueryString[UserPasswordSelfServiceCommon.Constants.SamAccountName]);
				displayName = pManager.GetDisplayNameFromSamAccountName(txtUserName.Text, Session[UserPasswordSelfServiceCommon.Constants.DomainName].ToString());
				// The resource message is shown as it is, while a found name is HTML-encoded
				// before being wrapped in bold tags, because the label renders its text as markup.
				if (String.IsNullOrEmpty(displayName)) displayName = GetLocalResourceObject("elrevan_NoSuchUser").ToString();
				else displayName = String.Format("<b>{0}</b>", HttpUtility.HtmlEncode(displayName));
				lblDisplayName.Visible = true;
				lblDisplayName.Text = displayName;
			}

			// Custom Callback to show the UserDisplay Name
			ClientScriptManager cs = ClientScript;
			// The client variable arg becomes the eventArgument of RaiseCallbackEvent, and the
			// result string is handed to the client function ReceiveServerData with an empty
			// context.
			string cbReference = cs.GetCallbackEventReference(this, "arg", "ReceiveServerData", "");
			String callbackScript = "function CallServer(arg, context){" + cbReference + ";}";
			cs.RegisterClientScriptBlock(GetType(), "CallServer", callbackScript, true);

			if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit();
		}

		/// <summary>
		///Call back function from AD for getting DisplayNames
		/// </summary>
		[global::ElreVan.Utilities.Logger.CodeObfuscation]
		public string
		GetCallbackResult()
		{
			return callBackDisplayName;
		}

		/// <summary>
		/// Call back function to AD to get the display name
		/// </summary>
		/// <param name="eventArgument"></param>
		[global::ElreVan.Utilities.Logger.CodeObfuscation]
		public void
		RaiseCallbackEvent(String
		eventArgument)
		{
			String userDisplayName = String.Empty;

			// On an empty argument the field keeps its empty initial value, so the client receives
			// an empty string.
			if (!String.IsNullOrEmpty(eventArgument))
			{
				IUserManagement userManager = (IUserManagement)Session[UserPasswordSelfServiceCommon.Constants.UserManipulator];
				userDisplayName = userManager.GetDisplayNameFromSamAccountName(eventArgument, Session[UserPasswordSelfServiceCommon.Constants.DomainName].ToString());

				#region All List of Exceptions
				// The manager reports a server failure with the "#badserver" marker instead of a
				// name, which is replaced by the global message of the same key.
				if ("#badserver" == userDisplayName)
					userDisplayName = this.GetGlobalResourceObject("elrevan_Messages", "#badserver").ToString();
				else if (String.IsNullOrEmpty(userDisplayName))
					userDisplayName = this.GetLocalResourceObject("elrevan_NoSuchUser").ToString();
				else
					userDisplayName = String.Format("<b>{0}</b>", HttpUtility.HtmlEncode(userDisplayName));
				#endregion

				callBackDisplayName = userDisplayName;
			}
		}

		/// <summary>
		/// Event for generate random password using UAM server API
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event argument</param>
		[global::ElreVan.Utilities.Logger.CodeObfuscation]
		protected void
		btnRandomPwd_Click(Object
		sender, EventArgs
		e)
		{
			IHelpDeskManagement helpdesk = (IHelpDeskManagement)Session[UserPasswordSelfServiceCommon.Constants.HelpDeskManipulator];
			// Only the first password box is filled, so the operator must still enter the
			// confirmation by hand before Button1_Click accepts the reset.
			txtPassword.Text = helpdesk.GenerateRandomPassword();
		}

		/// <summary>
		/// Redirect to the agents' sign-in page if the session is expired
		/// </summary>
		[global::ElreVan.Utilities.Logger.CodeObfuscation]
		private void
		Redirect()
		{
			if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogEntrace("not authenticated, redirecting to default page");
			// The session is cleared first, and the return path is stored afterwards so that the
			// clear does not remove it.
			Session.Clear();
			Session[UserPasswordSelfServiceCommon.Constants.PreviousPageReference] = "HelpDesk/ResetPassword.aspx";
			if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit("redirecting to default page");
			Response.Redirect("~/HelpDesk/Default.aspx");
		}

		/// <summary>
		/// Event to reset user password using UAM server API
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event argument</param>
		[global::ElreVan.Utilities.Logger.CodeObfuscation]
		protected void
		Button1_Click(Object
		sender, EventArgs
		e)
		{
			if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogEntrace();
			// The result panel starts as an info area and is switched to an error area by each
			// early return below.
			pnlResult.Visible = true;
			pnlResult.CssClass = "InfoArea";

			String resultString = null;
			ServiceCodes serviceCode;
			Object userGuid = Session[UserPasswordSelfServiceCommon.Constants.UserGUID];

			#region Check for blank fields validation
			// Unlike the later checks, this test does not trim the name, so a name made only of
			// spaces passes here and reaches the licence check trimmed to empty.
			if (String.IsNullOrEmpty(txtUserName.Text) || String.IsNullOrEmpty(txtPassword.Text) || String.IsNullOrEmpty(txtPassword0.Text))
			{
				lblError.Text = GetGlobalResourceObject("elrevan_Messages", "elrevan_NullPwdMatch").ToString();
				pnlResult.CssClass = "ErrorArea";
				return;
			}
			#endregion

			IHelpDeskManagement helpdesk = (IHelpDeskManagement)Session[UserPasswordSelfServiceCommon.Constants.HelpDeskManipulator];

			//check if the user is licensed
			IUserManagement pManager = ((IUserManagement)Session[UserPasswordSelfServiceCommon.Constants.UserManipulator]);
			// The licence check runs before the passwords are compared, so an unlicensed account
			// is reported even when the two entries differ.
			if (!pManager.IsLicensedUser(txtUserName.Text.Trim(), Session[UserPasswordSelfServiceCommon.Constants.DomainName].ToString(), Session[UserPasswordSelfServiceCommon.Constants.AdminName].ToString(),
				LicenseFeatureTypes.HelpDesk, out serviceCode))
			{
				lblError.Text = GetErrorMessages(txtUserName.Text, serviceCode);
				pnlResult.CssClass = "ErrorArea";
				return;
			}

			#region New/Confirm Password validation
			// String.Equals performs an ordinal, case-sensitive comparison on untrimmed text, so
			// "Pass1" and "pass1 " count as a mismatch.
			if (txtPassword.Text.Equals(txtPassword0.Text))
			{
				// The admin password is kept in the session as a SecureString and is turned into a
				// plain string only for the reset call.
				String adminPass = SecureStringUtil.GetPasswordStringFromSecureString((SecureString)Session[UserPasswordSelfServiceCommon.Constants.AdminPasswordSecureString]);
				// The session domain is passed twice, once as the target account's domain and once
				// as the admin's domain, along with the client's IP address.
				if (helpdesk.ResetUserPassword(userGuid.ToString(), Session[UserPasswordSelfServiceCommon.Constants.DomainName].ToString(), txtUserName.Text.Trim(), txtPassword.Text,
					Session[UserPasswordSelfServiceCommon.Constants.AdminName].ToString(), Session[UserPasswordSelfServiceCommon.Constants.DomainName].ToString(),
					adminPass, Request.UserHostAddress, out resultString, cbChangePasswordAtNextLogon.Checked, cbUnlockAccount.Checked, out serviceCode))
					pnlResult.CssClass = "InfoArea";
				else
					pnlResult.CssClass = "ErrorArea";
				// The message is built from the result string and service code whatever the reset
				// returned, so success and failure both show through the same label.
				lblError.Text = GetErrorMessages(resultString, serviceCode);
			}
			else
			{
				// On a mismatch no reset is attempted, and the message is shown in bold.
				lblError.Font.Bold = true;
				lblError.Text = GetLocalResourceObject("elrevan_PasswordErr").ToString();
			}
			#endregion

			if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit();
		}

		/// <summary>
		/// Event to change the password display from encrept to text
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event argument</param>
		[global::ElreVan.Utilities.Logger.CodeObfuscation]
		protected void
		CBNewPassword_CheckedChanged(Object
		sender, EventArgs
		e)
		{
			if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogEntrace();
			// Checking the box switches the field to plain text so the typed password is visible,
			// and unchecking it masks the field again.
			if (cbNewPassword.Checked) txtPassword.TextMode = TextBoxMode.SingleLine;
			else txtPassword.TextMode = TextBoxMode.Password;
			if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit();
		}

		/// <summary>
		///  Event to change the confirm password display from encrept to text
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event argument</param>
		[global::ElreVan.Utilities.Logger.CodeObfuscation]
		protected void
		cbConfirmNewPassword_CheckedChanged(Object
		sender, EventArgs
		e)
		{
			if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogEntrace();
			// Same toggle as for the new password, applied to the confirmation field.
			if (cbConfirmNewPassword.Checked) txtPassword0.TextMode = TextBoxMode.SingleLine;
			else txtPassword0.TextMode = TextBoxMode.Password;
			if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled) Tracer.LogExit();
		}

		/// <param name="sender">Event sender</param>
		/// <param name="e">Event argument</param>
		[global::ElreVan.Utilities.Logger.CodeObfuscation]
		protected void
		cbPassword_CheckedChanged(Object
		sender, EventArgs
		e)
		{
		}
	}
}
