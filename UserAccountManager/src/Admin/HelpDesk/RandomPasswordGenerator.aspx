<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RandomPasswordGenerator.ascx.cs" Inherits="UserAccountManager.Admin.HelpDesk.RandomPasswordSettings" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Random password rules</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h3><asp:Label ID="Label1" runat="server" Text="Length" /></h3>
    <div><asp:Label ID="lblPwdMinLength" runat="server" Text="Minimum:" AssociatedControlID="rntPwdMinLength" />
        <telerik:RadNumericTextBox ID="rntPwdMinLength" runat="server" MinValue="1" NumberFormat-DecimalDigits="0" /></div>
    <div><asp:Label ID="lblPwdMaxLength" runat="server" Text="Maximum:" AssociatedControlID="rntPwdMaxLength" />
        <telerik:RadNumericTextBox ID="rntPwdMaxLength" runat="server" MinValue="1" NumberFormat-DecimalDigits="0" /></div>
    <h3><asp:Label ID="Label2" runat="server" Text="At least" /></h3>
    <div><asp:Label ID="lblNoOfNumerals" runat="server" Text="Digits:" AssociatedControlID="rntNoOfNumerals" />
        <telerik:RadNumericTextBox ID="rntNoOfNumerals" runat="server" MinValue="0" NumberFormat-DecimalDigits="0" /></div>
    <div><asp:Label ID="lblNoOfUpperchars" runat="server" Text="Upper-case letters:" AssociatedControlID="rntNoOfUpperChars" />
        <telerik:RadNumericTextBox ID="rntNoOfUpperChars" runat="server" MinValue="0" NumberFormat-DecimalDigits="0" /></div>
    <div><asp:Label ID="lblNoOfLowerChars" runat="server" Text="Lower-case letters:" AssociatedControlID="rntNoOfLowerChars" />
        <telerik:RadNumericTextBox ID="rntNoOfLowerChars" runat="server" MinValue="0" NumberFormat-DecimalDigits="0" /></div>
    <div><asp:Label ID="lblNoOfSplChars" runat="server" Text="Symbols:" AssociatedControlID="rntNoOfSplChars" />
        <telerik:RadNumericTextBox ID="rntNoOfSplChars" runat="server" MinValue="0" NumberFormat-DecimalDigits="0" /></div>
    <h3><asp:Label ID="Label3" runat="server" Text="First character" /></h3>
    <asp:RadioButtonList ID="rblStartWithOption" runat="server">
        <asp:ListItem Text="Digit" />
        <asp:ListItem Text="Upper-case letter" />
        <asp:ListItem Text="Lower-case letter" />
        <asp:ListItem Text="Symbol" />
    </asp:RadioButtonList>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    </form>
</body>
</html>
