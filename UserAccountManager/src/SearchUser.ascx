<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="SearchUser.ascx.cs" Inherits="UserAccountManager.SearchUser" %>
<asp:Panel ID="pnlSearch" runat="server" DefaultButton="imgSearch">
    <asp:TextBox ID="tbSearch" runat="server" />
    <asp:ImageButton ID="imgSearch" runat="server" AlternateText="Search" OnClick="imgSearch_Click" />
</asp:Panel>
