namespace UserAccountManager.HelpDesk
{
    public partial class HelpDesk
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Panel pnlSearchResult;
        protected SearchUser SearchUser;
        protected global::System.Web.UI.WebControls.Image imgLogo;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label lblName;
        protected global::System.Web.UI.WebControls.LinkButton lnkbtnLogOut;
        protected global::Telerik.Web.UI.RadMenu RadMenu1;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell cellLanguage;
        protected global::Telerik.Web.UI.RadMenu radMenuLanguage;
        protected global::System.Web.UI.WebControls.Panel panelHelpDeskContent;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
    }
}
