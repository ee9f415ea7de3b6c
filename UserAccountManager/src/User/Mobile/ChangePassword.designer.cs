namespace UserAccountManager.User.Mobile
{

    public partial class ChangePassword
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Image imgLogo;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.HyperLink hplHome;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdLanguage;
        protected global::System.Web.UI.WebControls.DropDownList ddlLanguage;
        protected global::System.Web.UI.WebControls.Button BtnGoLanguage;
        protected global::System.Web.UI.WebControls.Label lblError;
        protected global::System.Web.UI.HtmlControls.HtmlTable tablelogin;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow scopeRow;
        protected global::System.Web.UI.WebControls.Label lblScope;
        protected global::System.Web.UI.WebControls.DropDownList ddlDomain;
        protected global::System.Web.UI.WebControls.Button Button2;
        protected global::System.Web.UI.WebControls.Label lblUserName;
        protected global::System.Web.UI.WebControls.TextBox tbUserName;
        protected global::System.Web.UI.WebControls.Button btnLogin;
        protected global::System.Web.UI.HtmlControls.HtmlTable changePwdTable;
        protected global::System.Web.UI.WebControls.Label Label9;
        protected global::CustomWebControls.CustomTextBox txtOldPassword;
        protected global::System.Web.UI.WebControls.Button btnShowOldPassword;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::CustomWebControls.CustomTextBox txtNewPassword;
        protected global::System.Web.UI.WebControls.Button btnShowNewPassword;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::CustomWebControls.CustomTextBox txtConfirmPassword;
        protected global::System.Web.UI.WebControls.Button btnShowConfirmPassword;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowCaptcha;
        protected global::System.Web.UI.WebControls.Panel pnlCaptcha;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox TextBox1;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.HyperLink lnkDesktop;
    }
}
