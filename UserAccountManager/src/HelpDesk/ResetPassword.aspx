<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/HelpDesk/HelpDesk.master" CodeBehind="ResetPassword.aspx.cs" Inherits="UserAccountManager.HelpDesk.ResetPassword" Title="Help desk - Reset password" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="cwc" Namespace="CustomWebControls" Assembly="UserAccountManager" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h2><asp:Label ID="Label1" runat="server" Text="Reset a user's password" /></h2>
    <asp:Panel ID="Panel1" runat="server" DefaultButton="Button1">
        <asp:Panel ID="pnlResult" runat="server">
            <asp:Label ID="lblError" runat="server" />
        </asp:Panel>
        <div>
            <asp:Label ID="Label2" runat="server" Text="User name:" AssociatedControlID="txtUserName" />
            <asp:TextBox ID="txtUserName" runat="server" onchange="CallServer(this.value, '');" />
            <asp:Label ID="lblDisplayName" runat="server" />
        </div>
        <div>
            <asp:Label ID="Label3" runat="server" Text="New password:" AssociatedControlID="txtPassword" />
            <cwc:CustomTextBox ID="txtPassword" runat="server" TextMode="Password" />
            <asp:CheckBox ID="cbNewPassword" runat="server" Text="Show" AutoPostBack="true" OnCheckedChanged="CBNewPassword_CheckedChanged" />
            <asp:Button ID="btnRandomPwd" runat="server" Text="Random password" OnClick="btnRandomPwd_Click" CausesValidation="false" />
        </div>
        <div>
            <asp:Label ID="Label4" runat="server" Text="Confirm the password:" AssociatedControlID="txtPassword0" />
            <cwc:CustomTextBox ID="txtPassword0" runat="server" TextMode="Password" />
            <asp:CheckBox ID="cbConfirmNewPassword" runat="server" Text="Show" AutoPostBack="true" OnCheckedChanged="cbConfirmNewPassword_CheckedChanged" />
        </div>
        <div><asp:CheckBox ID="cbChangePasswordAtNextLogon" runat="server" Text="User must change the password at next logon" /></div>
        <div><asp:CheckBox ID="cbUnlockAccount" runat="server" Text="Unlock the account" /></div>
        <asp:Button ID="Button1" runat="server" Text="Reset password" OnClick="Button1_Click" />
    </asp:Panel>
    <script type="text/javascript">
        function ReceiveServerData(result) {
            document.getElementById('<%= lblDisplayName.ClientID %>').innerHTML = result;
        }
    </script>
</asp:Content>
