<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ConnectionInfo.aspx.cs" Inherits="UserAccountManager.ConnectionInfo" %>
<%@ Register TagPrefix="ajax" Namespace="AjaxControlToolkit" Assembly="AjaxControlToolkit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Connection information</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <div id="PanelDiv" runat="server">
        <table>
            <tr>
                <td id="ConnectionInformation" runat="server">
                    <asp:Image ID="Image1" runat="server" AlternateText="" Visible="false" />
                    <asp:Label ID="Label1" runat="server" Text="Connection information" />
                </td>
            </tr>
            <tr>
                <td id="text" runat="server" style="white-space: pre-line"><asp:Label ID="Info" runat="server" /></td>
            </tr>
        </table>
    </div>
    <ajax:RoundedCornersExtender ID="RoundedCornersExtender1" runat="server" TargetControlID="PanelDiv" />
    </form>
</body>
</html>
