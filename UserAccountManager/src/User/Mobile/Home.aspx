<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Home.aspx.cs" Inherits="UserAccountManager.User.Mobile.Home" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta name="viewport" content="width=device-width, initial-scale=1" />
    <title>Password self-service</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:Image ID="imgLogo" runat="server" AlternateText="" />
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <table>
        <tr>
            <td id="tdLanguage" runat="server">
                <asp:DropDownList ID="ddlLanguage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLanguage_SelectedIndexChanged" />
                <asp:Button ID="BtnGoLanguage" runat="server" Text="Go" OnClick="GoLanguageBtn_Click" />
            </td>
        </tr>
        <tr id="scopeRow" runat="server">
            <td>
                <asp:Label ID="Label5" runat="server" Text="Domain:" AssociatedControlID="ddlDomain" />
                <asp:DropDownList ID="ddlDomain" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDomain_SelectedIndexChanged" />
                <asp:Button ID="btnGoDomain" runat="server" Text="Go" OnClick="btnGoDomain_Click" />
            </td>
        </tr>
    </table>
    <asp:Label ID="lblError" runat="server" Visible="false" />
    <div id="divHome" runat="server">
        <ul>
            <li id="liEnroll" runat="server"><asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="~/User/Mobile/Enroll.aspx" Text="Enrol your security questions" /></li>
            <li id="liReset" runat="server"><asp:HyperLink ID="HyperLink2" runat="server" NavigateUrl="~/User/Mobile/ResetPassword.aspx" Text="Reset a forgotten password" /></li>
            <li id="liUnlock" runat="server"><asp:HyperLink ID="HyperLink3" runat="server" NavigateUrl="~/User/Mobile/UnlockAccount.aspx" Text="Unlock your account" /></li>
            <li id="liChange" runat="server"><asp:HyperLink ID="HyperLink4" runat="server" NavigateUrl="~/User/Mobile/ChangePassword.aspx" Text="Change your password" /></li>
        </ul>
    </div>
    <asp:HyperLink ID="lnkDesktop" runat="server" NavigateUrl="~/Home.aspx" Text="Full site" />
    </form>
</body>
</html>
