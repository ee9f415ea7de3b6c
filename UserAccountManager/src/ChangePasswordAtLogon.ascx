<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ChangePasswordAtLogon.ascx.cs" Inherits="UserAccountManager.ChangePasswordAtLogon" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
<asp:Panel ID="pnlContent" runat="server" DefaultButton="btnChange">
    <asp:Panel ID="pnlNote" runat="server">
        <asp:Label ID="lblMessage" runat="server" Text="Your password must be changed before you sign in." />
    </asp:Panel>
    <asp:Panel ID="pnlMessage" runat="server" Visible="false">
        <asp:Label ID="lblErrMessage" runat="server" ForeColor="Red" />
    </asp:Panel>
    <table id="tblChange" runat="server">
        <tr>
            <td><asp:Label ID="lblCurrentPassword" runat="server" Text="Current password:" AssociatedControlID="txtOldPassword" /></td>
            <td><asp:TextBox ID="txtOldPassword" runat="server" TextMode="Password" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblNewPassword" runat="server" Text="New password:" AssociatedControlID="txtNewPassword" /></td>
            <td><asp:TextBox ID="txtNewPassword" runat="server" TextMode="Password" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblConfirmPassword" runat="server" Text="Confirm the new password:" AssociatedControlID="txtCnfrmNewPassword" /></td>
            <td><asp:TextBox ID="txtCnfrmNewPassword" runat="server" TextMode="Password" /></td>
        </tr>
        <tr id="rowCaptcha" runat="server">
            <td><asp:Label ID="Label9" runat="server" Text="Type the code shown:" AssociatedControlID="TextBox4" /></td>
            <td>
                <telerik:RadCaptcha ID="RadCaptcha1" runat="server" ValidatedTextBoxID="TextBox4" ValidationGroup="ChangePassword" />
                <asp:TextBox ID="TextBox4" runat="server" />
            </td>
        </tr>
        <tr>
            <td></td>
            <td><asp:Button ID="btnChange" runat="server" Text="Change password" OnClick="btnChange_Click" ValidationGroup="ChangePassword" /></td>
        </tr>
    </table>
</asp:Panel>
