<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Print.aspx.cs" Inherits="UserAccountManager.Admin.Report.Print" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Print report</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <input type="button" id="btnPrint" runat="server" value="Print" onclick="window.print();" />
    <input type="button" id="btnClose" runat="server" value="Close" onclick="window.close();" />
    <asp:Panel ID="Panel1" runat="server" />
    </form>
</body>
</html>
