namespace UserAccountManager.Admin
{
    public partial class BuiltInQuestions
    {
        protected global::System.Web.UI.WebControls.CheckBoxList cblLangBuiltInQns;
        protected global::Telerik.Web.UI.RadGrid RadGrid1;
    }
}
