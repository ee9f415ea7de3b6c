namespace UserAccountManager
{
    public partial class Home
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlTable tableBody;
        protected global::System.Web.UI.WebControls.Image imgLogo;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel pnlLanguageBar;
        protected global::Telerik.Web.UI.RadComboBox ddlLanguageQuestions;
        protected global::System.Web.UI.WebControls.Panel Login;
        protected global::Telerik.Web.UI.RadComboBox rcbScopes;
        protected global::System.Web.UI.WebControls.HyperLink hlLogin;
        protected global::System.Web.UI.WebControls.Panel pnlNoFeatures;
        protected global::System.Web.UI.WebControls.Label lblNoFeatures;
        protected global::System.Web.UI.WebControls.Panel pnlContent;
        protected global::System.Web.UI.WebControls.Panel pnlHome;
        protected global::System.Web.UI.HtmlControls.HtmlTable tabFeatures;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowEnroll;
        protected global::System.Web.UI.WebControls.Label lblEnroll;
        protected global::System.Web.UI.WebControls.Label lblEnrollMessage;
        protected global::System.Web.UI.WebControls.LinkButton lnkBtnEnroll;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowReset;
        protected global::System.Web.UI.WebControls.Label lblResetPassword;
        protected global::System.Web.UI.WebControls.Label lblResetPasswordMessage;
        protected global::System.Web.UI.WebControls.HyperLink hlReset;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowUnlock;
        protected global::System.Web.UI.WebControls.Label lblUnlockAccount;
        protected global::System.Web.UI.WebControls.Label lblUnlockAccountMessage;
        protected global::System.Web.UI.WebControls.HyperLink hlUnlock;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowChange;
        protected global::System.Web.UI.WebControls.Label lblChangePassword;
        protected global::System.Web.UI.WebControls.Label lblChangePasswordMessage;
        protected global::System.Web.UI.WebControls.LinkButton lnkBtnChange;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowSelf;
        protected global::System.Web.UI.WebControls.Label lblUpdateProfile;
        protected global::System.Web.UI.WebControls.Label lblUpdateProfileMessage;
        protected global::System.Web.UI.WebControls.HyperLink hlSelf;
        protected global::System.Web.UI.WebControls.Panel pnlEnroll;
        protected global::System.Web.UI.WebControls.Label lblPageTitle;
        protected global::System.Web.UI.HtmlControls.HtmlTable tabLogin;
        protected global::System.Web.UI.WebControls.Panel pnlMessage;
        protected global::System.Web.UI.WebControls.Label lbResult;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow scopeRow;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::Telerik.Web.UI.RadComboBox ddlDomain;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.TextBox tbUserName;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.TextBox tbPassword;
        protected global::System.Web.UI.WebControls.Button btnLogin;
        protected global::System.Web.UI.WebControls.HiddenField hfUrl;
        protected global::System.Web.UI.WebControls.PlaceHolder phEnroll;
        protected global::System.Web.UI.WebControls.HyperLink lnkDesktop;
        protected global::Telerik.Web.UI.RadWindow rwChangePassword;
        protected ChangePasswordAtLogon ChangePasswordAtLogon;
    }
}
