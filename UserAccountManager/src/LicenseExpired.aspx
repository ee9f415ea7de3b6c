<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LicenseExpired.aspx.cs" Inherits="UserAccountManager.LicenseExpired" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Licence expired</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Panel ID="Panel1" runat="server">
        <h1><asp:Label ID="Label1" runat="server" Text="Licence expired" /></h1>
        <asp:Label ID="Label2" runat="server" />
    </asp:Panel>
    </form>
</body>
</html>
