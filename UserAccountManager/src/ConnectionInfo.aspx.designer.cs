namespace UserAccountManager
{
    public partial class ConnectionInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PanelDiv;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell ConnectionInformation;
        protected global::System.Web.UI.WebControls.Image Image1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell text;
        protected global::System.Web.UI.WebControls.Label Info;
        protected global::AjaxControlToolkit.RoundedCornersExtender RoundedCornersExtender1;
    }
}
