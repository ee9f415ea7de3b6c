namespace UserAccountManager.Admin
{
    public partial class RequestLicense
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

        protected global::Telerik.Web.UI.RadAjaxLoadingPanel RadAjaxLoadingPanel1;

        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label lblDomain;

        protected global::System.Web.UI.WebControls.Image imgDomain;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.Label lblMachine;

        protected global::System.Web.UI.WebControls.Image imgMachine;

        protected global::System.Web.UI.WebControls.Panel pnlResult;

        protected global::System.Web.UI.WebControls.Label lblErrorMessage;

        protected global::Telerik.Web.UI.RadGrid rgFeatures;

        protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource1;

        protected global::Telerik.Web.UI.GridDropDownListColumnEditor ceFeature;

        protected global::Telerik.Web.UI.GridTextBoxColumnEditor ceNoOfLic;

        protected global::Telerik.Web.UI.GridDateTimeColumnEditor ceValidTo;

        protected global::Telerik.Web.UI.GridDateTimeColumnEditor ceValidFrom;

        protected global::Telerik.Web.UI.GridTextBoxColumnEditor ceError;

        protected global::System.Web.UI.WebControls.Button btnRequest;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Label lblNote;
    }
}
