namespace UserAccountManager.Admin
{
    public partial class Header
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;
        protected global::System.Web.UI.WebControls.Image imgLogin;
        protected global::System.Web.UI.WebControls.HyperLink hlEndUser;
        protected global::System.Web.UI.WebControls.Image imgMobileLogin;
        protected global::System.Web.UI.WebControls.HyperLink hlEndUserMobile;
        protected global::System.Web.UI.WebControls.Image imgHelpLogin;
        protected global::System.Web.UI.WebControls.HyperLink hlHelpDesk;
        protected global::System.Web.UI.WebControls.Image imgLogo;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lbLicenseMessage;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label lblName;
        protected global::System.Web.UI.WebControls.LinkButton lnkbtnLogOut;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divNavigation;
        protected global::System.Web.UI.WebControls.HyperLink lnkBtnHome;
        protected global::System.Web.UI.WebControls.HyperLink lnkBtnAdmin;
        protected global::System.Web.UI.WebControls.HyperLink lnkBtnSelfService;
        protected global::System.Web.UI.WebControls.HyperLink lnkBtnHelpDesk;
        protected global::System.Web.UI.WebControls.HyperLink lnkBtnSelfUpdate;
        protected global::System.Web.UI.WebControls.HyperLink lnkBtnReports;
        protected global::System.Web.UI.WebControls.HyperLink lnkBtnLicense;
        protected global::System.Web.UI.WebControls.HyperLink lnkBtnMailServer;
        protected global::System.Web.UI.WebControls.HyperLink lnkBtnSpecialInstruction;
        protected global::System.Web.UI.WebControls.HyperLink lnkBtnPassThrough;
        protected global::System.Web.UI.WebControls.HyperLink lnkBtnExcludeObject;
        protected global::System.Web.UI.WebControls.HyperLink lnkBtnSearchSettings;
        protected global::System.Web.UI.WebControls.HyperLink lnkBtnAgentInstallation;
        protected global::Telerik.Web.UI.RadMenu rmLanguage;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;
        protected global::Telerik.Web.UI.RadWindow rwAbout;
        protected global::Telerik.Web.UI.RadScriptBlock RadScriptBlock1;
    }
}
