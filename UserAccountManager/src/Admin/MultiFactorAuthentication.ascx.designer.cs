namespace UserAccountManager.Admin
{
    public partial class MultiFactorAuthentication
    {
        protected global::System.Web.UI.WebControls.Label lblPwdResetMethods;

        protected global::Telerik.Web.UI.RadListBox rlbMethods;

        protected global::System.Web.UI.WebControls.RadioButton rbSelectedMethods;

        protected global::System.Web.UI.WebControls.Label lblSelectAll;

        protected global::System.Web.UI.WebControls.RadioButton rbAnyNMethods;

        protected global::System.Web.UI.WebControls.Label lblAnyMethods1;

        protected global::Telerik.Web.UI.RadNumericTextBox rntbNoOfMethods;

        protected global::System.Web.UI.WebControls.Label lblAnyMethods2;

        protected global::System.Web.UI.WebControls.Label lblMultiFactorMsg;

        protected global::System.Web.UI.WebControls.Label lblArrange;
    }
}
