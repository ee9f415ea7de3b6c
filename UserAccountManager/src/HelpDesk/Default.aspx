<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="UserAccountManager.HelpDesk.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Help desk - Sign in</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:Panel ID="Panel1" runat="server" DefaultButton="btnSignIn">
        <h2>Help-desk sign-in</h2>
        <asp:Label ID="lblResult" runat="server" Visible="false" ForeColor="Red" />
        <div><asp:Label ID="Label1" runat="server" Text="User name:" AssociatedControlID="tbUserName" />
            <asp:TextBox ID="tbUserName" runat="server" /></div>
        <div><asp:Label ID="Label2" runat="server" Text="Password:" AssociatedControlID="tbPassword" />
            <asp:TextBox ID="tbPassword" runat="server" TextMode="Password" /></div>
        <asp:Button ID="btnSignIn" runat="server" Text="Sign in" OnClick="btnSignIn_Click" />
    </asp:Panel>
    </form>
</body>
</html>
