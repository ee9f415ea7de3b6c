<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/HelpDesk/HelpDesk.master" CodeBehind="Settings.aspx.cs" Inherits="UserAccountManager.Admin.HelpDesk.Settings" Title="Help-desk settings" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphAdminContent" runat="server">
    <asp:Panel ID="panelResult" runat="server" Visible="false">
        <asp:Label ID="lbResult" runat="server" />
    </asp:Panel>
    <h3><asp:Label ID="lblChangePwd" runat="server" Text="User must change the password at next logon" /></h3>
    <asp:RadioButtonList ID="rblChangePwAtNxtLogOn" runat="server">
        <asp:ListItem Text="Never" Value="Disable" />
        <asp:ListItem Text="Always" Value="Enable" />
        <asp:ListItem Text="The agent chooses" Value="Show" />
    </asp:RadioButtonList>
    <h3><asp:Label ID="lblNoOfRequests" runat="server" Text="Resets and unlocks per agent and day" /></h3>
    <asp:RadioButton ID="rbUnlimited" runat="server" GroupName="requests" Text="Unlimited" />
    <asp:RadioButton ID="rbLimited" runat="server" GroupName="requests" Text="At most" />
    <telerik:RadNumericTextBox ID="tbNoOfRequests" runat="server" MinValue="0" NumberFormat-DecimalDigits="0" />
    <h3><asp:Label ID="lblSecuritySettings" runat="server" Text="Agents' options" /></h3>
    <div><asp:CheckBox ID="cbShowHiddenText" runat="server" Text="Agents may show the typed password" /></div>
    <div><asp:CheckBox ID="cbShowUnlockOption" runat="server" Text="Agents may unlock accounts" /></div>
    <div>
        <asp:CheckBox ID="cbEnablePwdSettings" runat="server" Text="Agents may generate a random password" />
        <asp:LinkButton ID="lnkConfigure" runat="server" Text="Random password rules" OnClientClick="radopen(null, 'rwRandomPwd'); return false;" />
    </div>
    <h3><asp:Label ID="lblEmailNotificationSettings" runat="server" Text="Mail notifications" /></h3>
    <div><asp:CheckBox ID="cbMailPasswordReset" runat="server" Text="Mail the user after a password reset" /></div>
    <div><asp:CheckBox ID="cbNoteMailAfterUnlock" runat="server" Text="Mail the user after an unlock" /></div>
    <asp:Panel ID="Panel4" runat="server">
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" CausesValidation="false" />
    </asp:Panel>
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server">
        <Windows>
            <telerik:RadWindow ID="rwRandomPwd" runat="server" Title="Random password rules" NavigateUrl="~/Admin/HelpDesk/RandomPasswordGenerator.aspx" />
        </Windows>
    </telerik:RadWindowManager>
</asp:Content>
