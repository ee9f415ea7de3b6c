namespace UserAccountManager
{
    public partial class Enroll
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Panel pnlResult;
        protected global::System.Web.UI.WebControls.Label lblError;
        protected global::System.Web.UI.WebControls.Panel pnlMessage;
        protected global::System.Web.UI.WebControls.Label lblDisable;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow cellInstruction;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow cellSpecialInstruction;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSpecialInstruction;
        protected global::System.Web.UI.HtmlControls.HtmlTable tableQuesNum;
        protected global::System.Web.UI.WebControls.Label lblNoOfQuestion;
        protected global::System.Web.UI.HtmlControls.HtmlTable tableSummary;
        protected global::System.Web.UI.HtmlControls.HtmlTable tableQuesAns;
        protected global::System.Web.UI.WebControls.Label lblMinAnsLength;
        protected global::System.Web.UI.WebControls.Label lbl1;
        protected global::Telerik.Web.UI.RadComboBox ddlQuestion;
        protected global::System.Web.UI.WebControls.TextBox tbMandatoryQuestion;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow tableUserQuestion;
        protected global::System.Web.UI.WebControls.Label label3;
        protected global::System.Web.UI.WebControls.TextBox tbCustomQuestion;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow answerRow;
        protected global::System.Web.UI.WebControls.Label label2;
        protected global::CustomWebControls.CustomTextBox ctbAnswer;
        protected global::System.Web.UI.WebControls.CheckBox cbShowAnswer;
        protected global::System.Web.UI.WebControls.CheckBox cbSummary;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow captchaRow;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Panel pnlCaptcha;
        protected global::System.Web.UI.WebControls.TextBox TextBox1;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow vasumRow;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow buttonRow;
        protected global::System.Web.UI.WebControls.Button btnBack;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnEnroll;
        protected global::System.Web.UI.HtmlControls.HtmlTable table3;
    }
}
