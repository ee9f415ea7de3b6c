namespace UserAccountManager.Admin.Schedules
{
    public partial class ScheduleUserControl
    {
        protected global::System.Web.UI.WebControls.Label lblType;
        protected global::Telerik.Web.UI.RadComboBox ddlScheduleTypes;
        protected global::System.Web.UI.WebControls.Label lblTime;
        protected global::Telerik.Web.UI.RadNumericTextBox tbHours;
        protected global::System.Web.UI.WebControls.Label lblHours;
        protected global::Telerik.Web.UI.RadNumericTextBox tbMinutes;
        protected global::System.Web.UI.WebControls.Label lblMinutes;
        protected global::System.Web.UI.WebControls.MultiView mvSchedules;
        protected global::System.Web.UI.WebControls.View viewMonthly;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.RadioButton rbMonthlyDateType;
        protected global::System.Web.UI.WebControls.Label lblDay;
        protected global::Telerik.Web.UI.RadNumericTextBox tbDayOfMonth;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.RadioButton rbMonthlyDayType;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Telerik.Web.UI.RadComboBox ddlWeeks;
        protected global::Telerik.Web.UI.RadComboBox ddlDays;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.CheckBoxList cbJanToApr;
        protected global::System.Web.UI.WebControls.CheckBoxList cbMayToAug;
        protected global::System.Web.UI.WebControls.CheckBoxList cbSepToDec;
        protected global::System.Web.UI.WebControls.View viewWeekly;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::Telerik.Web.UI.RadNumericTextBox tbWeek;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.CheckBox cbSunday;
        protected global::System.Web.UI.WebControls.CheckBox cbMonday;
        protected global::System.Web.UI.WebControls.CheckBox cbTuesday;
        protected global::System.Web.UI.WebControls.CheckBox cbWednesday;
        protected global::System.Web.UI.WebControls.CheckBox cbThursday;
        protected global::System.Web.UI.WebControls.CheckBox cbFriday;
        protected global::System.Web.UI.WebControls.CheckBox cbSaturday;
        protected global::System.Web.UI.WebControls.View viewDaily;
        protected global::System.Web.UI.WebControls.Panel Panel3;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::Telerik.Web.UI.RadNumericTextBox tbDaysDaily;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.View viewOnce;
        protected global::System.Web.UI.WebControls.Panel Panel4;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::Telerik.Web.UI.RadDatePicker rdpRunOnce;
    }
}
