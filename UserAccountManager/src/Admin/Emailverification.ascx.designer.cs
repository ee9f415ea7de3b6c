namespace UserAccountManager.Admin
{
    public partial class Emailverification
    {
        protected global::System.Web.UI.WebControls.Label lblEmailVerification;

        protected global::System.Web.UI.WebControls.Label lblDuration;

        protected global::Telerik.Web.UI.RadNumericTextBox rntbValidTime;

        protected global::System.Web.UI.WebControls.Label lblMinutes;

        protected global::System.Web.UI.WebControls.Label lblConfigure;

        protected global::System.Web.UI.WebControls.Button btnConfigure;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::Telerik.Web.UI.RadTextBox rtbAlterMail;

        protected global::System.Web.UI.WebControls.RadioButtonList rbSmtpPrimary;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::Telerik.Web.UI.RadTextBox rtbSecondary;

        protected global::System.Web.UI.WebControls.RadioButtonList rbSmtpSecondary;

        protected global::System.Web.UI.WebControls.Label lblMacros;

        protected global::System.Web.UI.WebControls.Label Labe20;

        protected global::System.Web.UI.WebControls.Label lblDesc;

        protected global::System.Web.UI.WebControls.Label lblLinkMacro;

        protected global::System.Web.UI.WebControls.Label lblReplaceLink;

        protected global::System.Web.UI.WebControls.Label Label11;

        protected global::System.Web.UI.WebControls.Label lblDescription1;

        protected global::System.Web.UI.WebControls.Label lblDescription2;
    }
}
