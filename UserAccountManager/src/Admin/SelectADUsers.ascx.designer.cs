namespace UserAccountManager.Admin
{
    public partial class SelectADUsers
    {
        protected global::System.Web.UI.WebControls.Label lblSearch;
        protected global::System.Web.UI.WebControls.TextBox tbSearchUser;
        protected global::System.Web.UI.WebControls.ImageButton ingBtnSearchFor;
        protected global::System.Web.UI.WebControls.ImageButton imgBtnClearSearchFor;
        protected global::System.Web.UI.WebControls.Button btnAllGroups;
        protected global::System.Web.UI.WebControls.Label lbSearchUsersBy;
        protected global::Telerik.Web.UI.RadComboBox rcbSearchOption;
        protected global::Telerik.Web.UI.RadListBox lbUsers;
        protected global::System.Web.UI.WebControls.Button btnUserOK;
        protected global::System.Web.UI.WebControls.Button btnUserCancel;
        protected global::System.Web.UI.WebControls.HiddenField hdPopUpType;
        protected global::System.Web.UI.WebControls.HiddenField hdPermissionType;
    }
}
