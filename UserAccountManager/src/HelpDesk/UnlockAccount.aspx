<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/HelpDesk/HelpDesk.master" CodeBehind="UnlockAccount.aspx.cs" Inherits="UserAccountManager.HelpDesk.UnlockAccount" Title="Help desk - Unlock account" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h2><asp:Label ID="Label1" runat="server" Text="Unlock a user's account" /></h2>
    <asp:Panel ID="Panel2" runat="server" DefaultButton="Button1">
        <asp:Panel ID="pnlResult" runat="server">
            <asp:Label ID="lblError" runat="server" />
        </asp:Panel>
        <div>
            <asp:Label ID="Label2" runat="server" Text="User name:" AssociatedControlID="txtUserName" />
            <asp:TextBox ID="txtUserName" runat="server" onchange="CallServerHelpDesk(this.value, '');" />
            <asp:Label ID="lblDisplayName" runat="server" />
        </div>
        <asp:Button ID="Button1" runat="server" Text="Unlock" OnClick="Button1_Click" />
    </asp:Panel>
    <script type="text/javascript">
        function CallServer(result) {
            document.getElementById('<%= lblDisplayName.ClientID %>').innerHTML = result;
        }
    </script>
</asp:Content>
