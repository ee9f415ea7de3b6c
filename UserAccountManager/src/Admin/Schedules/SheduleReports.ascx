<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="SheduleReports.ascx.cs" Inherits="UserAccountManager.Admin.Schedules.SheduleReports" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<telerik:RadAjaxManagerProxy ID="RadAjaxManagerProxy1" runat="server" />
<telerik:RadAjaxLoadingPanel ID="RadAjaxLoadingPanel1" runat="server" />
<table id="tabSchedules" runat="server">
    <tr>
        <td>
            <asp:Label ID="lblResult" runat="server" />
            <asp:Button ID="btnAddSchedule" runat="server" Text="Add schedule" OnClick="btnAddSchedule_Click" CausesValidation="false" />
        </td>
    </tr>
    <tr>
        <td>
            <telerik:RadGrid ID="gridAllSchedules" runat="server" AutoGenerateColumns="false"
                OnNeedDataSource="gridAllSchedules_NeedDataSource" OnItemCommand="gridAllSchedules_ItemCommand"
                OnItemCreated="gridAllSchedules_ItemCreated">
                <MasterTableView AutoGenerateColumns="false" DataKeyNames="ScheduleId" NoMasterRecordsText="No schedules.">
                    <Columns>
                        <telerik:GridTemplateColumn UniqueName="ScheduleName" HeaderText="Schedule">
                            <ItemTemplate>
                                <asp:HyperLink ID="lnkEdit" runat="server" Text='<%# Eval("ScheduleName") %>'
                                    NavigateUrl='<%# "~/Admin/Schedules/Schedule.aspx?TaskID=" + Eval("ScheduleId") + "&id=" + Eval("ScheduleId") %>' />
                            </ItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridBoundColumn UniqueName="Description" HeaderText="Description" DataField="Description" />
                        <telerik:GridBoundColumn UniqueName="Time" HeaderText="Time" DataField="Time" />
                        <telerik:GridBoundColumn UniqueName="MailIds" HeaderText="Recipients" DataField="MailIds" />
                        <telerik:GridBoundColumn UniqueName="NextRun" HeaderText="Next run" DataField="NextRun" />
                        <telerik:GridBoundColumn UniqueName="LastRun" HeaderText="Last run" DataField="LastRun" />
                        <telerik:GridBoundColumn UniqueName="Status" HeaderText="Status" DataField="Status" HtmlEncode="false" />
                        <telerik:GridTemplateColumn UniqueName="Run" HeaderText="Run now">
                            <ItemTemplate>
                                <asp:ImageButton ID="imgBtnRunSchedule" runat="server" AlternateText="Run now" ToolTip="Run now"
                                    CommandArgument='<%# Eval("ScheduleId") %>' OnClick="imgBtnRunSchedule_Click" CausesValidation="false" />
                            </ItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridButtonColumn UniqueName="Delete" CommandName="Delete" Text="Delete" ConfirmText="Delete this schedule?" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </td>
    </tr>
</table>
