<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Header.master" CodeBehind="EnableDisableSettings.aspx.cs" Inherits="UserAccountManager.Admin.EnableDisableSettings" Title="Features" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Self-service features</h2>
    <asp:Panel ID="panelResult" runat="server" Visible="false">
        <asp:Label ID="lbResult" runat="server" />
    </asp:Panel>
    <p>Users may:</p>
    <asp:CheckBox ID="cbEnroll" runat="server" Text="Enrol their security questions" /><br />
    <asp:CheckBox ID="cbPasswordReset" runat="server" Text="Reset a forgotten password" /><br />
    <asp:CheckBox ID="cbChangePassword" runat="server" Text="Change their password" /><br />
    <asp:CheckBox ID="cbUnlock" runat="server" Text="Unlock their account" /><br />
    <asp:CheckBox ID="cbUserSelfUpdate" runat="server" Text="Update their own profile" /><br />
    <asp:Button ID="btSave" runat="server" Text="Save" OnClick="btSave_Click" />
    <asp:Button ID="btCancel" runat="server" Text="Cancel" OnClick="btCancel_Click" />
</asp:Content>
