namespace UserAccountManager.Admin
{
    public partial class PassThroughAuthentication
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;

        protected global::Telerik.Web.UI.RadDockZone RadDockZone1;

        protected global::Telerik.Web.UI.RadDock RadDock1;

        protected global::System.Web.UI.WebControls.Panel Panel2;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell text;

        protected global::System.Web.UI.WebControls.Label Info;

        protected global::System.Web.UI.WebControls.Label InfoStep;

        protected global::System.Web.UI.WebControls.Label lbNote;
    }
}
