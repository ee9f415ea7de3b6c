namespace UserAccountManager.Admin
{

    public partial class AutoEnrollUsers1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;
        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
        protected global::Telerik.Web.UI.RadAjaxLoadingPanel RadAjaxLoadingPanel1;
        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;
        protected global::Telerik.Web.UI.RadWindow radWindow;
        protected global::Telerik.Web.UI.RadWindow rwAutoEnrollConfirm;
        protected global::System.Web.UI.WebControls.Label Label10;
        protected global::System.Web.UI.WebControls.Button btnReenroll;
        protected global::System.Web.UI.WebControls.Button btnSkip;
        protected global::System.Web.UI.WebControls.Label lbMessage;
        protected global::Telerik.Web.UI.RadTabStrip RadTabStrip1;
        protected global::Telerik.Web.UI.RadMultiPage RadMultiPage1;
        protected global::Telerik.Web.UI.RadPageView step1;
        protected global::System.Web.UI.WebControls.LinkButton lnkViewUsers;
        protected global::Telerik.Web.UI.RadGrid RadGrid1;
        protected global::Telerik.Web.UI.RadPageView step2;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Telerik.Web.UI.RadComboBox ddlEnroll;
        protected SelectScope ucSelectScope;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnBack;
        protected global::System.Web.UI.WebControls.Button btEnroll;
        protected global::Telerik.Web.UI.RadScriptBlock RadScriptBlock1;
    }
}
