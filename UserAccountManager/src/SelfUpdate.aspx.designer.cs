namespace UserAccountManager
{

    public partial class SelfUpdate
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Telerik.Web.UI.RadAjaxManager radAjaxManager;

        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;

        protected global::System.Web.UI.WebControls.Panel panelResult;

        protected global::System.Web.UI.WebControls.Label lbResult;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        protected global::System.Web.UI.HtmlControls.HtmlTable layout;

        protected global::Telerik.Web.UI.RadTabStrip rdbSelfUpdate;

        protected global::Telerik.Web.UI.RadMultiPage mpSelfUpdate;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Panel panelPopUp;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected SeachObjectUserControl ucManager;

        protected global::System.Web.UI.WebControls.Button btnOK;

        protected global::System.Web.UI.WebControls.Button btnNo;

        protected global::System.Web.UI.WebControls.HiddenField hidAttribute;

        protected global::System.Web.UI.WebControls.LinkButton LinkButton1;

        protected global::AjaxControlToolkit.ModalPopupExtender mpeSearchBox;

        protected global::System.Web.UI.WebControls.HiddenField imageData;
    }
}
