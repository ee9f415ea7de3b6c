<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="EmailNotificationSetting.aspx.cs" Inherits="UserAccountManager.Admin.EmailNotificationSettings" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<asp:Panel ID="Panel1" runat="server">
    <p><asp:Label ID="Label15" runat="server" Text="Mail the user when" /></p>
    <p>
        <asp:CheckBox ID="cbNoteMailAfterEnroll" runat="server" />
        <asp:Label ID="lbNoteMailAfterEnroll" runat="server" Text="the user has enrolled" AssociatedControlID="cbNoteMailAfterEnroll" />
        <a href="#" onclick="window.open('MailConfiguration.aspx?xtp=EnrollmentNotification', 'mail', 'width=550,height=320,resizable=1,scrollbars=1'); return false;">Mail text</a>
    </p>
    <p>
        <asp:CheckBox ID="cbMailPasswordReset" runat="server" />
        <asp:Label ID="Label2" runat="server" Text="the password was reset" AssociatedControlID="cbMailPasswordReset" />
        <a href="#" onclick="window.open('MailConfiguration.aspx?xtp=PasswordResetNotification', 'mail', 'width=550,height=320,resizable=1,scrollbars=1'); return false;">Mail text</a>
    </p>
    <p>
        <asp:CheckBox ID="cbMailPasswordChange" runat="server" />
        <asp:Label ID="Label8" runat="server" Text="the password was changed" AssociatedControlID="cbMailPasswordChange" />
        <a href="#" onclick="window.open('MailConfiguration.aspx?xtp=PasswordChangeNotification', 'mail', 'width=550,height=320,resizable=1,scrollbars=1'); return false;">Mail text</a>
    </p>
    <p>
        <asp:CheckBox ID="cbPasswordGonnaExpire" runat="server" />
        <asp:Label ID="Label12" runat="server" Text="the password expires in" AssociatedControlID="cbPasswordGonnaExpire" />
        <telerik:RadNumericTextBox ID="tbUser" runat="server" NumberFormat-DecimalDigits="0" MinValue="1" MaxValue="365" />
        <asp:Label ID="Label5" runat="server" Text="days" />
        <a href="#" onclick="window.open('MailConfiguration.aspx?xtp=SoonToExpireUserNotification', 'mail', 'width=550,height=320,resizable=1,scrollbars=1'); return false;">Mail text</a>
    </p>
    <p><asp:Label ID="Label13" runat="server" Text="Mail the manager when" /></p>
    <p>
        <asp:CheckBox ID="cbReportToManager" runat="server" />
        <asp:Label ID="Label7" runat="server" Text="a user's password expires in" AssociatedControlID="cbReportToManager" />
        <telerik:RadNumericTextBox ID="tbManager" runat="server" NumberFormat-DecimalDigits="0" MinValue="1" MaxValue="365" />
        <asp:Label ID="Label9" runat="server" Text="days" />
        <a href="#" onclick="window.open('MailConfiguration.aspx?xtp=SoonToExpireManagerNotification', 'mail', 'width=550,height=320,resizable=1,scrollbars=1'); return false;">Mail text</a>
    </p>
    <asp:LinkButton ID="LinkButton1" runat="server" Visible="false" />
</asp:Panel>
