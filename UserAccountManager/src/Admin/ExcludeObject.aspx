<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Header.master" CodeBehind="ExcludeObject.aspx.cs" Inherits="UserAccountManager.Admin.ExcludeObject" Title="Excluded objects" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="uc" TagName="SelectScope" Src="~/Admin/SelectScope.ascx" %>
<%@ Register TagPrefix="uc" TagName="SelectADUsers" Src="~/Admin/SelectADUsers.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <h2>Excluded objects</h2>
    <asp:Panel ID="panelResult" runat="server" Visible="false">
        <asp:Label ID="lbResult" runat="server" />
    </asp:Panel>
    <p><asp:Label ID="lblNote" runat="server" Text="The users, groups and OUs listed here are left out of the self-service policies." /></p>
    <uc:SelectScope ID="ucSelectScope" runat="server" />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server">
        <Windows>
            <telerik:RadWindow ID="radWindow" runat="server" Title="Find objects" Width="500px" Height="420px">
                <ContentTemplate>
                    <uc:SelectADUsers ID="ucSelectADUsers" runat="server" />
                </ContentTemplate>
            </telerik:RadWindow>
        </Windows>
    </telerik:RadWindowManager>
    <telerik:RadScriptBlock ID="RadScriptBlock1" runat="server">
        <script type="text/javascript">
            // The browse button opens the object picker of this page; the picker's OK leaves the
            // chosen objects in the session and calls CallHideMethod, which adds them to the list.
            window.addEventListener('load', function () {
                window.openSelectObject = function () { radopen(null, 'radWindow'); return false; };
            });
            function CallHideMethod() {
                $find('<%= radWindow.ClientID %>').close();
                $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest('addClicked');
            }
        </script>
    </telerik:RadScriptBlock>
</asp:Content>
