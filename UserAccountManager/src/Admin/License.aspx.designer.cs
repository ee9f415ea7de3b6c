namespace UserAccountManager.Admin
{
    public partial class License
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Telerik.Web.UI.RadAjaxLoadingPanel RadAjaxLoadingPanel1;
        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;
        protected global::System.Web.UI.WebControls.Panel panelResult;
        protected global::System.Web.UI.WebControls.Label lbResult;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::Telerik.Web.UI.RadDockZone RadDockZone1;
        protected global::Telerik.Web.UI.RadDock RadDock1;
        protected global::System.Web.UI.HtmlControls.HtmlTable tabLicense;
        protected global::System.Web.UI.WebControls.Label Label9;
        protected global::System.Web.UI.WebControls.Label lblDomain;
        protected global::System.Web.UI.WebControls.Image imgDomain;
        protected global::System.Web.UI.WebControls.Label Label10;
        protected global::System.Web.UI.WebControls.Label lblMachine;
        protected global::System.Web.UI.WebControls.Image imgMachine;
        protected global::System.Web.UI.WebControls.Button btnRequest;
        protected global::System.Web.UI.WebControls.Button btnRegister;
        protected global::Telerik.Web.UI.RadGrid rgFeatures;
        protected global::Telerik.Web.UI.RadGrid rgLicScopes;
        protected global::Telerik.Web.UI.RadScriptBlock RadScriptBlock1;
        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;
        protected global::Telerik.Web.UI.RadWindow rwRequest;
        protected global::Telerik.Web.UI.RadWindow rwRegister;
        protected global::Telerik.Web.UI.RadWindow rwSelectScope;
    }
}
