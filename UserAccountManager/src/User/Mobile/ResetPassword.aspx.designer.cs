namespace UserAccountManager.User.Mobile
{
    public partial class ResetPassword
    {
        protected global::System.Web.UI.HtmlControls.HtmlLink Link1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Image imgLogo;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Label lblReset;

        protected global::System.Web.UI.WebControls.HyperLink hplHome;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdLanguage;

        protected global::System.Web.UI.WebControls.DropDownList ddlLanguageQuestions;

        protected global::System.Web.UI.WebControls.Button btnGo;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trowLable;

        protected global::System.Web.UI.WebControls.Label lblError;

        protected global::System.Web.UI.HtmlControls.HtmlTable tblContent;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trowScope;

        protected global::System.Web.UI.WebControls.Label lblScope;

        protected global::System.Web.UI.WebControls.DropDownList rcbScopes;

        protected global::System.Web.UI.WebControls.Button btnScope;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trowUser;

        protected global::System.Web.UI.WebControls.Label Label7;

        protected global::System.Web.UI.WebControls.TextBox tbUserName;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trowQuesAns;

        protected global::System.Web.UI.WebControls.Label Label9;

        protected global::System.Web.UI.WebControls.TextBox txtQuestion;

        protected global::System.Web.UI.WebControls.Label Label10;

        protected global::CustomWebControls.CustomTextBox txtAnswer;

        protected global::System.Web.UI.WebControls.Button btnShow1;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trowOptionPicker;

        protected global::System.Web.UI.WebControls.CheckBoxList cblist;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trowMobileCodeVerification;

        protected global::System.Web.UI.WebControls.Label lblMobileCode;

        protected global::System.Web.UI.WebControls.TextBox tbMobileCode;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trowPassword;

        protected global::System.Web.UI.WebControls.Label lbNewPassword;

        protected global::CustomWebControls.CustomTextBox txtNewPassword;

        protected global::System.Web.UI.WebControls.Button btnNewPassword;

        protected global::System.Web.UI.WebControls.Label lbConfirmPassword;

        protected global::CustomWebControls.CustomTextBox txtConfirmPassword;

        protected global::System.Web.UI.WebControls.Button btnConfirmPassword;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trowCaptcha;

        protected global::System.Web.UI.WebControls.Panel pnlCaptcha;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.TextBox TextBox1;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trowBtns;

        protected global::System.Web.UI.WebControls.Button btnNext;

        protected global::System.Web.UI.WebControls.Button btReset;

        protected global::System.Web.UI.WebControls.HyperLink lnkDesktop;
    }
}
