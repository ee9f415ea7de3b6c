namespace UserAccountManager.Admin.HelpDesk
{
    public partial class Permissions
    {
        protected global::System.Web.UI.WebControls.Panel panelResult;
        protected global::System.Web.UI.WebControls.Label lbResult;
        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
        protected global::Telerik.Web.UI.RadAjaxLoadingPanel RadAjaxLoadingPanel1;
        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;
        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;
        protected global::Telerik.Web.UI.RadDockZone RadDockZone1;
        protected global::Telerik.Web.UI.RadDock RadDock1;
        protected global::System.Web.UI.WebControls.Panel panelContainer;
        protected global::Telerik.Web.UI.RadGrid radGridPermission;
        protected global::System.Web.UI.WebControls.Label lblNote;
        protected global::System.Web.UI.WebControls.Panel Panel4;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Panel panelPopup;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell dragCell;
        protected global::System.Web.UI.WebControls.Label LbPopHead;
        protected global::System.Web.UI.WebControls.Image Image1;
        protected global::System.Web.UI.WebControls.Label lbpoptext;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnDuCancel;
        protected global::System.Web.UI.WebControls.LinkButton lbMpeTarget;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeNotallowed;
        protected global::Telerik.Web.UI.RadScriptBlock RadScriptBlock1;
    }
}
