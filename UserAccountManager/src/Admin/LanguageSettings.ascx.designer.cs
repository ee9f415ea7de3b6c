namespace UserAccountManager.Admin
{
    public partial class LanguageSettings1
    {
        protected global::System.Web.UI.WebControls.CheckBoxList cblLanguages;
    }
}
