namespace UserAccountManager.User.Mobile
{
    public partial class Home
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Image imgLogo;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdLanguage;
        protected global::System.Web.UI.WebControls.DropDownList ddlLanguage;
        protected global::System.Web.UI.WebControls.Button BtnGoLanguage;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow scopeRow;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.DropDownList ddlDomain;
        protected global::System.Web.UI.WebControls.Button btnGoDomain;
        protected global::System.Web.UI.WebControls.Label lblError;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divHome;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liEnroll;
        protected global::System.Web.UI.WebControls.HyperLink HyperLink1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liReset;
        protected global::System.Web.UI.WebControls.HyperLink HyperLink2;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liUnlock;
        protected global::System.Web.UI.WebControls.HyperLink HyperLink3;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liChange;
        protected global::System.Web.UI.WebControls.HyperLink HyperLink4;
        protected global::System.Web.UI.WebControls.HyperLink lnkDesktop;
    }
}
