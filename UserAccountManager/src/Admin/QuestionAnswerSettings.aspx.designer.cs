namespace UserAccountManager.Admin
{
    public partial class QuestionAnswerSettings
    {
        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::Telerik.Web.UI.RadNumericTextBox tbNoOfQns;

        protected global::System.Web.UI.WebControls.Label Label6;

        protected global::Telerik.Web.UI.RadNumericTextBox tbNoOfCustomQns;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::Telerik.Web.UI.RadNumericTextBox tbMinAnsLength;

        protected global::System.Web.UI.WebControls.CheckBox cbAllowSameAns;
    }
}
