namespace UserAccountManager.Admin.Schedules
{
    public partial class ReportDataPicker
    {
        protected global::System.Web.UI.WebControls.Panel panelPopUp;

        protected global::System.Web.UI.HtmlControls.HtmlTable tablePopUp;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowNull;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowReportType;

        protected global::System.Web.UI.WebControls.Label lblReportType;

        protected global::System.Web.UI.WebControls.Label lblType;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowReportName;

        protected global::System.Web.UI.WebControls.Label lblReportName;

        protected global::System.Web.UI.WebControls.TextBox tbReportName;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowFrom;

        protected global::System.Web.UI.WebControls.Label lblFrom;

        protected global::Telerik.Web.UI.RadDatePicker rdFrom;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowTo;

        protected global::System.Web.UI.WebControls.Label lbTo;

        protected global::Telerik.Web.UI.RadDatePicker rdTo;

        protected global::System.Web.UI.WebControls.CompareValidator dateCompareValidator;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowNumber;

        protected global::System.Web.UI.WebControls.Label lblMaxAge;

        protected global::Telerik.Web.UI.RadNumericTextBox radNoOfDays;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowInactive;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trInactiveMode1;

        protected global::System.Web.UI.WebControls.RadioButton rbtnQuickMode;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trInactiveMode2;

        protected global::System.Web.UI.WebControls.Label lblNote1;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trInactiveMode3;

        protected global::System.Web.UI.WebControls.RadioButton rbtnAccuracyMode;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trInactiveMode4;

        protected global::System.Web.UI.WebControls.Label lblNote2;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trInactiveMode5;

        protected global::System.Web.UI.WebControls.Label lblNote3;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowButtons;

        protected global::System.Web.UI.WebControls.HiddenField hidOK;

        protected global::System.Web.UI.WebControls.Button btnOK;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
