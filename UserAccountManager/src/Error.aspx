<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Error.aspx.cs" Inherits="UserAccountManager.Error" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Error</title>
</head>
<body>
    <form id="form1" runat="server">
    <h1>An error occurred</h1>
    <p>Page: <asp:Label ID="lblErrorPage" runat="server" /></p>
    <p><asp:Label ID="Label1" runat="server" Text="Message:" /> <asp:Label ID="lblMessage" runat="server" /></p>
    <p><asp:Label ID="Label2" runat="server" Text="Details:" /> <asp:Label ID="lblStack" runat="server" /></p>
    </form>
</body>
</html>
