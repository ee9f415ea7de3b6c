namespace UserAccountManager.Admin
{
    public partial class AutoEnroll
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;
        protected global::Telerik.Web.UI.RadAjaxLoadingPanel RadAjaxLoadingPanel1;
        protected global::Telerik.Web.UI.RadDockZone RadDockZone1;
        protected global::Telerik.Web.UI.RadDock RadDock1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Telerik.Web.UI.RadComboBox ddlUnenroll;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell policyRow;
        protected global::System.Web.UI.WebControls.Label lblPolicy;
        protected global::Telerik.Web.UI.RadComboBox ddlPolicies;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell objectRow;
        protected SelectScope ucSelectScope;
        protected global::System.Web.UI.WebControls.Button btnUnenroll;
        protected global::System.Web.UI.WebControls.Panel panelEnrollResult;
        protected global::System.Web.UI.WebControls.LinkButton LinkButton4;
        protected UserWithoutMail ucResult;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeResult;
        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager2;
        protected global::Telerik.Web.UI.RadWindow radWindow2;
        protected global::Telerik.Web.UI.RadScriptBlock RadScriptBlock1;

        public new Header Master
        {
            get
            {
                return (Header)base.Master;
            }
        }
    }
}
