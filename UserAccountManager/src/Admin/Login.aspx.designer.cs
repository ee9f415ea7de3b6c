namespace UserAccountManager.Admin
{
    public partial class Login
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlTable Table1;
        protected global::System.Web.UI.WebControls.Image imgLogo;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label lbResult;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow scopeRow;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Telerik.Web.UI.RadComboBox listDomain;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.TextBox tbUserName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvUser;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.TextBox tbPassword;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvPassword;
        protected global::System.Web.UI.WebControls.Button btLogin;
        protected global::System.Web.UI.WebControls.Label lblEvaluate;
        protected global::System.Web.UI.WebControls.HyperLink hlEndUser;
        protected global::System.Web.UI.WebControls.HyperLink hlEndUserMobile;
        protected global::System.Web.UI.WebControls.HyperLink hlHelpDesk;
        protected global::Telerik.Web.UI.RadWindow rwChangePassword;
        protected global::System.Web.UI.UserControl ChangePasswordAtLogon;
    }
}
