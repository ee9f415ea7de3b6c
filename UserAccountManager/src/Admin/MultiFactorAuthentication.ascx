<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="MultiFactorAuthentication.ascx.cs" Inherits="UserAccountManager.Admin.MultiFactorAuthentication" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<p><asp:Label ID="lblPwdResetMethods" runat="server" Text="Ways a user may reset the password:" /></p>
<telerik:RadListBox ID="rlbMethods" runat="server" CheckBoxes="true" AllowReorder="true" />
<asp:Label ID="lblArrange" runat="server" Text="The order of the list is the order in which they are offered." />
<p>
    <asp:RadioButton ID="rbSelectedMethods" runat="server" GroupName="Methods" />
    <asp:Label ID="lblSelectAll" runat="server" Text="The user goes through every ticked method" AssociatedControlID="rbSelectedMethods" />
</p>
<p>
    <asp:RadioButton ID="rbAnyNMethods" runat="server" GroupName="Methods" />
    <asp:Label ID="lblAnyMethods1" runat="server" Text="The user goes through any" AssociatedControlID="rbAnyNMethods" />
    <telerik:RadNumericTextBox ID="rntbNoOfMethods" runat="server" NumberFormat-DecimalDigits="0" />
    <asp:Label ID="lblAnyMethods2" runat="server" Text="of the ticked methods" />
</p>
<asp:Label ID="lblMultiFactorMsg" runat="server" />
