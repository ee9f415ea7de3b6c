namespace UserAccountManager.Admin
{
    public partial class WebForm1
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

        protected global::Telerik.Web.UI.RadAjaxLoadingPanel RadAjaxLoadingPanel1;

        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;

        protected global::System.Web.UI.WebControls.Panel chartTray;

        protected global::System.Web.UI.WebControls.Label lbAsd;

        protected global::System.Web.UI.WebControls.ImageButton imgRefresh;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell enrollChart;

        protected global::System.Web.UI.DataVisualization.Charting.Chart Chart1;

        protected global::System.Web.UI.DataVisualization.Charting.Chart Chart2;

        protected global::System.Web.UI.DataVisualization.Charting.Chart Chart3;

        protected global::System.Web.UI.DataVisualization.Charting.Chart Chart4;

        protected global::System.Web.UI.WebControls.Panel auditTray;

        protected global::System.Web.UI.WebControls.Label lblAuditTitle;

        protected global::Telerik.Web.UI.RadComboBox ddlAuditMode;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divHeadRotator;

        protected global::System.Web.UI.WebControls.Repeater repeaterAudits;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.Label lbStatusReport;

        protected global::System.Web.UI.WebControls.ImageButton imgPassExpUsers;

        protected global::System.Web.UI.WebControls.HyperLink lnkPassExpUsers;

        protected global::System.Web.UI.WebControls.ImageButton imgEnabledUsr;

        protected global::System.Web.UI.WebControls.HyperLink lnkEnabledUsr;

        protected global::System.Web.UI.WebControls.ImageButton imgDisabledUsr;

        protected global::System.Web.UI.WebControls.HyperLink lnkDisbleUsr;

        protected global::System.Web.UI.WebControls.ImageButton imgLockedUsr;

        protected global::System.Web.UI.WebControls.HyperLink lnkLockedUsr;

        protected global::System.Web.UI.WebControls.ImageButton imgUnlockedUsr;

        protected global::System.Web.UI.WebControls.HyperLink lnkUnlockUsr;

        protected global::System.Web.UI.WebControls.HyperLink lnkMore;
    }
}
