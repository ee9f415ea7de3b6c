namespace UserAccountManager.Admin.Schedules
{
    public partial class SheduleReports
    {
        protected global::Telerik.Web.UI.RadAjaxManagerProxy RadAjaxManagerProxy1;

        protected global::Telerik.Web.UI.RadAjaxLoadingPanel RadAjaxLoadingPanel1;

        protected global::System.Web.UI.HtmlControls.HtmlTable tabSchedules;

        protected global::System.Web.UI.WebControls.Label lblResult;

        protected global::System.Web.UI.WebControls.Button btnAddSchedule;

        protected global::Telerik.Web.UI.RadGrid gridAllSchedules;
    }
}
