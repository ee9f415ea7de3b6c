namespace UserAccountManager.Admin.HelpDesk
{
    public partial class Settings
    {
        protected global::System.Web.UI.WebControls.Panel panelResult;
        protected global::System.Web.UI.WebControls.Label lbResult;
        protected global::Telerik.Web.UI.RadDockZone RadDockZone1;
        protected global::Telerik.Web.UI.RadDock RadDock1;
        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;
        protected global::System.Web.UI.WebControls.Label lblChangePwd;
        protected global::System.Web.UI.WebControls.RadioButtonList rblChangePwAtNxtLogOn;
        protected global::System.Web.UI.WebControls.Label lblNoOfRequests;
        protected global::System.Web.UI.WebControls.Label lblNoOfResetUnlockRequests;
        protected global::System.Web.UI.WebControls.RadioButton rbUnlimited;
        protected global::System.Web.UI.WebControls.RadioButton rbLimited;
        protected global::Telerik.Web.UI.RadNumericTextBox tbNoOfRequests;
        protected global::System.Web.UI.WebControls.Label lblSecuritySettings;
        protected global::System.Web.UI.WebControls.CheckBox cbShowHiddenText;
        protected global::System.Web.UI.WebControls.CheckBox cbShowUnlockOption;
        protected global::System.Web.UI.WebControls.CheckBox cbEnablePwdSettings;
        protected global::System.Web.UI.WebControls.LinkButton lnkConfigure;
        protected global::System.Web.UI.WebControls.Label lblEmailNotificationSettings;
        protected global::System.Web.UI.WebControls.CheckBox cbMailPasswordReset;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.CheckBox cbNoteMailAfterUnlock;
        protected global::System.Web.UI.WebControls.Label lbNoteMailAfterUnlock;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.Label lblMacros;
        protected global::System.Web.UI.WebControls.Label Label19;
        protected global::System.Web.UI.WebControls.Label Labe20;
        protected global::System.Web.UI.WebControls.Label Label21;
        protected global::System.Web.UI.WebControls.Label LabelNewPassword;
        protected global::System.Web.UI.WebControls.Label LabelPWText;
        protected global::System.Web.UI.WebControls.Label Label27;
        protected global::System.Web.UI.WebControls.Label Label11;
        protected global::System.Web.UI.WebControls.Label Label28;
        protected global::System.Web.UI.WebControls.Label Label29;
        protected global::System.Web.UI.WebControls.Panel Panel4;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;
        protected global::Telerik.Web.UI.RadWindow rwRandomPwd;
        protected global::Telerik.Web.UI.RadWindow rwConfigureMail;
    }
}
