<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Header.master" CodeBehind="MailServerSettings.aspx.cs" Inherits="UserAccountManager.Admin.MailServerSettingsPage" Title="Mail server" %>
<%@ Register TagPrefix="cwc" Namespace="CustomWebControls" Assembly="UserAccountManager" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="uc" TagName="MailServerSetting" Src="~/Admin/usercontrols/MailServerSetting.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <h2>Mail server</h2>
    <asp:Panel ID="panelResult" runat="server" Visible="false">
        <asp:Label ID="lbResult" runat="server" />
    </asp:Panel>
    <table id="tableMailServerSettings" runat="server">
        <tr>
            <td><asp:Label ID="label2" runat="server" Text="Mail server:" AssociatedControlID="tbMailServer" /></td>
            <td><asp:TextBox ID="tbMailServer" runat="server" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tbMailServer" Text="Required" Display="Dynamic" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="label3" runat="server" Text="Port:" AssociatedControlID="tbPortAddresss" /></td>
            <td><asp:TextBox ID="tbPortAddresss" runat="server" />
                <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="tbPortAddresss" Type="Integer"
                    MinimumValue="1" MaximumValue="65535" Text="A port from 1 to 65535" Display="Dynamic" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="label4" runat="server" Text="From account (mail address):" AssociatedControlID="tbUserName" /></td>
            <td><asp:TextBox ID="tbUserName" runat="server" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="tbUserName" Text="Required" Display="Dynamic" />
                <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="tbUserName"
                    ValidationExpression="[^@\s]+@[^@\s]+" Display="Dynamic"><asp:Label ID="emailValidation" runat="server" Text="Not a mail address" /></asp:RegularExpressionValidator></td>
        </tr>
        <tr>
            <td><asp:Label ID="label5" runat="server" Text="Password:" AssociatedControlID="tbPassword" /></td>
            <td><cwc:CustomTextBox ID="tbPassword" runat="server" TextMode="Password" /></td>
        </tr>
        <tr>
            <td></td>
            <td><asp:CheckBox ID="cbSSLEnabled" runat="server" Text="Use SSL" /></td>
        </tr>
    </table>
    <asp:Label ID="lbTest" runat="server" />
    <div>
        <asp:Button ID="btnTestSetting" runat="server" Text="Send a test mail" OnClick="btnTestSetting_Click" />
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" CausesValidation="false" />
    </div>
    <% if (string.IsNullOrEmpty(Request.QueryString["type"])) { %>
    <p><a href="MailServerSettings.aspx?type=alternate">Alternate mail server</a></p>
    <% } else { %>
    <h2>Alternate mail server</h2>
    <uc:MailServerSetting ID="ucAlternateMailServer" runat="server" />
    <% } %>
</asp:Content>
