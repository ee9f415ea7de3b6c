<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Header.master" CodeBehind="WebForm1.aspx.cs" Inherits="UserAccountManager.Admin.WebForm1" Title="Dashboard" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="asp" Namespace="System.Web.UI.DataVisualization.Charting" Assembly="System.Web.DataVisualization" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <telerik:RadAjaxLoadingPanel ID="RadAjaxLoadingPanel1" runat="server" />
    <telerik:RadFormDecorator ID="RadFormDecorator1" runat="server" />
    <asp:Panel ID="chartTray" runat="server">
        <asp:Label ID="lbAsd" runat="server" Text="User accounts" />
        <asp:ImageButton ID="imgRefresh" runat="server" AlternateText="Refresh" OnClick="imgRefresh_Click" />
        <asp:LinkButton ID="lnlBtnRefreshChart" runat="server" Text="Refresh" OnClick="lnlBtnRefreshChart_Click" />
        <table>
            <tr>
            <td id="enrollChart" runat="server">
                <h3>Enrolment</h3>
                <asp:Chart ID="Chart1" runat="server" OnClick="Chart1_Click">
                    <Series>
                        <asp:Series Name="Enrolled" ChartType="Pie" />
                        <asp:Series Name="NotEnrolled" ChartType="Pie" />
                    </Series>
                    <ChartAreas>
                        <asp:ChartArea Name="ChartArea1" />
                    </ChartAreas>
                </asp:Chart>
            </td>
            <td>
                <h3>Enabled accounts</h3>
                <asp:Chart ID="Chart2" runat="server" OnClick="Chart2_Click">
                    <Series>
                        <asp:Series Name="Enrolled" ChartType="Pie" />
                        <asp:Series Name="NotEnrolled" ChartType="Pie" />
                    </Series>
                    <ChartAreas>
                        <asp:ChartArea Name="ChartArea2" />
                    </ChartAreas>
                </asp:Chart>
            </td>
            <td>
                <h3>Locked-out accounts</h3>
                <asp:Chart ID="Chart3" runat="server" OnClick="Chart3_Click">
                    <Series>
                        <asp:Series Name="Enrolled" ChartType="Pie" />
                        <asp:Series Name="NotEnrolled" ChartType="Pie" />
                    </Series>
                    <ChartAreas>
                        <asp:ChartArea Name="ChartArea3" />
                    </ChartAreas>
                </asp:Chart>
            </td>
            <td>
                <h3>Expired passwords</h3>
                <asp:Chart ID="Chart4" runat="server" OnClick="Chart4_Click">
                    <Series>
                        <asp:Series Name="Enrolled" ChartType="Pie" />
                        <asp:Series Name="NotEnrolled" ChartType="Pie" />
                    </Series>
                    <ChartAreas>
                        <asp:ChartArea Name="ChartArea4" />
                    </ChartAreas>
                </asp:Chart>
            </td>
            </tr>
        </table>
    </asp:Panel>
    <asp:Panel ID="auditTray" runat="server">
        <asp:Label ID="lblAuditTitle" runat="server" Text="Recent activity" />
        <telerik:RadComboBox ID="ddlAuditMode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlAuditMode_SelectedIndexChanged" />
        <div id="divHeadRotator" runat="server"></div>
        <asp:Repeater ID="repeaterAudits" runat="server" />
    </asp:Panel>
    <asp:Panel ID="Panel1" runat="server">
        <asp:Label ID="lbStatusReport" runat="server" Text="Reports" />
        <div>
            <asp:ImageButton ID="imgPassExpUsers" runat="server" AlternateText="" />
            <asp:HyperLink ID="lnkPassExpUsers" runat="server" Text="Expired passwords" NavigateUrl="~/Admin/Report/Reports.aspx?node=8" />
        </div>
        <div>
            <asp:ImageButton ID="imgEnabledUsr" runat="server" AlternateText="" />
            <asp:HyperLink ID="lnkEnabledUsr" runat="server" Text="Enabled users" NavigateUrl="~/Admin/Report/Reports.aspx?node=4" />
        </div>
        <div>
            <asp:ImageButton ID="imgDisabledUsr" runat="server" AlternateText="" />
            <asp:HyperLink ID="lnkDisbleUsr" runat="server" Text="Disabled users" NavigateUrl="~/Admin/Report/Reports.aspx?node=5" />
        </div>
        <div>
            <asp:ImageButton ID="imgLockedUsr" runat="server" AlternateText="" />
            <asp:HyperLink ID="lnkLockedUsr" runat="server" Text="Locked-out users" NavigateUrl="~/Admin/Report/Reports.aspx?node=6" />
        </div>
        <div>
            <asp:ImageButton ID="imgUnlockedUsr" runat="server" AlternateText="" />
            <asp:HyperLink ID="lnkUnlockUsr" runat="server" Text="Unlocked users" NavigateUrl="~/Admin/Report/Reports.aspx?node=7" />
        </div>
        <asp:HyperLink ID="lnkMore" runat="server" Text="More reports" NavigateUrl="~/Admin/Report/Reports.aspx" />
    </asp:Panel>
</asp:Content>
