namespace UserAccountManager
{
    public partial class SelectScopePage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Panel SelectScopepanel;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label lbSelectScope;
        protected global::System.Web.UI.WebControls.DropDownList ddlSelectScope;
        protected global::System.Web.UI.WebControls.Button btnSelectScopeOK;
        protected global::System.Web.UI.WebControls.LinkButton LinkButton1;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;
    }
}
