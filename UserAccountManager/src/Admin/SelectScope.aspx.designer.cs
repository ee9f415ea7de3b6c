namespace UserAccountManager.Admin
{
    public partial class SelectScope
    {
        protected global::Telerik.Web.UI.RadAjaxManagerProxy RadAjaxManagerProxy1;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowHeader;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowPicker;
        protected global::Telerik.Web.UI.RadComboBox ddlObject;
        protected global::System.Web.UI.WebControls.HiddenField hidInner;
        protected global::System.Web.UI.WebControls.Button btnBrowse;
        protected global::Telerik.Web.UI.RadGrid gridObjects;
    }
}
