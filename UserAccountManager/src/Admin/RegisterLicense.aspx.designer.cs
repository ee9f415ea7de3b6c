namespace UserAccountManager.Admin
{
    public partial class RegisterLicense
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;

        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

        protected global::Telerik.Web.UI.RadAjaxLoadingPanel RadAjaxLoadingPanel1;

        protected global::System.Web.UI.WebControls.Panel pnlResult;

        protected global::System.Web.UI.WebControls.Label lblResult;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::Telerik.Web.UI.RadAsyncUpload rauLicenseFile;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Label lblDomain;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.Label lblMachine;

        protected global::Telerik.Web.UI.RadGrid rgFeatures;

        protected global::System.Web.UI.WebControls.Button btnRegister;
    }
}
