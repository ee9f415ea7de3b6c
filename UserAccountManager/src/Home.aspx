<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Home.aspx.cs" Inherits="UserAccountManager.Home" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="uc" TagName="ChangePasswordAtLogon" Src="~/ChangePasswordAtLogon.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Password self-service</title>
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
                <asp:Panel ID="Login" runat="server">
                    <telerik:RadComboBox ID="rcbScopes" runat="server" AutoPostBack="true"
                        OnSelectedIndexChanged="rcbScopes_SelectedIndexChanged" />
                    <asp:HyperLink ID="hlLogin" runat="server" NavigateUrl="~/Login.aspx" Text="Sign in" />
                </asp:Panel>
                <h2><asp:Label ID="lblPageTitle" runat="server" /></h2>
            </td>
        </tr>
        <tr>
            <td>
                <asp:Panel ID="pnlNoFeatures" runat="server" Visible="false">
                    <asp:Label ID="lblNoFeatures" runat="server" />
                </asp:Panel>
                <asp:Panel ID="pnlContent" runat="server">
                    <asp:Panel ID="pnlHome" runat="server">
                        <table id="tabFeatures" runat="server">
                            <tr id="rowEnroll" runat="server">
                                <td><asp:Label ID="lblEnroll" runat="server" Text="Enrol" /></td>
                                <td><asp:Label ID="lblEnrollMessage" runat="server" Text="Answer your security questions, so that you can reset your password or unlock your account later." /></td>
                                <td><asp:LinkButton ID="lnkBtnEnroll" runat="server" Text="Enrol" CommandArgument="~/Enroll.aspx" OnClick="lnkBtnEnroll_Click" /></td>
                            </tr>
                            <tr id="rowReset" runat="server">
                                <td><asp:Label ID="lblResetPassword" runat="server" Text="Reset password" /></td>
                                <td><asp:Label ID="lblResetPasswordMessage" runat="server" Text="Forgot your password? Reset it." /></td>
                                <td><asp:HyperLink ID="hlReset" runat="server" Text="Reset password" NavigateUrl="~/ResetPassword.aspx" /></td>
                            </tr>
                            <tr id="rowUnlock" runat="server">
                                <td><asp:Label ID="lblUnlockAccount" runat="server" Text="Unlock account" /></td>
                                <td><asp:Label ID="lblUnlockAccountMessage" runat="server" Text="Locked out? Unlock your account." /></td>
                                <td><asp:HyperLink ID="hlUnlock" runat="server" Text="Unlock account" NavigateUrl="~/UnlockAccount.aspx" /></td>
                            </tr>
                            <tr id="rowChange" runat="server">
                                <td><asp:Label ID="lblChangePassword" runat="server" Text="Change password" /></td>
                                <td><asp:Label ID="lblChangePasswordMessage" runat="server" Text="Change your password." /></td>
                                <td><asp:LinkButton ID="lnkBtnChange" runat="server" Text="Change password" CommandArgument="~/ChangePassword.aspx" OnClick="lnkBtnEnroll_Click" /></td>
                            </tr>
                            <tr id="rowSelf" runat="server">
                                <td><asp:Label ID="lblUpdateProfile" runat="server" Text="Update profile" /></td>
                                <td><asp:Label ID="lblUpdateProfileMessage" runat="server" Text="Update your details in the directory." /></td>
                                <td><asp:HyperLink ID="hlSelf" runat="server" Text="Update profile" NavigateUrl="~/Login.aspx" /></td>
                            </tr>
                        </table>
                    </asp:Panel>
                    <asp:Panel ID="pnlEnroll" runat="server" Visible="false" DefaultButton="btnLogin">
                        <table id="tabLogin" runat="server">
                            <tr>
                                <td colspan="2">
                                    <asp:Panel ID="pnlMessage" runat="server">
                                        <asp:Label ID="lbResult" runat="server" />
                                    </asp:Panel>
                                </td>
                            </tr>
                            <tr id="scopeRow" runat="server">
                                <td><asp:Label ID="Label5" runat="server" Text="Domain:" AssociatedControlID="ddlDomain" /></td>
                                <td><telerik:RadComboBox ID="ddlDomain" runat="server" /></td>
                            </tr>
                            <tr>
                                <td><asp:Label ID="Label6" runat="server" Text="User name:" AssociatedControlID="tbUserName" /></td>
                                <td>
                                    <asp:TextBox ID="tbUserName" runat="server" />
                                    <asp:RequiredFieldValidator ID="rfvUserName" runat="server" ControlToValidate="tbUserName"
                                        ErrorMessage="Enter the user name." Display="Dynamic" ValidationGroup="Login" />
                                </td>
                            </tr>
                            <tr>
                                <td><asp:Label ID="Label7" runat="server" Text="Password:" AssociatedControlID="tbPassword" /></td>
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
                        </table>
                        <asp:HiddenField ID="hfUrl" runat="server" />
                        <asp:PlaceHolder ID="phEnroll" runat="server" />
                    </asp:Panel>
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
