namespace UserAccountManager.Admin.usercontrols
{
    public partial class MailConfiguration
    {
        protected global::System.Web.UI.WebControls.Panel panelReset;

        protected global::System.Web.UI.WebControls.Label lblHeader;

        protected global::System.Web.UI.WebControls.Label lblLang;

        protected global::System.Web.UI.WebControls.DropDownList ddlLanguage;

        protected global::System.Web.UI.WebControls.Label lblSubject;

        protected global::System.Web.UI.WebControls.TextBox tbSubject;

        protected global::System.Web.UI.WebControls.Label lblMailText;

        protected global::System.Web.UI.WebControls.TextBox tbMailText;

        protected global::System.Web.UI.WebControls.Button btnOkConfig;

        protected global::System.Web.UI.WebControls.Button btnCancelConfig;
    }
}
