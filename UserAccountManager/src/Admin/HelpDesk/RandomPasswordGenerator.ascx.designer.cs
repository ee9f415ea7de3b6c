namespace UserAccountManager.Admin.HelpDesk
{
    public partial class RandomPasswordSettings
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label lblPwdMaxLength;

        protected global::Telerik.Web.UI.RadNumericTextBox rntPwdMaxLength;

        protected global::System.Web.UI.WebControls.Label lblPwdMinLength;

        protected global::Telerik.Web.UI.RadNumericTextBox rntPwdMinLength;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Label lblNoOfNumerals;

        protected global::Telerik.Web.UI.RadNumericTextBox rntNoOfNumerals;

        protected global::System.Web.UI.WebControls.Label lblNoOfUpperchars;

        protected global::Telerik.Web.UI.RadNumericTextBox rntNoOfUpperChars;

        protected global::System.Web.UI.WebControls.Label lblNoOfLowerChars;

        protected global::Telerik.Web.UI.RadNumericTextBox rntNoOfLowerChars;

        protected global::System.Web.UI.WebControls.Label lblNoOfSplChars;

        protected global::Telerik.Web.UI.RadNumericTextBox rntNoOfSplChars;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.RadioButtonList rblStartWithOption;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
