namespace UserAccountManager.Admin
{
    public partial class ExcludeObject
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

        protected global::Telerik.Web.UI.RadAjaxLoadingPanel LoadPanel;

        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;

        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;

        protected global::Telerik.Web.UI.RadWindow radWindow;

        protected global::System.Web.UI.WebControls.Panel panelResult;

        protected global::System.Web.UI.WebControls.Label lbResult;

        protected global::Telerik.Web.UI.RadDockZone RadDockZone1;

        protected global::Telerik.Web.UI.RadDock RadDock1;

        protected global::System.Web.UI.WebControls.Label lblNote;

        protected SelectScope ucSelectScope;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
