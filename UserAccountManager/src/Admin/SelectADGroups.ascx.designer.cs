namespace UserAccountManager.Admin
{
    public partial class SelectADGroups
    {
        protected global::System.Web.UI.WebControls.RadioButtonList rbtSearchOption;
        protected global::System.Web.UI.WebControls.TextBox tbSearchUG;
        protected global::System.Web.UI.WebControls.ListBox lbGroups;
    }
}
