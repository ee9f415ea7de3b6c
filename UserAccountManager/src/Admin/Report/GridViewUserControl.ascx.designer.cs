namespace UserAccountManager.Admin.Report
{
    public partial class GridViewUserControl
    {
        protected global::Telerik.Web.UI.RadAjaxManagerProxy RadAjaxManagerProxy1;

        protected global::Telerik.Web.UI.RadAjaxLoadingPanel RadAjaxLoadingPanel1;

        protected global::System.Web.UI.WebControls.Label lblNoOfRecords;

        protected global::Telerik.Web.UI.RadMenu rmExport;

        protected global::Telerik.Web.UI.RadGrid rgReports;

        protected global::System.Web.UI.WebControls.HiddenField hdReportType;

        protected global::Telerik.Web.UI.RadScriptBlock RadScriptBlock1;
    }
}
