namespace UserAccountManager
{
    public partial class MultiStringUserControl
    {
        protected global::Telerik.Web.UI.RadListBox lbVals;
        protected global::System.Web.UI.WebControls.HiddenField hidAddOrEdit;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnEdit;
        protected global::System.Web.UI.WebControls.Button btnRemove;
        protected global::System.Web.UI.WebControls.Panel panelPopUp;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblText;
        protected global::System.Web.UI.WebControls.TextBox tbValToAdd;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.LinkButton LinkButton1;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeAddVal;
    }
}
