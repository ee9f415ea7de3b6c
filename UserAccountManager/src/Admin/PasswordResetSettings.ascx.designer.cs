namespace UserAccountManager.Admin
{
    public partial class PasswordResetSettings
    {
        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.RadioButton rbAllQnsReset;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.RadioButton rbNoOfQnsReset;

        protected global::System.Web.UI.WebControls.Label Label7;

        protected global::Telerik.Web.UI.RadNumericTextBox tbNoOfQns;

        protected global::System.Web.UI.WebControls.HiddenField hidMax;

        protected global::System.Web.UI.WebControls.Label Label8;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.CheckBox cbEnable;

        protected global::System.Web.UI.WebControls.CheckBox cbUnlock;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.WebControls.RadioButtonList rblChangepwd;
    }
}
