namespace UserAccountManager.Admin.usercontrols
{
    public partial class MailServerSetting
    {
        protected global::System.Web.UI.HtmlControls.HtmlTable tableMailServerSettings;

        protected global::System.Web.UI.WebControls.Label label2;

        protected global::System.Web.UI.WebControls.TextBox tbMailServer;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.Label label3;

        protected global::System.Web.UI.WebControls.TextBox tbPortAddresss;

        protected global::System.Web.UI.WebControls.RangeValidator RangeValidator1;

        protected global::System.Web.UI.WebControls.Label label4;

        protected global::System.Web.UI.WebControls.TextBox tbUserName;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;

        protected global::System.Web.UI.WebControls.Label emailValidation;

        protected global::System.Web.UI.WebControls.Label label5;

        protected global::CustomWebControls.CustomTextBox tbPassword;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;

        protected global::System.Web.UI.WebControls.CheckBox cbSSLEnabled;

        protected global::System.Web.UI.WebControls.Label lbTest;

        protected global::System.Web.UI.WebControls.Button btnTestSetting;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
