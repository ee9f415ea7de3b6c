<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="MailServerSetting.ascx.cs" Inherits="UserAccountManager.Admin.usercontrols.MailServerSetting" %>
<%@ Register TagPrefix="cwc" Namespace="CustomWebControls" Assembly="UserAccountManager" %>
<table id="tableMailServerSettings" runat="server">
    <tr>
        <td><asp:Label ID="label2" runat="server" Text="Mail server:" AssociatedControlID="tbMailServer" /></td>
        <td><asp:TextBox ID="tbMailServer" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tbMailServer" ValidationGroup="MailServerSetting" Text="Required" Display="Dynamic" /></td>
    </tr>
    <tr>
        <td><asp:Label ID="label3" runat="server" Text="Port:" AssociatedControlID="tbPortAddresss" /></td>
        <td><asp:TextBox ID="tbPortAddresss" runat="server" />
            <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="tbPortAddresss" ValidationGroup="MailServerSetting" Type="Integer"
                MinimumValue="1" MaximumValue="65535" Text="A port from 1 to 65535" Display="Dynamic" /></td>
    </tr>
    <tr>
        <td><asp:Label ID="label4" runat="server" Text="From account (mail address):" AssociatedControlID="tbUserName" /></td>
        <td><asp:TextBox ID="tbUserName" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="tbUserName" ValidationGroup="MailServerSetting" Text="Required" Display="Dynamic" />
            <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="tbUserName" ValidationGroup="MailServerSetting"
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
    <asp:Button ID="btnTestSetting" runat="server" Text="Send a test mail" OnClick="btnTestSetting_Click" ValidationGroup="MailServerSetting" />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" ValidationGroup="MailServerSetting" />
</div>
<script type="text/javascript">
    function ConfirmOperation() {
        alert('The mail server settings are saved.');
    }
</script>
