<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ScheduleUserControl.ascx.cs" Inherits="UserAccountManager.Admin.Schedules.ScheduleUserControl" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<div>
    <asp:Label ID="lblType" runat="server" Text="Run:" />
    <telerik:RadComboBox ID="ddlScheduleTypes" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlScheduleTypes_SelectedIndexChanged">
        <Items>
            <telerik:RadComboBoxItem Text="Monthly" Value="Monthly" />
            <telerik:RadComboBoxItem Text="Weekly" Value="Weekly" />
            <telerik:RadComboBoxItem Text="Daily" Value="Daily" />
            <telerik:RadComboBoxItem Text="Once" Value="Once" />
        </Items>
    </telerik:RadComboBox>
</div>
<div>
    <asp:Label ID="lblTime" runat="server" Text="At:" />
    <telerik:RadNumericTextBox ID="tbHours" runat="server" NumberFormat-DecimalDigits="0" Text="0" />
    <asp:Label ID="lblHours" runat="server" Text="hours" />
    <telerik:RadNumericTextBox ID="tbMinutes" runat="server" NumberFormat-DecimalDigits="0" Text="0" />
    <asp:Label ID="lblMinutes" runat="server" Text="minutes" />
</div>
<asp:MultiView ID="mvSchedules" runat="server" ActiveViewIndex="0">
    <asp:View ID="viewMonthly" runat="server">
        <asp:Panel ID="Panel1" runat="server">
            <asp:RadioButton ID="rbMonthlyDateType" runat="server" GroupName="monthly" Checked="true" />
            <asp:Label ID="lblDay" runat="server" Text="On day" />
            <telerik:RadNumericTextBox ID="tbDayOfMonth" runat="server" NumberFormat-DecimalDigits="0" Text="1" />
            <asp:Label ID="Label1" runat="server" Text="of the month" /><br />
            <asp:RadioButton ID="rbMonthlyDayType" runat="server" GroupName="monthly" />
            <asp:Label ID="Label2" runat="server" Text="On the" />
            <telerik:RadComboBox ID="ddlWeeks" runat="server">
                <Items>
                    <telerik:RadComboBoxItem Text="first" Value="1" />
                    <telerik:RadComboBoxItem Text="second" Value="2" />
                    <telerik:RadComboBoxItem Text="third" Value="3" />
                    <telerik:RadComboBoxItem Text="last" Value="-1" />
                </Items>
            </telerik:RadComboBox>
            <telerik:RadComboBox ID="ddlDays" runat="server">
                <Items>
                    <telerik:RadComboBoxItem Text="Sunday" Value="Sunday" />
                    <telerik:RadComboBoxItem Text="Monday" Value="Monday" />
                    <telerik:RadComboBoxItem Text="Tuesday" Value="Tuesday" />
                    <telerik:RadComboBoxItem Text="Wednesday" Value="Wednesday" />
                    <telerik:RadComboBoxItem Text="Thursday" Value="Thursday" />
                    <telerik:RadComboBoxItem Text="Friday" Value="Friday" />
                    <telerik:RadComboBoxItem Text="Saturday" Value="Saturday" />
                </Items>
            </telerik:RadComboBox><br />
            <asp:Label ID="Label3" runat="server" Text="In the months:" />
            <asp:CheckBoxList ID="cbJanToApr" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Text="January" Value="January" /><asp:ListItem Text="February" Value="February" />
                <asp:ListItem Text="March" Value="March" /><asp:ListItem Text="April" Value="April" />
            </asp:CheckBoxList>
            <asp:CheckBoxList ID="cbMayToAug" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Text="May" Value="May" /><asp:ListItem Text="June" Value="June" />
                <asp:ListItem Text="July" Value="July" /><asp:ListItem Text="August" Value="August" />
            </asp:CheckBoxList>
            <asp:CheckBoxList ID="cbSepToDec" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Text="September" Value="September" /><asp:ListItem Text="October" Value="October" />
                <asp:ListItem Text="November" Value="November" /><asp:ListItem Text="December" Value="December" />
            </asp:CheckBoxList>
        </asp:Panel>
    </asp:View>
    <asp:View ID="viewWeekly" runat="server">
        <asp:Panel ID="Panel2" runat="server">
            <asp:Label ID="Label4" runat="server" Text="Every" />
            <telerik:RadNumericTextBox ID="tbWeek" runat="server" NumberFormat-DecimalDigits="0" Text="1" />
            <asp:Label ID="Label5" runat="server" Text="weeks on:" />
            <asp:CheckBox ID="cbSunday" runat="server" Text="Sunday" />
            <asp:CheckBox ID="cbMonday" runat="server" Text="Monday" />
            <asp:CheckBox ID="cbTuesday" runat="server" Text="Tuesday" />
            <asp:CheckBox ID="cbWednesday" runat="server" Text="Wednesday" />
            <asp:CheckBox ID="cbThursday" runat="server" Text="Thursday" />
            <asp:CheckBox ID="cbFriday" runat="server" Text="Friday" />
            <asp:CheckBox ID="cbSaturday" runat="server" Text="Saturday" />
        </asp:Panel>
    </asp:View>
    <asp:View ID="viewDaily" runat="server">
        <asp:Panel ID="Panel3" runat="server">
            <asp:Label ID="Label6" runat="server" Text="Every" />
            <telerik:RadNumericTextBox ID="tbDaysDaily" runat="server" NumberFormat-DecimalDigits="0" Text="1" />
            <asp:Label ID="Label7" runat="server" Text="days" />
        </asp:Panel>
    </asp:View>
    <asp:View ID="viewOnce" runat="server">
        <asp:Panel ID="Panel4" runat="server">
            <asp:Label ID="Label8" runat="server" Text="On (yyyy-mm-dd):" />
            <telerik:RadDatePicker ID="rdpRunOnce" runat="server" />
        </asp:Panel>
    </asp:View>
</asp:MultiView>
