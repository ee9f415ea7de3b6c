namespace UserAccountManager
{
    public partial class SeachObjectUserControl
    {
        protected global::System.Web.UI.WebControls.TextBox tbValtoSearch;

        protected global::System.Web.UI.WebControls.ImageButton imgSearch;

        protected global::System.Web.UI.WebControls.ListBox lbVals;
    }
}
