<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="SelectADUsers.ascx.cs" Inherits="UserAccountManager.Admin.SelectADUsers" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<asp:HiddenField ID="hdPopUpType" runat="server" />
<asp:HiddenField ID="hdPermissionType" runat="server" />
<p>
    <asp:Label ID="lblSearch" runat="server" Text="Search for:" AssociatedControlID="tbSearchUser" />
    <asp:TextBox ID="tbSearchUser" runat="server" />
    <asp:ImageButton ID="ingBtnSearchFor" runat="server" AlternateText="Search" OnClick="ingBtnSearchFor_Click" />
    <asp:ImageButton ID="imgBtnClearSearchFor" runat="server" AlternateText="Clear" OnClick="imgBtnClearSearchFor_Click" />
    <asp:Button ID="btnAllGroups" runat="server" Text="All groups" OnClick="btnAllGroups_Click" />
</p>
<p>
    <asp:Label ID="lbSearchUsersBy" runat="server" />
    <telerik:RadComboBox ID="rcbSearchOption" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rcbSearchOption_SelectedIndexChanged">
        <Items>
            <telerik:RadComboBoxItem Text="Account name" Value="0" />
            <telerik:RadComboBoxItem Text="Display name" Value="1" />
        </Items>
    </telerik:RadComboBox>
</p>
<telerik:RadListBox ID="lbUsers" runat="server" Height="200px" Width="100%" />
<p>
    <asp:Button ID="btnUserOK" runat="server" Text="OK" OnClick="btnUserOK_Click" />
    <asp:Button ID="btnUserCancel" runat="server" Text="Cancel" OnClientClick="var w = GetRadWindowManager().getWindowByName('radWindow'); if (w) w.close(); return false;" />
</p>
