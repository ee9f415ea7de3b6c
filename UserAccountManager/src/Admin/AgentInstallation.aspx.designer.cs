namespace UserAccountManager.Admin
{
    public partial class AgentInstallation
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Telerik.Web.UI.RadDockZone RadDockZone1;
        protected global::Telerik.Web.UI.RadDock RadDock1;
        protected global::Telerik.Web.UI.RadPanelBar RadPanelBar1;
    }
}
