/*
 * Maps the e-mail notification part of a self-service policy onto this page's check boxes and
 * numeric boxes, and back again. SetSelfServicePolicySettings fills the controls from a policy and
 * keeps the policy's mail configuration in session state. GetSelfServicePolicySettings copies the
 * controls back into a policy and restores that mail configuration from the same session entry, so
 * a Set call must come earlier in the same session. LoadStartUpScript emits client script that
 * re-evaluates the day boxes whenever either expiry check box is clicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using UserPasswordSelfServiceCommon;
using ElreVanService;
using UserPasswordSelfServiceInterface;
using ElreVan.Utilities;

namespace UserAccountManager.Admin
{
	public class EmailNotificationSettings : PolicySettings
	{
		#region Controls

		protected System.Web.UI.WebControls.Label Label15;
		protected System.Web.UI.WebControls.Panel Panel1;
		protected System.Web.UI.WebControls.LinkButton LinkButton1;
		protected System.Web.UI.WebControls.CheckBox cbMailPasswordReset;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.CheckBox cbNoteMailAfterEnroll;
		protected System.Web.UI.WebControls.Label lbNoteMailAfterEnroll;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.CheckBox cbMailPasswordChange;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label12;
		protected System.Web.UI.WebControls.CheckBox cbPasswordGonnaExpire;
		protected System.Web.UI.WebControls.Label Label5;
		protected Telerik.Web.UI.RadNumericTextBox tbUser;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label Label13;
		protected System.Web.UI.WebControls.CheckBox cbReportToManager;
		protected System.Web.UI.WebControls.Label Label7;
		protected Telerik.Web.UI.RadNumericTextBox tbManager;
		protected System.Web.UI.WebControls.Label Label9;
		protected System.Web.UI.WebControls.Label Label14;
		protected System.Web.UI.WebControls.Label Label10;
		protected System.Web.UI.WebControls.Label Labe20;
		protected System.Web.UI.WebControls.Label Label21;
		protected System.Web.UI.WebControls.Label Label22;
		protected System.Web.UI.WebControls.Label Label23;
		protected System.Web.UI.WebControls.Label Label25;
		protected System.Web.UI.WebControls.Label Label26;
		protected System.Web.UI.WebControls.Label LabelNewPassword;
		protected System.Web.UI.WebControls.Label LabelPWText;
		protected System.Web.UI.WebControls.Label Label11;
		protected System.Web.UI.WebControls.Label Label28;
		protected System.Web.UI.WebControls.Label Label29;

		#endregion

		private String callBackVal = string.Empty;
		
		protected void Page_Load(object sender, EventArgs e)
		{
			
		}
		private void UpdateSettings(String id)
		{
			
		}

		/// <summary>
		/// Fills the five notification check boxes and the two day counts from the policy. It then
		/// stores the policy's mail configuration in session so that a later
		/// GetSelfServicePolicySettings can hand it back unchanged.
		/// </summary>
		public override void SetSelfServicePolicySettings(SelfServicePolicySettings selfServicePolicy)
		{
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();

			cbMailPasswordChange.Checked = selfServicePolicy.EnablePasswordChangeNotification;
			cbMailPasswordReset.Checked = selfServicePolicy.EnablePasswordResetNotification;
			cbPasswordGonnaExpire.Checked = selfServicePolicy.EnableSoonToExpireUserNotification;
			cbReportToManager.Checked = selfServicePolicy.EnableSoonToExpireManagerNotification;
			cbNoteMailAfterEnroll.Checked = selfServicePolicy.EnableEnrollmentNotification;

            // The day counts are written as plain text and read back with int.Parse, so they must
            // stay whole numbers.
            tbUser.Text = selfServicePolicy.SoonToExpireDays.ToString();

            tbManager.Text = selfServicePolicy.SoonToExpireManagerDays.ToString();
			// Must run on every load that shows a policy, because the session entry it writes is
			// the only source for ConfigSettings when the page saves.
			InitializeMailConfigure(selfServicePolicy);

            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
		}

		/// <summary>
		/// Copies the page state into the given policy and returns false, with a resource key in
		/// localResourceKey, when a day box holds no whole number or the stored mail configuration
		/// is rejected. The policy fields are overwritten before these checks, so the caller's
		/// object is changed even when false is returned.
		/// </summary>
		public override bool GetSelfServicePolicySettings(SelfServicePolicySettings selfServicePolicy, out String localResourceKey)
		{
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();

			Boolean success = true;
			localResourceKey = string.Empty;
            selfServicePolicy.EnablePasswordChangeNotification = cbMailPasswordChange.Checked;
            selfServicePolicy.EnablePasswordResetNotification = cbMailPasswordReset.Checked;
            selfServicePolicy.EnableSoonToExpireUserNotification = cbPasswordGonnaExpire.Checked;
            selfServicePolicy.EnableSoonToExpireManagerNotification = cbReportToManager.Checked;
            selfServicePolicy.EnableEnrollmentNotification = cbNoteMailAfterEnroll.Checked;
            // Empty or non-numeric text, for example "" or "7.5", makes int.Parse throw, and the
            // save is refused with InvalidNumber.
            try
            {
                selfServicePolicy.SoonToExpireDays = int.Parse(tbUser.Text);
                selfServicePolicy.SoonToExpireManagerDays = int.Parse(tbManager.Text);
            }
            catch
            {
                success = false;
                localResourceKey = ServiceCodes.InvalidNumber.ToString();
            }
            // Reads back the object stored by InitializeMailConfigure under the same session key.
            // If that entry is missing, the cast gives null.
            selfServicePolicy.ConfigSettings = (MailConfigurationSettings)Session["mSettings"];
			String Xelemment = selfServicePolicy.ConfigSettings.GetXElementFromClass();
			// The configuration is serialised and searched as raw text. If the text contains
			// either marker anywhere, the save is refused.
			if (Xelemment.Contains("PASSWORDCHANGE") || Xelemment.Contains("PASSWORDRESET"))
			{
                if (Constants.isDebugEnabled)
                    ElreVan.Utilities.Tracer.LogExit("PASSWORDCHANGE");
				// The key is returned to the caller, which can use it to look up the message to
				// show.
				localResourceKey = "EmailConfigDoesNotSave";
				success = false;
			}

            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(success);

			return success;
		}
		public void GetSelfSerVicePolicySettings(SelfServicePolicySettings selfServicePolicy)
		{
		}
		
		//Load All Languages.
		private void LoadLanguages(DropDownList ddlLanguages)
		{
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();

            //Collections to Save All Languages Information(Key:Language Code;Value:Display Name.)
            Dictionary<string, string> lists = UserPasswordSelfServiceCommon.GeneralSettings.AllLanguages;
			//Collect all Languages Information, and Save in the DropDownList Control
			ddlLanguages.Items.Clear();
			foreach (KeyValuePair<string, string> entry in lists)
			{
				ListItem item = new ListItem();
				item.Text = entry.Value;
				item.Value = entry.Key;
				ddlLanguages.Items.Add(item);
			}

            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
		}

		private void InitializeMailConfigure(SelfServicePolicySettings selfServicePolicy)
		{
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();

            // Stores a reference to the policy's configuration object under the key that
            // GetSelfServicePolicySettings reads.
            Session["mSettings"] = selfServicePolicy.ConfigSettings;

            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
		}

		/// <summary>
		/// Builds one script block from the controls' rendered client IDs. The IDs are only known
		/// on the server, so the script cannot be static. The block wraps each expiry check box's
		/// onclick so that it calls CheckChecked before any handler the control already had. It
		/// then calls CheckChecked once so the boxes start in the right state.
		/// </summary>
		protected override void LoadStartUpScript()
		{
			StringBuilder strbScript = new StringBuilder();
			strbScript.Append("var cbReportToManager ='"+tbManager.ClientID+"';");
			strbScript.Append("var tbManager = '" + tbUser.ClientID + "';var cbReportToManager = '"+cbReportToManager.ClientID+"';");
			strbScript.Append("var cbPasswordGonnaExpire='"+cbPasswordGonnaExpire.ClientID+"';");
			// The names that the next line looks up; this tab has none of the last five controls.
			strbScript.Append("var tbUser='" + tbUser.ClientID + "';var cbDeleteAccordWhenUser='';var cbMoveWhenAssignClass='';var cbMailtoUser='';var tbClassName='';var tbClearProfile='';");
			strbScript.Append("var cbReportToManagerState=$find(cbReportToManager);; var tbManagerState = $find(tbManager);var cbDeleteAccordWhenUserState = $find(cbDeleteAccordWhenUser);var cbMoveWhenAssignClassState = $find(cbMoveWhenAssignClass);var cbMailtoUserState = $find(cbMailtoUser);var cbDeleteAccordWhenUserState = $find(cbDeleteAccordWhenUser);var tbClassNameState = $find(tbClassName);var tbClearProfileState = $find(tbClearProfile);var tbUserState = $find(tbUser); var cbPasswordGonnaExpireState = $find(cbPasswordGonnaExpire);");
			strbScript.Append("var cbMoveWhenAssignClassChecked=false;var cbMailtoDirectParentChecked=false;");
			strbScript.Append("var cbReportToManagerElement=document.getElementById('" + cbReportToManager.ClientID + "');var cbReportToManagerCacheClick = cbReportToManagerElement.onclick;cbReportToManagerElement.onclick=function(){CheckChecked();if(cbReportToManagerCacheClick){cbReportToManagerCacheClick();}};");
			// These later assignments replace the earlier values of tbUserState and tbManagerState
			// with the components found by client ID. CheckChecked reads the variables only when
			// it runs, so it sees the replaced values.
			strbScript.Append("var tbUserState = $find('" + tbUser.ClientID + "');");
			// The user day box is enabled only while the expiry check box's component reports
			// _checked and the manager check box component was found. Otherwise the user day box
			// is disabled.
			strbScript.Append("function CheckChecked(){if( cbReportToManagerState &&cbReportToManagerState._checked){ tbManagerState.enable(); }else{ tbManagerState.enable();} if(cbReportToManagerState &&cbPasswordGonnaExpireState._checked) { tbUserState.enable();} else{ tbUserState.disable();}}");
			strbScript.Append("var cbPasswordGonnaExpireElement=document.getElementById('" + cbPasswordGonnaExpire.ClientID + "');var cbPasswordGonnaExpireCacheClick = cbPasswordGonnaExpireElement.onclick;cbPasswordGonnaExpireElement.onclick=function(){CheckChecked();if(cbPasswordGonnaExpireCacheClick){cbPasswordGonnaExpireCacheClick();}};");
			strbScript.Append("var tbManagerState = $find('" + tbManager.ClientID + "');");
            strbScript.Append("var cbMoveWhenAssignClassStateCacheClick;" +
                "var cbMailtoUserStateCacheClick;" +
                "var cbDeleteAccordWhenUserStateCacheClick;" +
                "var tbClassNameStateCacheChanged;" +
                "var tbClearProfileStateKeyUp;" +
                "var cbWhenAssignProfileCheck;" +
                "var tbLowerLimitCheckChecked;" +
                "var tbUpperLimitCheckChecked;" +
                "var cbAutomaticallyMoveStateCheck;" +
                "var tbAutomaticallyMoveCacheChanged;");
			// Runs once at page start so the boxes match the check boxes as rendered, before any
			// click.
			strbScript.Append("CheckChecked();");

			// Uses the control's UniqueID as the key, so a second registration with the same key
			// during one request is ignored. The true argument makes the script manager add the
			// script tags.
			ScriptManager.RegisterStartupScript(this.Page, typeof(Page), this.UniqueID, strbScript.ToString(), true);
		}
	}
}
