/*
 * Loads the saved password-reset policy into this panel's controls and writes the admin's choices
 * back into a SelfServicePolicySettings object. The upper limit on the question count is set in
 * two places: Page_Load copies it from the sibling QuestionAnswerSettings control, and
 * SetSelfServicePolicySettings takes it from noOfQuestions. Both places feed the numeric box's
 * MaxValue and the hidden field hidMax. The count is stored as -1 when every question must be
 * answered. The next-logon choice maps to the radio list by position, so the list order and the
 * enum cases must stay aligned.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Security.Principal;
using System.Web.UI.HtmlControls;
using UserAccountManager;
using UserPasswordSelfServiceCommon;
using ElreVan;
using ElreVan.Security;
using ElreVan.Utilities;
using ConfigMgmt;
using Telerik.Web.UI;

namespace UserAccountManager.Admin
{
    public partial class PasswordResetSettings : PolicySettings
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The lookup is by ID in the parent, so it only finds the control when both panels
            // share a parent; if nothing is found (in the policy page the tab's view of that name
            // is found), the limit keeps its earlier value.
            Control control = this.Parent.FindControl("QuestionAnswerSettings") as QuestionAnswerSettings;
            if (control != null)
            {
                QuestionAnswerSettings qaSettings = (QuestionAnswerSettings)control;
                hidMax.Value = qaSettings.NoOfQuestions;
                // NoOfQuestions is a string, so it is copied as is into hidMax but must be parsed
                // for MaxValue; double.Parse throws if it is not numeric.
                tbNoOfQns.MaxValue = double.Parse(qaSettings.NoOfQuestions);
            }
        }

        public override bool GetSelfServicePolicySettings(SelfServicePolicySettings selfServicePolicySettings, out string localResourceKey)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            bool ret = true;
            localResourceKey = string.Empty;
            selfServicePolicySettings.EnabledOnPasswordReset = this.cbEnable.Checked;
            selfServicePolicySettings.UnlockOnPasswordReset = this.cbUnlock.Checked;
            // -1 stands for all questions; otherwise the typed count is parsed, so "3" gives 3, and
            // a box that is empty or not a number refuses the save with InvalidNumber.
            if (this.rbAllQnsReset.Checked == true)
                selfServicePolicySettings.noOfQnsToAnswerOnReset = -1;
            else
            {
                try
                {
                    selfServicePolicySettings.noOfQnsToAnswerOnReset = int.Parse(this.tbNoOfQns.Text);
                }
                catch
                {
                    ret = false;
                    localResourceKey = ServiceCodes.InvalidNumber.ToString();
                }
            }
            // The list position picks the enum: 0 means must change, 1 means must not, and 2 means
            // taken from AD. With nothing selected the index is -1, and the field keeps its prior
            // value.
            switch (this.rblChangepwd.SelectedIndex)
            { 
                case 0:
                    selfServicePolicySettings.changePwdAtNextLogon = UserMustChangePasswordAtNextLogon.Enable;
                    break;
                case 1:
                    selfServicePolicySettings.changePwdAtNextLogon = UserMustChangePasswordAtNextLogon.Disable;
                    break;
                case 2:
                    selfServicePolicySettings.changePwdAtNextLogon = UserMustChangePasswordAtNextLogon.Show;
                    break;
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(ret);
            return ret;
        }

        public override void SetSelfServicePolicySettings(SelfServicePolicySettings settings)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            this.cbEnable.Checked = settings.EnabledOnPasswordReset;
            this.cbUnlock.Checked = settings.UnlockOnPasswordReset;
            tbNoOfQns.MaxValue = settings.noOfQuestions;
            this.hidMax.Value = settings.noOfQuestions.ToString();

            // This reverses the -1 rule: -1 checks the all-questions radio, and any other value
            // checks the count radio and shows the number. Both radios are set so that exactly one
            // is checked.
            if (-1 == settings.noOfQnsToAnswerOnReset)
            {
                this.rbAllQnsReset.Checked = true;
                this.rbNoOfQnsReset.Checked = false;
            }
            else
            {
                this.rbNoOfQnsReset.Checked = true;
                this.tbNoOfQns.Text = settings.noOfQnsToAnswerOnReset.ToString();
                this.rbAllQnsReset.Checked = false;
            }
            // Each case maps back to the position used when reading; any other value leaves the
            // list selection unchanged.
            switch(settings.changePwdAtNextLogon)
            {
                case UserMustChangePasswordAtNextLogon.Enable:
                    this.rblChangepwd.SelectedIndex = 0;
                    break;
                case UserMustChangePasswordAtNextLogon.Disable:
                    this.rblChangepwd.SelectedIndex = 1;
                    break;
                case UserMustChangePasswordAtNextLogon.Show:
                    this.rblChangepwd.SelectedIndex = 2;
                    break;
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        protected override void LoadStartUpScript()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<Script language='Javascript'>");
            // ValidnoOfQns passes the client IDs of the all-questions radio and the numeric box to
            // validateRadioAndRadInput, along with error texts; {0} and {1} stay literal in the
            // range message.
            sb.Append("function " + "ValidnoOfQns" + "() " + "{ validateRadioAndRadInput('" + rbAllQnsReset.ClientID + "','");
            sb.Append(this.tbNoOfQns.ClientID + "',false,0,'Enter valid number of security questions','Enter valid number of security questions'");
            sb.Append(",'','.'," + "'" + "Please enter a value between {0} and {1}." + "'" + ");}");
            // The check runs at once during an async postback; otherwise it is queued on the
            // PageRequestManager endRequest event.
            sb.Append("if (Sys.WebForms.PageRequestManager.getInstance().get_isInAsyncPostBack()) " +
                        "executeFunction(" + "ValidnoOfQns" + ");" +
                        "else Sys.WebForms.PageRequestManager.getInstance().add_endRequest(function () " +
                        "{ executeFunction(" + "ValidnoOfQns" + ");});");
            // When the box's client object is found, its _onBlur handler is replaced with an empty
            // function.
            sb.Append("if($find('" + this.tbNoOfQns.ClientID +"')!=null) $find('" + this.tbNoOfQns.ClientID + "')._onBlur=function(){};");
            // ResetSelection unchecks the count radio and checks the all-questions radio on the
            // client.
            sb.Append(" function ResetSelection() {" +
            " var rblResetSelection=document.getElementById('" + rbNoOfQnsReset.ClientID + "');rblResetSelection.checked=false;");
            sb.Append("var rblResetSelectionall=document.getElementById('" + rbAllQnsReset.ClientID + "');rblResetSelectionall.checked=true;}");
            sb.Append("</Script>");
            // The UniqueID key makes each control instance register its script once per page.
            ScriptManager.RegisterStartupScript(Page, typeof(System.Web.UI.Page),
                                         this.UniqueID, sb.ToString(), false);
        }
    }
}
