namespace UserAccountManager.Admin.Report
{
    public partial class Print
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPrint;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnClose;

        protected global::System.Web.UI.WebControls.Panel Panel1;
    }
}
