namespace MobileCodeVerification
{
    public partial class MobileCodeVerfication
    {
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.LinkButton lnkBtnMailServerSetting;
        protected global::System.Web.UI.WebControls.CheckBox cbUseDefaultMailSettings;
        protected global::System.Web.UI.WebControls.Panel pnlSMTPSettings;
        protected global::System.Web.UI.WebControls.Label lbUserName;
        protected global::System.Web.UI.WebControls.TextBox tbUserName;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.WebControls.Label lbPassword;
        protected global::CustomWebControls.CustomTextBox tbPassword;
        protected global::System.Web.UI.WebControls.Label lbSMTPServer;
        protected global::System.Web.UI.WebControls.TextBox tbSMTPServer;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label lbPort;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell numericTextBox;
        protected global::Telerik.Web.UI.RadNumericTextBox rntbPort;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.CheckBox cbUseSSL;
        protected global::System.Web.UI.WebControls.Label Label9;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.Label lbTo;
        protected global::System.Web.UI.WebControls.TextBox tbTo;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lbSubject;
        protected global::System.Web.UI.WebControls.TextBox tbSubject;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.Label lbBody;
        protected global::System.Web.UI.WebControls.TextBox tbBody;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.Label Label10;
        protected global::System.Web.UI.WebControls.Label Label25;
        protected global::System.Web.UI.WebControls.Label Label26;
        protected global::System.Web.UI.WebControls.Label Label11;
        protected global::System.Web.UI.WebControls.Label Label28;
        protected global::System.Web.UI.WebControls.Label Label7;
    }
}
