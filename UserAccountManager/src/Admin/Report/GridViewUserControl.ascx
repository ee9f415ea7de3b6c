<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="GridViewUserControl.ascx.cs" Inherits="UserAccountManager.Admin.Report.GridViewUserControl" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<telerik:RadAjaxManagerProxy ID="RadAjaxManagerProxy1" runat="server" />
<telerik:RadAjaxLoadingPanel ID="RadAjaxLoadingPanel1" runat="server" />
<telerik:RadMenu ID="rmExport" runat="server" OnItemClick="rmExport_ItemClick">
    <Items>
        <telerik:RadMenuItem Value="">
            <ItemTemplate>
                <asp:TextBox ID="tbSearch" runat="server" />
                <asp:ImageButton ID="imgBtnSearch" runat="server" CommandName="Search" AlternateText="Search"
                    ImageUrl="~/Admin/Report/images/smallsearch.gif" OnClick="imgBtnSearch_Click" />
            </ItemTemplate>
        </telerik:RadMenuItem>
        <telerik:RadMenuItem Text="Print" Value="print" />
        <telerik:RadMenuItem Text="Export to CSV" Value="csv" />
        <telerik:RadMenuItem Text="Export to Excel" Value="xlsx" />
        <telerik:RadMenuItem Text="Schedules" Value="schedule" />
    </Items>
</telerik:RadMenu>
<asp:Label ID="lblNoOfRecords" runat="server" />
<telerik:RadGrid ID="rgReports" runat="server" AutoGenerateColumns="true">
    <MasterTableView CommandItemDisplay="Top" NoMasterRecordsText="No records."
        CommandItemSettings-ShowAddNewRecordButton="false" CommandItemSettings-ShowRefreshButton="false" />
</telerik:RadGrid>
<asp:HiddenField ID="hdReportType" runat="server" />
<telerik:RadScriptBlock ID="RadScriptBlock1" runat="server" />
