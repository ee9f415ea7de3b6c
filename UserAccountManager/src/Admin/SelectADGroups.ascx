<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="SelectADGroups.ascx.cs" Inherits="UserAccountManager.Admin.SelectADGroups" %>
<p>
    <asp:TextBox ID="tbSearchUG" runat="server" />
    <asp:ImageButton ID="ingBtnSearchFor" runat="server" AlternateText="Search" OnClick="ingBtnSearchFor_Click" />
    <asp:ImageButton ID="imgBtnClearSearchFor" runat="server" AlternateText="Clear" OnClick="imgBtnClearSearchFor_Click" />
    <asp:Button ID="btnShowAll" runat="server" Text="Show all" OnClick="btnShowAll_Click" />
</p>
<asp:RadioButtonList ID="rbtSearchOption" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Text="In the list" Value="Objects" Selected="True" />
    <asp:ListItem Text="By display name" Value="DisplayName" />
</asp:RadioButtonList>
<asp:ListBox ID="lbGroups" runat="server" SelectionMode="Multiple" Rows="10" />
