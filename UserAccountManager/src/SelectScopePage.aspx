<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SelectScopePage.aspx.cs" Inherits="UserAccountManager.SelectScopePage" %>
<%@ Register TagPrefix="ajaxToolkit" Namespace="AjaxControlToolkit" Assembly="AjaxControlToolkit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Select the scope</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Panel ID="SelectScopepanel" runat="server">
        <h3><asp:Label ID="Label2" runat="server" Text="Select the scope" /></h3>
        <asp:Label ID="lbSelectScope" runat="server" Text="Scope:" AssociatedControlID="ddlSelectScope" />
        <asp:DropDownList ID="ddlSelectScope" runat="server" />
        <asp:Button ID="btnSelectScopeOK" runat="server" Text="OK" OnClick="btnSelectScopeOK_Click" />
    </asp:Panel>
    <asp:LinkButton ID="LinkButton1" runat="server" />
    <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="LinkButton1" PopupControlID="SelectScopepanel" />
    </form>
</body>
</html>
