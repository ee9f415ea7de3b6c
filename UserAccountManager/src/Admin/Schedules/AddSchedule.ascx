<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="AddSchedule.aspx.cs" Inherits="UserAccountManager.Admin.Schedules.AddSchedule" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="uc" TagName="ScheduleUserControl" Src="~/Admin/Schedules/ScheduleUserControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="AddMailAddress" Src="~/Admin/Schedules/Admin_Schedules_AddMailAddress.ascx" %>
<telerik:RadAjaxManagerProxy ID="RadAjaxManagerProxy1" runat="server" />
<h3>Report schedule</h3>
<table id="tabContent" runat="server">
<tr><td>
    <telerik:RadTabStrip ID="rtbSchedule" runat="server" MultiPageID="rmpSchedule">
        <Tabs>
            <telerik:RadTab Text="Details" Selected="true" />
            <telerik:RadTab Text="Reports" Enabled="false" />
            <telerik:RadTab Text="Timing" Enabled="false" />
            <telerik:RadTab Text="Recipients" Enabled="false" />
        </Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="rmpSchedule" runat="server" SelectedIndex="0">
        <telerik:RadPageView ID="rpvSchedule0" runat="server">
            <asp:Label ID="lblInfoHeader" runat="server" Text="Name the schedule and choose the file type of its reports." /><br />
            <asp:Label ID="lblScheduleName" runat="server" Text="Name:" AssociatedControlID="tbScheduleName" />
            <asp:TextBox ID="tbScheduleName" runat="server" />
            <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="tbScheduleName" ErrorMessage="Enter a name." Text="*" /><br />
            <asp:Label ID="lblDescription" runat="server" Text="Description:" AssociatedControlID="tbDescription" />
            <asp:TextBox ID="tbDescription" runat="server" />
            <asp:RequiredFieldValidator ID="rfvDescription" runat="server" ControlToValidate="tbDescription" ErrorMessage="Enter a description." Text="*" /><br />
            <asp:Label ID="lblReportFileType" runat="server" Text="File type:" />
            <telerik:RadComboBox ID="ddlFileTypes" runat="server">
                <Items>
                    <telerik:RadComboBoxItem Text="PDF" Value="pdf" Enabled="false" />
                    <telerik:RadComboBoxItem Text="XML" Value="XML" />
                    <telerik:RadComboBoxItem Text="CSV" Value="csv" Selected="true" />
                    <telerik:RadComboBoxItem Text="Excel" Value="excel" />
                </Items>
            </telerik:RadComboBox>
            <asp:ValidationSummary ID="vsScheduleInfo" runat="server" />
        </telerik:RadPageView>
        <telerik:RadPageView ID="rpvSchedule1" runat="server">
            <asp:Label ID="lblReportSelection" runat="server" Text="Choose the reports." /><br />
            <asp:Label ID="lblAvailbleReports" runat="server" Text="Category:" />
            <telerik:RadComboBox ID="ddlReportCategories" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlReportCategories_SelectedIndexChanged">
                <Items>
                    <telerik:RadComboBoxItem Text="Self-service" Value="SelfServiceReports" />
                    <telerik:RadComboBoxItem Text="Help desk" Value="HelpDeskReports" />
                    <telerik:RadComboBoxItem Text="User accounts" Value="GeneralReports" />
                </Items>
            </telerik:RadComboBox>
            <telerik:RadListBox ID="lbAllReports" runat="server" />
            <asp:Button ID="btnmove" runat="server" Text="Add &gt;" OnClick="btnmove_Click" CausesValidation="false" />
            <asp:Label ID="lblAddedReports" runat="server" Text="Chosen reports:" />
            <telerik:RadTreeView ID="rtvAddedReports" runat="server" />
            <asp:Button ID="btnDelete" runat="server" Text="Remove" OnClick="btnDelete_Click" CausesValidation="false" />
            <asp:Label ID="lblReportsValidate" runat="server" ForeColor="Red" />
        </telerik:RadPageView>
        <telerik:RadPageView ID="rpvSchedule2" runat="server">
            <asp:Label ID="lblSchedulingInfo" runat="server" Text="When the reports are sent:" />
            <uc:ScheduleUserControl ID="ucSchedule" runat="server" />
            <asp:Label ID="Label1" runat="server" ForeColor="Red" />
        </telerik:RadPageView>
        <telerik:RadPageView ID="rpvSchedule3" runat="server">
            <asp:Label ID="lblScheduleTargets" runat="server" Text="Who receives the reports." /><br />
            <asp:Label ID="lblMailAdrs" runat="server" Text="Mail addresses:" />
            <telerik:RadListBox ID="lbMailAddresses" runat="server" />
            <asp:Button ID="btnAddMail" runat="server" Text="Add" CausesValidation="false" UseSubmitBehavior="false" OnClientClick="return showScheduleMail('');" />
            <input type="button" id="btnEditMail" runat="server" value="Edit" onclick="return showScheduleMail('edit');" />
            <asp:Button ID="btnDeleteMail" runat="server" Text="Remove" OnClick="btnDeleteMail_Click" CausesValidation="false" />
            <asp:HiddenField ID="hidEdit" runat="server" />
            <div id="divScheduleMail" style="display:none">
                <uc:AddMailAddress ID="ucAddMailAddress" runat="server" />
            </div>
            <asp:Label ID="lblMessage3" runat="server" ForeColor="Red" />
        </telerik:RadPageView>
    </telerik:RadMultiPage>
</td></tr>
<tr><td>
    <asp:Button ID="btnNext" runat="server" Text="Next" OnClick="btnNext_Click" />
    <asp:Button ID="btnFinish" runat="server" Text="Finish" OnClick="btnFinish_Click" Visible="false" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" CausesValidation="false" />
</td></tr>
</table>
<telerik:RadScriptBlock ID="RadScriptBlock1" runat="server">
    <script type="text/javascript">
        // The address box: Add opens it empty, Edit with the chosen address; OK hands the address
        // to the page (addMail), which adds it or replaces the chosen one.
        function showScheduleMail(mode) {
            document.getElementById('<%= hidEdit.ClientID %>').value = mode;
            var box = document.getElementById('divScheduleMail');
            var chosen = document.querySelector('#<%= lbMailAddresses.ClientID %> li.rlbSelected');
            box.querySelector('input[type=text]').value = mode == 'edit' && chosen ? chosen.getAttribute('data-text') : '';
            box.style.display = '';
            return false;
        }
        function scheduleMailOK(button) {
            var address = button.parentNode.querySelector('input[type=text]').value;
            if (address) $find('<%= RadAjaxManager.GetCurrent(Page).ClientID %>').ajaxRequest('addMail' + address);
            return false;
        }
        function scheduleMailCancel() {
            document.getElementById('divScheduleMail').style.display = 'none';
            return false;
        }
    </script>
</telerik:RadScriptBlock>
