namespace UserAccountManager.Admin.Report
{
    public partial class ReportsMaster
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;

        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;

        protected global::Telerik.Web.UI.RadTabStrip rtsMenu;

        protected global::Telerik.Web.UI.RadMultiPage rmpContent;

        protected global::Telerik.Web.UI.RadPageView RadPageView1;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder cphReportContent;

        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;

        protected global::Telerik.Web.UI.RadWindow radWindow;
    }
}
