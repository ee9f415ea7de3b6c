namespace UserAccountManager.Admin.HelpDesk
{
    public partial class HelpDesk
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Telerik.Web.UI.RadTabStrip rtsMenu;
        protected global::Telerik.Web.UI.RadMultiPage RadMultiPage1;
        protected global::Telerik.Web.UI.RadPageView RadPageView1;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder cphAdminContent;
    }
}
