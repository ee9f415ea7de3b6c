<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="SeachObjectUserControl.ascx.cs" Inherits="UserAccountManager.SeachObjectUserControl" %>
<p>
    <asp:TextBox ID="tbValtoSearch" runat="server" />
    <asp:ImageButton ID="imgSearch" runat="server" AlternateText="Search" ToolTip="Search" OnClick="imgSearch_Click" />
</p>
<asp:ListBox ID="lbVals" runat="server" Rows="8" Width="100%" />
