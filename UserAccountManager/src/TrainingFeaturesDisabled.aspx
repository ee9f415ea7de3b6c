<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingFeaturesDisabled.aspx.cs" Inherits="UserAccountManager.FeaturesDisabled" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Feature disabled</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <div id="PanelDiv" runat="server">
        <h1><asp:Label ID="lblPageTitle" runat="server" Text="Feature disabled" /></h1>
        <table>
            <tr>
                <td id="text" runat="server"><asp:Label ID="Info" runat="server" /></td>
            </tr>
        </table>
    </div>
    </form>
</body>
</html>
