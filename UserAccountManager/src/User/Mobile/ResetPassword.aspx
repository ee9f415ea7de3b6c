<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ResetPassword.aspx.cs" Inherits="UserAccountManager.User.Mobile.ResetPassword" %>
<%@ Register TagPrefix="cc" Namespace="CustomWebControls" Assembly="UserAccountManager" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta name="viewport" content="width=device-width, initial-scale=1" />
    <title>Reset a forgotten password</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Image ID="imgLogo" runat="server" AlternateText="" />
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <h2><asp:Label ID="lblReset" runat="server" Text="Reset a forgotten password" /></h2>
    <asp:HyperLink ID="hplHome" runat="server" NavigateUrl="~/User/Mobile/Home.aspx" Text="Home" />
    <asp:LinkButton ID="lnkLogout" runat="server" Text="Sign out" OnClick="lnkLogout_Click" CausesValidation="false" />
    <table>
        <tr>
            <td id="tdLanguage" runat="server">
                <asp:DropDownList ID="ddlLanguageQuestions" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLanguageQuestions_SelectedIndexChanged" />
                <asp:Button ID="btnGo" runat="server" Text="Go" OnClick="ddlLanguageQuestions_SelectedIndexChanged" CausesValidation="false" />
            </td>
        </tr>
        <tr id="trowLable" runat="server">
            <td><asp:Label ID="lblError" runat="server" /></td>
        </tr>
    </table>
    <table id="tblContent" runat="server">
        <tr id="trowScope" runat="server">
            <td><asp:Label ID="lblScope" runat="server" Text="Domain:" AssociatedControlID="rcbScopes" /></td>
            <td>
                <asp:DropDownList ID="rcbScopes" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownList3_SelectedIndexChanged" />
                <asp:Button ID="btnScope" runat="server" Text="Go" OnClick="DropDownList3_SelectedIndexChanged" CausesValidation="false" />
            </td>
        </tr>
        <tr id="trowUser" runat="server">
            <td><asp:Label ID="Label7" runat="server" Text="User name:" AssociatedControlID="tbUserName" /></td>
            <td><asp:TextBox ID="tbUserName" runat="server" /></td>
        </tr>
        <tr id="trowQuesAns" runat="server">
            <td colspan="2">
                <asp:Label ID="Label9" runat="server" Text="Question:" AssociatedControlID="txtQuestion" />
                <asp:TextBox ID="txtQuestion" runat="server" ReadOnly="true" /><br />
                <asp:Label ID="Label10" runat="server" Text="Answer:" AssociatedControlID="txtAnswer" />
                <cc:CustomTextBox ID="txtAnswer" runat="server" TextMode="Password" />
                <asp:Button ID="btnShow1" runat="server" Text="Show" OnClick="btnShow_Click" CausesValidation="false" />
            </td>
        </tr>
        <tr id="trowOptionPicker" runat="server">
            <td colspan="2">
                <asp:CheckBoxList ID="cblist" runat="server">
                    <asp:ListItem Value="SecurityQuestions" Text="Answer your security questions" />
                    <asp:ListItem Value="MobileCode" Text="Receive a code on your phone" />
                    <asp:ListItem Value="EmailVerification" Text="Receive a link by mail" />
                </asp:CheckBoxList>
            </td>
        </tr>
        <tr id="trowMobileCodeVerification" runat="server">
            <td><asp:Label ID="lblMobileCode" runat="server" Text="Code:" AssociatedControlID="tbMobileCode" /></td>
            <td><asp:TextBox ID="tbMobileCode" runat="server" /></td>
        </tr>
        <tr id="trowPassword" runat="server">
            <td colspan="2">
                <asp:Label ID="lbNewPassword" runat="server" Text="New password:" AssociatedControlID="txtNewPassword" />
                <cc:CustomTextBox ID="txtNewPassword" runat="server" TextMode="Password" />
                <asp:Button ID="btnNewPassword" runat="server" Text="Show" OnClick="btnNewPassword_Click" CausesValidation="false" /><br />
                <asp:Label ID="lbConfirmPassword" runat="server" Text="Confirm the new password:" AssociatedControlID="txtConfirmPassword" />
                <cc:CustomTextBox ID="txtConfirmPassword" runat="server" TextMode="Password" />
                <asp:Button ID="btnConfirmPassword" runat="server" Text="Show" OnClick="btnConfirmPassword_Click" CausesValidation="false" />
            </td>
        </tr>
        <tr id="trowCaptcha" runat="server">
            <td colspan="2">
                <asp:Panel ID="pnlCaptcha" runat="server" />
                <asp:Label ID="Label2" runat="server" Text="Type the characters shown:" AssociatedControlID="TextBox1" />
                <asp:TextBox ID="TextBox1" runat="server" />
            </td>
        </tr>
        <tr id="trowBtns" runat="server">
            <td colspan="2">
                <asp:Button ID="btnNext" runat="server" Text="Next" OnClick="btnNext_Click" CausesValidation="false" />
                <asp:Button ID="btReset" runat="server" Text="Reset password" OnClick="Reset_Click" ValidationGroup="valResetPassword" Visible="false" />
            </td>
        </tr>
    </table>
    <asp:HyperLink ID="lnkDesktop" runat="server" NavigateUrl="~/ResetPassword.aspx" Text="Full site" />
    </form>
</body>
</html>
