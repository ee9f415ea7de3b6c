namespace UserAccountManager.Admin
{
    public partial class AddViewQuestions
    {
        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;
        protected global::Telerik.Web.UI.RadAjaxManagerProxy RadAjaxManagerProxy1;
        protected global::Telerik.Web.UI.RadAjaxLoadingPanel LoadPanel;
        protected global::Telerik.Web.UI.RadMenu RadMenu1;
        protected global::Telerik.Web.UI.RadGrid RadGrid1;
    }
}
