<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Enroll.aspx.cs" Inherits="UserAccountManager.User.Mobile.Enroll" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="cc" Namespace="CustomWebControls" Assembly="UserAccountManager" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta name="viewport" content="width=device-width, initial-scale=1" />
    <title>Enrol your security questions</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Image ID="imgLogo" runat="server" AlternateText="" />
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <h2><asp:Label ID="lblEnroll" runat="server" Text="Enrol your security questions" /></h2>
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
    <table id="tblMessage" runat="server">
        <tr><td><asp:Label ID="lblError" runat="server" /></td></tr>
    </table>
    <table id="tableQuesNum" runat="server">
        <tr><td><asp:Label ID="lblNoOfQuestion" runat="server" /></td></tr>
    </table>
    <table id="tableSummary" runat="server" visible="false"></table>
    <table id="tablelogin" runat="server">
        <tr id="scopeRow" runat="server">
            <td><asp:Label ID="lblScope" runat="server" Text="Domain:" AssociatedControlID="ddlDomain" /></td>
            <td>
                <asp:DropDownList ID="ddlDomain" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDomain_SelectedIndexChanged" />
                <asp:Button ID="BtnGoDomain" runat="server" Text="Go" OnClick="BtnGoDomain_Click" CausesValidation="false" />
            </td>
        </tr>
        <tr>
            <td><asp:Label ID="lblUserName" runat="server" Text="User name:" AssociatedControlID="tbUserName" /></td>
            <td><asp:TextBox ID="tbUserName" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblPassword" runat="server" Text="Password:" AssociatedControlID="tbPassword" /></td>
            <td><asp:TextBox ID="tbPassword" runat="server" TextMode="Password" /></td>
        </tr>
    </table>
    <table id="tblChange" runat="server" visible="false">
        <tr><td colspan="2"><asp:Label ID="Label4" runat="server" Text="You must change your password first." /></td></tr>
        <tr>
            <td><asp:Label ID="lblCurrentPassword" runat="server" Text="Current password:" AssociatedControlID="txtOldPassword" /></td>
            <td><asp:TextBox ID="txtOldPassword" runat="server" TextMode="Password" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblNewPassword" runat="server" Text="New password:" AssociatedControlID="txtNewPassword" /></td>
            <td><asp:TextBox ID="txtNewPassword" runat="server" TextMode="Password" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblConfirmPassword" runat="server" Text="Confirm the new password:" AssociatedControlID="txtCnfrmNewPassword" /></td>
            <td><asp:TextBox ID="txtCnfrmNewPassword" runat="server" TextMode="Password" /></td>
        </tr>
        <tr id="rowCaptcha" runat="server" visible="false">
            <td colspan="2">
                <telerik:RadCaptcha ID="RadCaptchaChange" runat="server" ValidatedTextBoxID="TextBox4" />
                <asp:Label ID="Label9" runat="server" Text="Type the characters shown:" AssociatedControlID="TextBox4" />
                <asp:TextBox ID="TextBox4" runat="server" />
            </td>
        </tr>
    </table>
    <table id="tableQuesAns" runat="server">
        <tr visible="false">
            <td colspan="2"><asp:Label ID="lblMinAnsLength" runat="server" /></td>
        </tr>
        <tr visible="false">
            <td><asp:Label ID="lbl1" runat="server" Text="Question:" AssociatedControlID="ddlQuestion" /></td>
            <td>
                <asp:DropDownList ID="ddlQuestion" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlQuestion_SelectedIndexChanged" />
                <asp:TextBox ID="tbMandatoryQuestion" runat="server" ReadOnly="true" Visible="false" />
                <asp:Button ID="Button1" runat="server" Text="Go" OnClick="BtnGoQuestion_Click" CausesValidation="false" />
            </td>
        </tr>
        <tr id="tableUserQuestion" runat="server" visible="false">
            <td><asp:Label ID="label3" runat="server" Text="Your question:" AssociatedControlID="tbCustomQuestion" /></td>
            <td><asp:TextBox ID="tbCustomQuestion" runat="server" /></td>
        </tr>
        <tr id="answerRow" runat="server" visible="false">
            <td><asp:Label ID="label2" runat="server" Text="Answer:" AssociatedControlID="ctbAnswer" /></td>
            <td>
                <cc:CustomTextBox ID="ctbAnswer" runat="server" TextMode="Password" />
                <asp:Button ID="btnShowAnswer" runat="server" Text="Show" OnClick="btnShowAnswer_Click" CausesValidation="false" />
            </td>
        </tr>
        <tr id="tableShowOrHide" runat="server" visible="false">
            <td colspan="2"><asp:Button ID="btnSummary" runat="server" Text="Show answers" OnClick="btnSummary_Click" CausesValidation="false" /></td>
        </tr>
        <tr id="captchaRow" runat="server" visible="false">
            <td colspan="2">
                <asp:Panel ID="pnlCaptcha" runat="server" />
                <asp:Label ID="Label1" runat="server" Text="Type the characters shown:" AssociatedControlID="TextBox1" />
                <asp:TextBox ID="TextBox1" runat="server" />
            </td>
        </tr>
        <tr id="vasumRow" runat="server" visible="false">
            <td colspan="2"><asp:ValidationSummary ID="ValidationSummary1" runat="server" ValidationGroup="EnrollValidation" /></td>
        </tr>
        <tr id="buttonRow" runat="server">
            <td colspan="2">
                <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" Visible="false" CausesValidation="false" />
                <asp:Button ID="btnNext" runat="server" Text="Next" OnClick="btnNext_Click" CommandArgument="Login" CausesValidation="false" />
                <asp:Button ID="btnEnroll" runat="server" Text="Enrol" OnClick="btnEnroll_Click" Visible="false" ValidationGroup="EnrollValidation" />
            </td>
        </tr>
    </table>
    <asp:HyperLink ID="lnkDesktop" runat="server" NavigateUrl="~/Enroll.aspx" Text="Full site" />
    </form>
</body>
</html>
