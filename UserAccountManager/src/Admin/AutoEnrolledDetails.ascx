<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="AutoEnrolledDetails.ascx.cs" Inherits="UserAccountManager.Admin.AutoEnrolledDetails" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
<asp:Panel ID="pnlEnrolledDetail" runat="server">
    <table id="tabProgress" runat="server">
        <tr>
            <td><asp:Label ID="lblProgress" runat="server" Text="Working..." /></td>
            <td><asp:Button ID="btnStop" runat="server" Text="Stop" OnClick="btnStop_Click" /></td>
        </tr>
    </table>
    <telerik:RadGrid ID="RadGrid1" runat="server" />
    <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="var f = window.frameElement; if (f) f.radWindow.close(); else window.close(); return false;" />
</asp:Panel>
<telerik:RadScriptBlock ID="RadScriptBlock1" runat="server">
    <script type="text/javascript">
        // Asks for the task's progress every second until it is complete, then has the results shown.
        function GetEnrolled(tag) {
            tag = tag || '<%= UserAccountManager.Admin.UserManagementConstant.STRING_EventArgumentTag_Enrollment %>';
            WebForm_DoCallback('<%= UniqueID %>', tag, function (result) {
                var text = result.substring(tag.length);
                if (text == '<%= UserAccountManager.Admin.UserManagementConstant.STRING_Complete %>')
                    $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest(tag);
                else {
                    document.getElementById('<%= lblProgress.ClientID %>').innerHTML = text;
                    setTimeout(function () { GetEnrolled(tag); }, 1000);
                }
            }, '', null, false);
        }
    </script>
</telerik:RadScriptBlock>
