<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ReportDataPicker.ascx.cs" Inherits="UserAccountManager.Admin.Schedules.ReportDataPicker" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<asp:Panel ID="panelPopUp" runat="server">
    <table id="tablePopUp" runat="server">
        <tr id="rowNull" runat="server"><td colspan="2"></td></tr>
        <tr id="rowReportType" runat="server">
            <td><asp:Label ID="lblReportType" runat="server" Text="Report:" /></td>
            <td><asp:Label ID="lblType" runat="server" /></td>
        </tr>
        <tr id="rowReportName" runat="server">
            <td><asp:Label ID="lblReportName" runat="server" Text="Name:" /></td>
            <td><asp:TextBox ID="tbReportName" runat="server" /></td>
        </tr>
        <tr id="rowFrom" runat="server">
            <td><asp:Label ID="lblFrom" runat="server" Text="From:" /></td>
            <td>
                <telerik:RadDatePicker ID="rdFrom" runat="server" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="rdFrom" Text="*" />
            </td>
        </tr>
        <tr id="rowTo" runat="server">
            <td><asp:Label ID="lbTo" runat="server" Text="To:" /></td>
            <td>
                <telerik:RadDatePicker ID="rdTo" runat="server" />
                <asp:CompareValidator ID="dateCompareValidator" runat="server" ControlToValidate="rdTo" ControlToCompare="rdFrom"
                    Operator="GreaterThanEqual" Type="Date" Text="The end comes before the start." />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="rdTo" Text="*" />
            </td>
        </tr>
        <tr id="rowNumber" runat="server">
            <td><asp:Label ID="lblMaxAge" runat="server" Text="Days:" /></td>
            <td><telerik:RadNumericTextBox ID="radNoOfDays" runat="server" NumberFormat-DecimalDigits="0" /></td>
        </tr>
        <tr id="rowInactive" runat="server"><td colspan="2">Mode:</td></tr>
        <tr id="trInactiveMode1" runat="server"><td colspan="2"><asp:RadioButton ID="rbtnQuickMode" runat="server" GroupName="mode" Text="Quick" Checked="true" /></td></tr>
        <tr id="trInactiveMode2" runat="server"><td colspan="2"><asp:Label ID="lblNote1" runat="server" Text="Reads the last logon replicated to every domain controller." /></td></tr>
        <tr id="trInactiveMode3" runat="server"><td colspan="2"><asp:RadioButton ID="rbtnAccuracyMode" runat="server" GroupName="mode" Text="Accurate" /></td></tr>
        <tr id="trInactiveMode4" runat="server"><td colspan="2"><asp:Label ID="lblNote2" runat="server" Text="Asks each domain controller for its last logon." /></td></tr>
        <tr id="trInactiveMode5" runat="server"><td colspan="2"><asp:Label ID="lblNote3" runat="server" Text="The accurate mode takes longer." /></td></tr>
        <tr id="rowButtons" runat="server">
            <td colspan="2">
                <asp:HiddenField ID="hidOK" runat="server" />
                <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" UseSubmitBehavior="false" OnClientClick="window.close(); return false;" />
            </td>
        </tr>
    </table>
</asp:Panel>
