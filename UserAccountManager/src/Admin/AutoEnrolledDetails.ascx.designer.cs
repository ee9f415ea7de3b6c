namespace UserAccountManager.Admin
{
    public partial class AutoEnrolledDetails
    {
        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

        protected global::System.Web.UI.WebControls.Panel pnlEnrolledDetail;

        protected global::System.Web.UI.HtmlControls.HtmlTable tabProgress;

        protected global::System.Web.UI.WebControls.Label lblProgress;

        protected global::System.Web.UI.WebControls.Button btnStop;

        protected global::Telerik.Web.UI.RadGrid RadGrid1;

        protected global::System.Web.UI.WebControls.Button btnClose;

        protected global::Telerik.Web.UI.RadScriptBlock RadScriptBlock1;
    }
}
