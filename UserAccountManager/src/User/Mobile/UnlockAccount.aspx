<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UnlockAccount.aspx.cs" Inherits="UserAccountManager.User.Mobile.UnlockAccount" %>
<%@ Register TagPrefix="cc" Namespace="CustomWebControls" Assembly="UserAccountManager" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta name="viewport" content="width=device-width, initial-scale=1" />
    <title>Unlock your account</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Image ID="imgLogo" runat="server" AlternateText="" />
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <h2><asp:Label ID="lblUnlock" runat="server" Text="Unlock your account" /></h2>
    <asp:HyperLink ID="hpHome" runat="server" NavigateUrl="~/User/Mobile/Home.aspx" Text="Home" />
    <asp:LinkButton ID="lnkLogout" runat="server" Text="Sign out" OnClick="lnkLogout_Click" />
    <table>
        <tr>
            <td id="tdLanguage" runat="server">
                <asp:DropDownList ID="ddlLanguageQuestions" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLanguageQuestions_SelectedIndexChanged" />
                <asp:Button ID="btnGo" runat="server" Text="Go" OnClick="ddlLanguageQuestions_SelectedIndexChanged" />
            </td>
        </tr>
        <tr id="trowLable" runat="server">
            <td><asp:Panel ID="pnlResult" runat="server"><asp:Label ID="lblError" runat="server" /></asp:Panel></td>
        </tr>
    </table>
    <table id="tblUnlock" runat="server">
        <tr id="trowScope" runat="server">
            <td><asp:Label ID="lblScope" runat="server" Text="Domain:" AssociatedControlID="ddlScope" /></td>
            <td>
                <asp:DropDownList ID="ddlScope" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownList3_SelectedIndexChanged" />
                <asp:Button ID="btnScope" runat="server" Text="Go" OnClick="DropDownList3_SelectedIndexChanged" />
            </td>
        </tr>
        <tr id="trowUser" runat="server">
            <td><asp:Label ID="lbluser" runat="server" Text="User name:" AssociatedControlID="tbUserName" /></td>
            <td><asp:TextBox ID="tbUserName" runat="server" /></td>
        </tr>
        <tr id="trowQuestions" runat="server">
            <td colspan="2">
                <asp:Label ID="Label3" runat="server" Text="Question:" AssociatedControlID="txtQuestion" />
                <asp:TextBox ID="txtQuestion" runat="server" ReadOnly="true" /><br />
                <asp:Label ID="Label4" runat="server" Text="Answer:" AssociatedControlID="txtAnswer" />
                <cc:CustomTextBox ID="txtAnswer" runat="server" TextMode="Password" />
                <asp:Button ID="btnShow" runat="server" Text="Show" OnClick="btnShow_Click" Visible="false" />
            </td>
        </tr>
        <tr id="trowBtns" runat="server">
            <td colspan="2"><asp:Button ID="btnNext" runat="server" Text="Next" OnClick="btnNext_Click" /></td>
        </tr>
    </table>
    <asp:HyperLink ID="lnkDesktop" runat="server" NavigateUrl="~/UnlockAccount.aspx" Text="Full site" />
    </form>
</body>
</html>
