<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Report/ReportsMaster.Master" CodeBehind="Reports.aspx.cs" Inherits="UserAccountManager.Admin.Report.Reports" Title="Reports" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="uc" TagName="GridViewUserControl" Src="~/Admin/Report/GridViewUserControl.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphReportContent" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <telerik:RadAjaxLoadingPanel ID="RadAjaxLoadingPanel1" runat="server" />
    <telerik:RadFormDecorator ID="RadFormDecorator1" runat="server" />
    <asp:HiddenField ID="hidFirstLoad" runat="server" />
    <asp:HiddenField ID="hidName" runat="server" />
    <telerik:RadSplitter ID="RadSplitter1" runat="server">
    <telerik:RadPane ID="RadPane1" runat="server">
    <telerik:RadPanelBar ID="rpbReportIcons" runat="server" OnItemClick="rpbReportIcons_ItemClick">
        <Items>
            <telerik:RadPanelItem Text="Refresh" Value="REFRESH" />
        </Items>
    </telerik:RadPanelBar>
    <div>
        From <input type="date" id="dateFrom" value="<%= DateTime.Today.ToString("yyyy-MM-dd") %>" />
        to <input type="date" id="dateTo" value="<%= DateTime.Today.ToString("yyyy-MM-dd") %>" />
    </div>
    <telerik:RadTreeView ID="rtvReports" runat="server" OnNodeClick="rtvReports_NodeClick">
        <Nodes>
            <telerik:RadTreeNode Text="Self-service" Value="129" Expanded="true" PostBack="false">
                <Nodes>
                    <telerik:RadTreeNode Text="Enrolled users" Value="2" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="Unenrolled users" Value="3" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="Password resets" Value="19" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="Account unlocks" Value="21" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="Password changes" Value="20" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="Failed reset attempts" Value="22" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="Failed unlock attempts" Value="23" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="Soon-to-expire passwords" Value="9" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="Self-update" Value="32" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="All self-service activity" Value="24" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="Password resets on a day" Value="107" />
                    <telerik:RadTreeNode Text="Password changes on a day" Value="103" />
                    <telerik:RadTreeNode Text="Account unlocks on a day" Value="40" />
                </Nodes>
            </telerik:RadTreeNode>
            <telerik:RadTreeNode Text="Help desk" Value="8" Expanded="true" PostBack="false">
                <Nodes>
                    <telerik:RadTreeNode Text="Password resets by agents" Value="25" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="Account unlocks by agents" Value="26" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="All help-desk activity" Value="27" NavigateUrl="javascript:activateReport()" />
                </Nodes>
            </telerik:RadTreeNode>
            <telerik:RadTreeNode Text="User accounts" Value="139" Expanded="true" PostBack="false">
                <Nodes>
                    <telerik:RadTreeNode Text="Enabled users" Value="4" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="Disabled users" Value="5" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="Locked-out users" Value="6" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="Unlocked users" Value="7" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="Expired passwords" Value="8" NavigateUrl="javascript:activateReport()" />
                    <telerik:RadTreeNode Text="Passwords expiring today" Value="70" />
                    <telerik:RadTreeNode Text="Passwords expiring in 7 days" Value="65" />
                    <telerik:RadTreeNode Text="Passwords expiring in 30 days" Value="68" />
                    <telerik:RadTreeNode Text="Inactive users" Value="29" NavigateUrl="javascript:activateReport()" />
                </Nodes>
            </telerik:RadTreeNode>
            <telerik:RadTreeNode Text="General" Value="792" Expanded="true" PostBack="false">
                <Nodes>
                    <telerik:RadTreeNode Text="Schedule failures" Value="31" />
                    <telerik:RadTreeNode Text="Schedule failures in a period" Value="115" NavigateUrl="javascript:activateReport()" />
                </Nodes>
            </telerik:RadTreeNode>
        </Nodes>
    </telerik:RadTreeView>
    <asp:HyperLink ID="hpExReports" runat="server" Text="Dashboard" NavigateUrl="~/Admin/WebForm1.aspx" />
    </telerik:RadPane>
    <telerik:RadSplitBar ID="RadSplitBar1" runat="server" />
    <telerik:RadPane ID="RadPane2" runat="server">
    <asp:Panel ID="pnlReportSection" runat="server">
        <div id="ucDiv" runat="server">
            <uc:GridViewUserControl ID="gvUserControl" runat="server" Visible="false" />
        </div>
    </asp:Panel>
    </telerik:RadPane>
    </telerik:RadSplitter>
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server">
        <Windows>
            <telerik:RadWindow ID="radWindow" runat="server" />
        </Windows>
    </telerik:RadWindowManager>
    <telerik:RadScriptBlock ID="RadScriptBlock1" runat="server">
        <script type="text/javascript">
            // Reports run by the grid control: the tree's selection and the From and To days go
            // with the request.
            function activateReport() {
                $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest('ACTIVATE;'
                    + document.getElementById('dateFrom').value + ';' + document.getElementById('dateTo').value);
            }
            function showPrintPageMoldal(width, height) {
                window.open('<%= ResolveUrl("~/Admin/Report/Print.aspx") %>', 'print', 'width=' + width + ',height=' + height + ',scrollbars=yes');
            }
            // A node chosen by the query string is run once the page is shown.
            window.onload = function () {
                if (document.getElementById('<%= hidFirstLoad.ClientID %>').value == 'Q')
                    $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest('RUN');
            };
        </script>
    </telerik:RadScriptBlock>
</asp:Content>
