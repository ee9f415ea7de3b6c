namespace UserAccountManager
{
    public partial class ChangePassword
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Panel pnlDisable;
        protected global::System.Web.UI.WebControls.Label lblDisable;
        protected global::System.Web.UI.WebControls.Panel pnlResult;
        protected global::System.Web.UI.WebControls.Label lblError;
        protected global::System.Web.UI.HtmlControls.HtmlTable changePwdTable;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow cellInstruction;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow cellSpecialInstruction;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSpecialInstruction;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow cellComplexityInstruction;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divComplexityInstruction;
        protected global::System.Web.UI.WebControls.Label Label9;
        protected global::CustomWebControls.CustomTextBox txtOldPassword;
        protected global::System.Web.UI.WebControls.CheckBox cbOldPassword;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::CustomWebControls.CustomTextBox txtNewPassword;
        protected global::AjaxControlToolkit.PasswordStrength PasswordStrength2;
        protected global::System.Web.UI.WebControls.CheckBox cbNewPassword;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::CustomWebControls.CustomTextBox txtCnfrmNewPassword;
        protected global::System.Web.UI.WebControls.CheckBox cbConfirmNewPassword;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowCaptcha;
        protected global::System.Web.UI.WebControls.Panel pnlCaptcha;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox TextBox1;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
