<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChangePassword.cs" Inherits="UserAccountManager.User.Mobile.ChangePassword" %>
<%@ Register TagPrefix="cc" Namespace="CustomWebControls" Assembly="UserAccountManager" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta name="viewport" content="width=device-width, initial-scale=1" />
    <title>Change your password</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Image ID="imgLogo" runat="server" AlternateText="" />
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <h2><asp:Label ID="Label2" runat="server" Text="Change your password" /></h2>
    <asp:HyperLink ID="hplHome" runat="server" NavigateUrl="~/User/Mobile/Home.aspx" Text="Home" />
    <asp:LinkButton ID="lnkLogout" runat="server" Text="Sign out" OnClick="lnkLogout_Click" CausesValidation="false" />
    <table>
        <tr>
            <td id="tdLanguage" runat="server">
                <asp:DropDownList ID="ddlLanguage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLanguage_SelectedIndexChanged" />
                <asp:Button ID="BtnGoLanguage" runat="server" Text="Go" OnClick="GoLanguageBtn_Click" CausesValidation="false" />
            </td>
        </tr>
    </table>
    <p><asp:Label ID="lblError" runat="server" /></p>
    <table id="tablelogin" runat="server">
        <tr id="scopeRow" runat="server">
            <td><asp:Label ID="lblScope" runat="server" Text="Domain:" AssociatedControlID="ddlDomain" /></td>
            <td>
                <asp:DropDownList ID="ddlDomain" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDomain_SelectedIndexChanged" />
                <asp:Button ID="Button2" runat="server" Text="Go" OnClick="BtnGoDomain_Click" CausesValidation="false" />
            </td>
        </tr>
        <tr>
            <td><asp:Label ID="lblUserName" runat="server" Text="User name:" AssociatedControlID="tbUserName" /></td>
            <td><asp:TextBox ID="tbUserName" runat="server" /></td>
        </tr>
        <tr>
            <td colspan="2"><asp:Button ID="btnLogin" runat="server" Text="Next" OnClick="BtnLogin_Click" CausesValidation="false" /></td>
        </tr>
    </table>
    <table id="changePwdTable" runat="server">
        <tr>
            <td><asp:Label ID="Label9" runat="server" Text="Current password:" AssociatedControlID="txtOldPassword" /></td>
            <td><cc:CustomTextBox ID="txtOldPassword" runat="server" TextMode="Password" />
                <asp:Button ID="btnShowOldPassword" runat="server" Text="Show" OnClick="btnShowOldPassword_Click" CausesValidation="false" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="Label3" runat="server" Text="New password:" AssociatedControlID="txtNewPassword" /></td>
            <td><cc:CustomTextBox ID="txtNewPassword" runat="server" TextMode="Password" />
                <asp:Button ID="btnShowNewPassword" runat="server" Text="Show" OnClick="btnShowNewPassword_Click" CausesValidation="false" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="Label4" runat="server" Text="Confirm the new password:" AssociatedControlID="txtConfirmPassword" /></td>
            <td><cc:CustomTextBox ID="txtConfirmPassword" runat="server" TextMode="Password" />
                <asp:Button ID="btnShowConfirmPassword" runat="server" Text="Show" OnClick="btnShowConfirmPassword_Click" CausesValidation="false" /></td>
        </tr>
        <tr id="rowCaptcha" runat="server">
            <td colspan="2">
                <asp:Panel ID="pnlCaptcha" runat="server" />
                <asp:Label ID="Label1" runat="server" Text="Type the characters shown:" AssociatedControlID="TextBox1" />
                <asp:TextBox ID="TextBox1" runat="server" />
            </td>
        </tr>
        <tr>
            <td colspan="2">
                <asp:ValidationSummary ID="ValidationSummary1" runat="server" ValidationGroup="changePassword" />
                <asp:Button ID="Button1" runat="server" Text="Change password" OnClick="Button1_Click" ValidationGroup="changePassword" />
            </td>
        </tr>
    </table>
    <asp:HyperLink ID="lnkDesktop" runat="server" NavigateUrl="~/ChangePassword.aspx" Text="Full site" />
    </form>
</body>
</html>
