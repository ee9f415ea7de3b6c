<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="UserAccountManager.Login" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="uc" TagName="ChangePasswordAtLogon" Src="~/ChangePasswordAtLogon.ascx" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Sign in</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <table id="tableBody" runat="server">
        <tr>
            <td>
                <asp:Image ID="imgLogo" runat="server" AlternateText="" />
                <h1><asp:Label ID="lblTitle" runat="server" /></h1>
                <asp:Panel ID="pnlLanguageBar" runat="server">
                    Language:
                    <telerik:RadComboBox ID="ddlLanguageQuestions" runat="server" AutoPostBack="true"
                        OnSelectedIndexChanged="ddlLanguageQuestions_SelectedIndexChanged" />
                </asp:Panel>
                <h2><asp:Label ID="lblPageTitle" runat="server" Text="Sign in" /></h2>
            </td>
        </tr>
        <tr>
            <td>
                <asp:Panel ID="Panel1" runat="server" DefaultButton="btnLogin">
                    <table>
                        <tr id="Panel" runat="server">
                            <td colspan="2">
                                <asp:Panel ID="pnlMessage" runat="server">
                                    <asp:Label ID="lbResult" runat="server" />
                                </asp:Panel>
                            </td>
                        </tr>
                        <tr id="scopeRow" runat="server">
                            <td><asp:Label ID="Label2" runat="server" Text="Domain:" AssociatedControlID="ddlDomain" /></td>
                            <td>
                                <telerik:RadComboBox ID="ddlDomain" runat="server" AutoPostBack="true"
                                    OnSelectedIndexChanged="ddlDomain_SelectedIndexChanged" />
                            </td>
                        </tr>
                        <tr>
                            <td><asp:Label ID="Label3" runat="server" Text="User name:" AssociatedControlID="tbUserName" /></td>
                            <td>
                                <asp:TextBox ID="tbUserName" runat="server" />
                                <asp:RequiredFieldValidator ID="rfvUserName" runat="server" ControlToValidate="tbUserName"
                                    ErrorMessage="Enter the user name." Display="Dynamic" ValidationGroup="Login" />
                            </td>
                        </tr>
                        <tr>
                            <td><asp:Label ID="Label4" runat="server" Text="Password:" AssociatedControlID="tbPassword" /></td>
                            <td>
                                <asp:TextBox ID="tbPassword" runat="server" TextMode="Password" />
                                <asp:RequiredFieldValidator ID="rfvPassword" runat="server" ControlToValidate="tbPassword"
                                    ErrorMessage="Enter the password." Display="Dynamic" ValidationGroup="Login" />
                            </td>
                        </tr>
                        <tr>
                            <td></td>
                            <td><asp:Button ID="btnLogin" runat="server" Text="Sign in" OnClick="btnLogin_Click" ValidationGroup="Login" /></td>
                        </tr>
                        <tr>
                            <td colspan="2">
                                <asp:HyperLink ID="hlResetPwd" runat="server" NavigateUrl="~/ResetPassword.aspx" Text="Forgot your password?" />
                                <asp:HyperLink ID="hlUnlockAcnt" runat="server" NavigateUrl="~/UnlockAccount.aspx" Text="Account locked?" />
                            </td>
                        </tr>
                    </table>
                </asp:Panel>
            </td>
        </tr>
        <tr>
            <td><asp:HyperLink ID="lnkDesktop" runat="server" Text="Home" /></td>
        </tr>
    </table>
    <telerik:RadWindow ID="rwChangePassword" runat="server" Title="Change your password" Modal="true">
        <ContentTemplate>
            <uc:ChangePasswordAtLogon ID="ChangePasswordAtLogon" runat="server" />
        </ContentTemplate>
    </telerik:RadWindow>
    </form>
</body>
</html>
