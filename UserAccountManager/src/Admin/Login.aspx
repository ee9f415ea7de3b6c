<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="UserAccountManager.Admin.Login" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="uc" TagName="ChangePasswordAtLogon" Src="~/ChangePasswordAtLogon.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Administration - Sign in</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <table id="Table1" runat="server">
        <tr>
            <td colspan="2">
                <asp:Image ID="imgLogo" runat="server" AlternateText="" />
                <h1><asp:Label ID="lblTitle" runat="server" /></h1>
            </td>
        </tr>
        <tr>
            <td colspan="2">
                <asp:Panel ID="Panel1" runat="server" DefaultButton="btLogin">
                    <h2><asp:Label ID="Label1" runat="server" Text="Administrator sign-in" /></h2>
                    <asp:Label ID="lbResult" runat="server" Visible="false" ForeColor="Red" />
                </asp:Panel>
            </td>
        </tr>
        <tr id="scopeRow" runat="server">
            <td><asp:Label ID="Label2" runat="server" Text="Domain:" AssociatedControlID="listDomain" /></td>
            <td>
                <telerik:RadComboBox ID="listDomain" runat="server" AutoPostBack="true"
                    OnSelectedIndexChanged="listDomain_SelectedIndexChanged" />
            </td>
        </tr>
        <tr>
            <td><asp:Label ID="Label3" runat="server" Text="User name:" AssociatedControlID="tbUserName" /></td>
            <td>
                <asp:TextBox ID="tbUserName" runat="server" />
                <asp:RequiredFieldValidator ID="rfvUser" runat="server" ControlToValidate="tbUserName"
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
            <td><asp:Button ID="btLogin" runat="server" Text="Sign in" OnClick="btLogin_Click" ValidationGroup="Login" /></td>
        </tr>
        <tr>
            <td colspan="2"><asp:Label ID="lblEvaluate" runat="server" /></td>
        </tr>
        <tr>
            <td colspan="2">
                <asp:HyperLink ID="hlEndUser" runat="server" Text="End-user site" />
                <asp:HyperLink ID="hlEndUserMobile" runat="server" Text="Mobile site" />
                <asp:HyperLink ID="hlHelpDesk" runat="server" Text="Help desk" />
            </td>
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
