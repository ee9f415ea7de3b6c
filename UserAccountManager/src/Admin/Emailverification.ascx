<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Emailverification.ascx.cs" Inherits="UserAccountManager.Admin.Emailverification" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<p><asp:Label ID="lblEmailVerification" runat="server" Text="Reset by a link mailed to the user" /></p>
<p>
    <asp:Label ID="lblDuration" runat="server" Text="The link works for" AssociatedControlID="rntbValidTime" />
    <telerik:RadNumericTextBox ID="rntbValidTime" runat="server" NumberFormat-DecimalDigits="0" MinValue="1" MaxValue="10080" />
    <asp:Label ID="lblMinutes" runat="server" Text="minutes" />
</p>
<p>
    <asp:Label ID="lblConfigure" runat="server" Text="The mail:" />
    <asp:Button ID="btnConfigure" runat="server" Text="Mail text" OnClientClick="showEmailVerificationMail(); return false;" />
</p>
<p><asp:Label ID="Label1" runat="server" Text="Where the mail goes" /></p>
<p>
    <asp:Label ID="Label2" runat="server" Text="Attribute of the primary address:" AssociatedControlID="rtbAlterMail" />
    <telerik:RadTextBox ID="rtbAlterMail" runat="server" />
    <asp:RadioButtonList ID="rbSmtpPrimary" runat="server" RepeatDirection="Horizontal">
        <asp:ListItem Text="Mail server" Value="Default" Selected="True" />
        <asp:ListItem Text="Alternate mail server" Value="Alternate" />
    </asp:RadioButtonList>
</p>
<p>
    <asp:Label ID="Label3" runat="server" Text="Attribute of the secondary address:" AssociatedControlID="rtbSecondary" />
    <telerik:RadTextBox ID="rtbSecondary" runat="server" />
    <asp:RadioButtonList ID="rbSmtpSecondary" runat="server" RepeatDirection="Horizontal">
        <asp:ListItem Text="Mail server" Value="Default" Selected="True" />
        <asp:ListItem Text="Alternate mail server" Value="Alternate" />
    </asp:RadioButtonList>
</p>
<asp:Label ID="lblMacros" runat="server" />
<p>
    <asp:Label ID="lblLinkMacro" runat="server" />
    <asp:Label ID="lblReplaceLink" runat="server" />
</p>
<asp:Label ID="Labe20" runat="server" />
<asp:Label ID="lblDesc" runat="server" />
<asp:Label ID="Label11" runat="server" />
<asp:Label ID="lblDescription1" runat="server" />
<asp:Label ID="lblDescription2" runat="server" />
