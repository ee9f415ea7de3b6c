namespace UserAccountManager.Admin
{
    public partial class SelfServicePolicy
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;
        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
        protected global::Telerik.Web.UI.RadAjaxLoadingPanel LoadPanel;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Panel panelResult;
        protected global::System.Web.UI.WebControls.HiddenField hfNewPolicy;
        protected global::System.Web.UI.WebControls.Label lbResult;
        protected global::Telerik.Web.UI.RadDockZone RadDockZone1;
        protected global::Telerik.Web.UI.RadDock RadDock1;
        protected global::System.Web.UI.WebControls.HiddenField hideRank;
        protected global::System.Web.UI.WebControls.Label policyName;
        protected global::System.Web.UI.WebControls.TextBox tbPolicyName;
        protected global::System.Web.UI.WebControls.HyperLink HyperLink1;
        protected global::Telerik.Web.UI.RadTabStrip rtsPolicysettings;
        protected global::System.Web.UI.WebControls.LinkButton lnkAutoEnroll;
        protected global::Telerik.Web.UI.RadMultiPage rmpPolicysettings;
        protected global::System.Web.UI.WebControls.Button btSave;
        protected global::System.Web.UI.WebControls.Button btCancel;
        protected global::System.Web.UI.WebControls.CheckBox cbMCV;
        protected global::System.Web.UI.WebControls.CheckBox cbSecurityQns;
        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;
        protected global::Telerik.Web.UI.RadWindow radWindow;
        protected global::Telerik.Web.UI.RadWindow rwInviteConfirmPopup;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnNo;
        protected global::Telerik.Web.UI.RadWindow autoEnrollWindow;
        protected global::Telerik.Web.UI.RadWindow rwConfigureMail;
        protected global::Telerik.Web.UI.RadScriptBlock RadScriptBlock1;
    }
}
