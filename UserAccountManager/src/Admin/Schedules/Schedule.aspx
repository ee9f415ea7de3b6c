<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Report/ReportsMaster.Master" CodeBehind="Schedule.aspx.cs" Inherits="UserAccountManager.Admin.Schedules.Schedule" Title="Report schedules" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="uc" TagName="SheduleReports" Src="~/Admin/Schedules/SheduleReports.ascx" %>
<%@ Register TagPrefix="uc" TagName="AddSchedule" Src="~/Admin/Schedules/AddSchedule.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphReportContent" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <asp:Panel ID="panelMessage" runat="server" Visible="false">
        <asp:Label ID="lblMessage" runat="server" ForeColor="Red" />
    </asp:Panel>
    <uc:SheduleReports ID="ucSchedules" runat="server" />
    <uc:AddSchedule ID="ucAddSchedule" runat="server" Visible="false" />
</asp:Content>
