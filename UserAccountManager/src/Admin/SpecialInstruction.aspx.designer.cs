namespace UserAccountManager.Admin
{
    public partial class SpecialInstruction
    {
        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Panel panelResult;
        protected global::System.Web.UI.WebControls.Label lbResult;
        protected global::Telerik.Web.UI.RadDockZone RadDockZone1;
        protected global::Telerik.Web.UI.RadDock RadDock1;
        protected global::System.Web.UI.WebControls.CheckBox cbPasswordComplexityInstruction;
        protected global::System.Web.UI.WebControls.Label lbPasswordComplexityInstruction;
        protected global::System.Web.UI.WebControls.CheckBox cbEnrollIns;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::Telerik.Web.UI.RadEditor reEnroll;
        protected global::Telerik.Web.UI.RadMenu rmCopy;
        protected global::System.Web.UI.WebControls.CheckBox cbPasswordReset;
        protected global::System.Web.UI.WebControls.Label lbPasswordReset;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Telerik.Web.UI.RadEditor reReset;
        protected global::System.Web.UI.WebControls.CheckBox cbPasswordChange;
        protected global::System.Web.UI.WebControls.Label lbPasswordChange;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Telerik.Web.UI.RadEditor reChange;
        protected global::System.Web.UI.WebControls.Label lblDisabled;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
