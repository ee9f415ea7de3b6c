namespace UserAccountManager.Admin
{

    public partial class _Default
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

        protected global::Telerik.Web.UI.RadAjaxLoadingPanel RadAjaxLoadingPanel1;

        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;

        protected global::System.Web.UI.WebControls.Panel panelResult;

        protected global::System.Web.UI.WebControls.Label lbResult;

        protected global::Telerik.Web.UI.RadAsyncUpload rauImportPolicy;

        protected global::Telerik.Web.UI.RadMenu radMenuNewPolicy;

        protected global::Telerik.Web.UI.RadGrid RadGrid1;

        protected global::System.Web.UI.WebControls.ObjectDataSource cmbDataSource;

        protected global::System.Web.UI.WebControls.CheckBox cbReenroll;

        protected global::System.Web.UI.WebControls.Label lbNote;

        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;

        protected global::Telerik.Web.UI.RadWindow rwConfirm;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::Telerik.Web.UI.RadScriptBlock RadScriptBlock1;
    }
}
