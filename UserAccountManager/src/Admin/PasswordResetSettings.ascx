<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="PasswordResetSettings.ascx.cs" Inherits="UserAccountManager.Admin.PasswordResetSettings" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<p><asp:Label ID="Label2" runat="server" Text="Questions a user answers to reset the password" /></p>
<p>
    <asp:RadioButton ID="rbAllQnsReset" runat="server" GroupName="QnsReset" />
    <asp:Label ID="Label1" runat="server" Text="All enrolled questions" AssociatedControlID="rbAllQnsReset" />
</p>
<p>
    <asp:RadioButton ID="rbNoOfQnsReset" runat="server" GroupName="QnsReset" />
    <asp:Label ID="Label7" runat="server" Text="This many of them:" AssociatedControlID="rbNoOfQnsReset" />
    <telerik:RadNumericTextBox ID="tbNoOfQns" runat="server" NumberFormat-DecimalDigits="0" MinValue="1" />
    <asp:HiddenField ID="hidMax" runat="server" />
</p>
<p><asp:Label ID="Label8" runat="server" Text="After a reset" /></p>
<p>
    <asp:Label ID="Label3" runat="server" Text="Account:" />
    <asp:CheckBox ID="cbEnable" runat="server" Text="Enable a disabled account" />
    <asp:CheckBox ID="cbUnlock" runat="server" Text="Unlock a locked account" />
</p>
<p><asp:Label ID="Label4" runat="server" Text="User must change the password at next logon:" /></p>
<asp:RadioButtonList ID="rblChangepwd" runat="server">
    <asp:ListItem Text="Always" Value="Enable" />
    <asp:ListItem Text="Never" Value="Disable" />
    <asp:ListItem Text="The user chooses" Value="Show" />
</asp:RadioButtonList>
