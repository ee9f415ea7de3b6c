<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UnlockAccount.aspx.cs" Inherits="UserAccountManager.UnlockAccount" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="cc" Namespace="CustomWebControls" Assembly="UserAccountManager" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Unlock your account</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <table id="tableBody" runat="server"></table>
    <asp:Panel ID="pnlLogout" runat="server">
        <asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="~/Home.aspx" Text="Home" />
    </asp:Panel>
    <asp:Image ID="imgLogo" runat="server" AlternateText="" />
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <asp:Panel ID="pnlLanguageBar" runat="server">
        <telerik:RadComboBox ID="ddlLanguageQuestions" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLanguageQuestions_SelectedIndexChanged" />
    </asp:Panel>
    <asp:Panel ID="panelContent" runat="server">
        <h2><asp:Label ID="lblPageTitle" runat="server" Text="Unlock your account" /></h2>
        <asp:Panel ID="Panel1" runat="server">
            <asp:Panel ID="pnlResult" runat="server"><asp:Label ID="lblError" runat="server" /></asp:Panel>
            <asp:Label ID="lblDisable" runat="server" Text="Unlocking accounts is turned off." Visible="false" />
            <table id="table1" runat="server">
                <tr id="scopeRow" runat="server">
                    <td><asp:Label ID="Label8" runat="server" Text="Domain:" AssociatedControlID="DropDownList3" /></td>
                    <td><telerik:RadComboBox ID="DropDownList3" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label2" runat="server" Text="User name:" AssociatedControlID="txtUserName" /></td>
                    <td><asp:TextBox ID="txtUserName" runat="server" /></td>
                </tr>
                <tr>
                    <td colspan="2"><asp:Button ID="Button1" runat="server" Text="Next" OnClick="Button1_Click" /></td>
                </tr>
            </table>
            <table id="table2" runat="server" visible="false">
                <tr>
                    <td><asp:Label ID="Label9" runat="server" Text="Question:" AssociatedControlID="txtQuestion" /></td>
                    <td><asp:TextBox ID="txtQuestion" runat="server" ReadOnly="true" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label10" runat="server" Text="Answer:" AssociatedControlID="txtAnswer" /></td>
                    <td><cc:CustomTextBox ID="txtAnswer" runat="server" TextMode="Password" /></td>
                </tr>
                <tr>
                    <td></td>
                    <td><asp:CheckBox ID="cbAnswer" runat="server" AutoPostBack="true" OnCheckedChanged="cbAnswer_CheckedChanged" /><asp:Label ID="lbHiddenText" runat="server" Text="Show the answer" AssociatedControlID="cbAnswer" /></td>
                </tr>
                <tr>
                    <td colspan="2"><asp:Button ID="Button2" runat="server" Text="Next" OnClick="Button2_Click" /></td>
                </tr>
            </table>
        </asp:Panel>
        <asp:HyperLink ID="lnkDesktop" runat="server" Text="Back to the start page" />
    </asp:Panel>
    </form>
</body>
</html>
