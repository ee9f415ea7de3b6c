namespace UserAccountManager.Admin
{
    public partial class EnableDisableSettings
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;

        protected global::System.Web.UI.WebControls.Panel panelResult;

        protected global::System.Web.UI.WebControls.Label lbResult;

        protected global::Telerik.Web.UI.RadDockZone RadDockZone1;

        protected global::Telerik.Web.UI.RadDock RadDock1;

        protected global::System.Web.UI.WebControls.CheckBox cbEnroll;

        protected global::System.Web.UI.WebControls.CheckBox cbPasswordReset;

        protected global::System.Web.UI.WebControls.CheckBox cbChangePassword;

        protected global::System.Web.UI.WebControls.CheckBox cbUnlock;

        protected global::System.Web.UI.WebControls.CheckBox cbUserSelfUpdate;

        protected global::System.Web.UI.WebControls.Label lblDisabled;

        protected global::System.Web.UI.WebControls.Button btSave;

        protected global::System.Web.UI.WebControls.Button btCancel;
    }
}
