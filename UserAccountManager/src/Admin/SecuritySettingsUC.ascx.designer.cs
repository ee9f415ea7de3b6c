namespace UserAccountManager.Admin
{
    public partial class SecuritySettingsUC
    {
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.CheckBox cbShow;
        protected global::System.Web.UI.WebControls.CheckBox cbAllowCaseInsensitiveAnswer;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Telerik.Web.UI.RadNumericTextBox tbNoOfIncorrectAns;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::Telerik.Web.UI.RadNumericTextBox tbLockOutMins;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.CheckBox cbShowCaptcha;
        protected global::System.Web.UI.WebControls.Label lbBackNoise;
        protected global::Telerik.Web.UI.RadComboBox ddlBacknoise;
        protected global::System.Web.UI.WebControls.Label lbLineNoise;
        protected global::Telerik.Web.UI.RadComboBox ddlLineNoise;
        protected global::System.Web.UI.WebControls.Label lbFontWarping;
        protected global::Telerik.Web.UI.RadComboBox ddlFontwarphing;
        protected global::System.Web.UI.WebControls.Label lbLengthText;
        protected global::Telerik.Web.UI.RadNumericTextBox tbLengthText;
        protected global::System.Web.UI.WebControls.CheckBox cbEnableAudioCaptcha;
        protected global::System.Web.UI.WebControls.Label lblDisabled;
    }
}
