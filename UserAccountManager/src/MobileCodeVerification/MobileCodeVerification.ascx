<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="MobileCodeVerification.aspx.cs" Inherits="MobileCodeVerification.MobileCodeVerfication" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="cwc" Namespace="CustomWebControls" Assembly="UserAccountManager" %>
<p><asp:Label ID="Label8" runat="server" Text="The code is mailed through" /></p>
<p>
    <asp:CheckBox ID="cbUseDefaultMailSettings" runat="server" Text="the mail server of the settings" />
    <asp:LinkButton ID="lnkBtnMailServerSetting" runat="server" Text="Mail server settings" PostBackUrl="~/Admin/MailServerSettings.aspx" />
</p>
<asp:Panel ID="pnlSMTPSettings" runat="server">
    <table>
        <tr>
            <td><asp:Label ID="lbUserName" runat="server" Text="User name (e-mail address):" AssociatedControlID="tbUserName" /></td>
            <td><asp:TextBox ID="tbUserName" runat="server" /><asp:Label ID="Label1" runat="server" />
                <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="tbUserName"
                    ValidationExpression="[^@\s]+@[^@\s]+\.[^@\s]+" ErrorMessage="Enter an e-mail address." Display="Dynamic" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lbPassword" runat="server" Text="Password:" AssociatedControlID="tbPassword" /></td>
            <td><cwc:CustomTextBox ID="tbPassword" runat="server" TextMode="Password" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lbSMTPServer" runat="server" Text="SMTP server:" AssociatedControlID="tbSMTPServer" /></td>
            <td><asp:TextBox ID="tbSMTPServer" runat="server" /><asp:Label ID="Label2" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lbPort" runat="server" Text="Port:" AssociatedControlID="rntbPort" /></td>
            <td id="numericTextBox" runat="server"><telerik:RadNumericTextBox ID="rntbPort" runat="server" NumberFormat-DecimalDigits="0" MinValue="1" MaxValue="65535" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="Label3" runat="server" /></td>
            <td><asp:CheckBox ID="cbUseSSL" runat="server" Text="Use SSL" /></td>
        </tr>
    </table>
</asp:Panel>
<p><asp:Label ID="Label9" runat="server" Text="The mail" /></p>
<asp:Panel ID="Panel2" runat="server">
    <table>
        <tr>
            <td><asp:Label ID="lbTo" runat="server" Text="To:" AssociatedControlID="tbTo" /></td>
            <td><asp:TextBox ID="tbTo" runat="server" /><asp:Label ID="Label4" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lbSubject" runat="server" Text="Subject:" AssociatedControlID="tbSubject" /></td>
            <td><asp:TextBox ID="tbSubject" runat="server" /><asp:Label ID="Label5" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lbBody" runat="server" Text="Text, with {code} for the code:" AssociatedControlID="tbBody" /></td>
            <td><asp:TextBox ID="tbBody" runat="server" TextMode="MultiLine" Rows="4" /><asp:Label ID="Label6" runat="server" /></td>
        </tr>
    </table>
</asp:Panel>
<asp:Label ID="Label10" runat="server" />
<asp:Label ID="Label25" runat="server" />
<asp:Label ID="Label26" runat="server" />
<asp:Label ID="Label11" runat="server" />
<asp:Label ID="Label28" runat="server" />
<asp:Label ID="Label7" runat="server" />
