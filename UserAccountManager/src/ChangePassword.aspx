<%@ Page Language="C#" MasterPageFile="~/UserMaster.master" AutoEventWireup="true" CodeBehind="ChangePassword.aspx.cs" Inherits="UserAccountManager.ChangePassword" %>
<%@ Register TagPrefix="cc" Namespace="CustomWebControls" Assembly="UserAccountManager" %>
<%@ Register TagPrefix="ajax" Namespace="AjaxControlToolkit" Assembly="AjaxControlToolkit" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Panel ID="Panel1" runat="server" DefaultButton="Button1">
        <asp:Panel ID="pnlDisable" runat="server" Visible="false">
            <asp:Label ID="lblDisable" runat="server" />
        </asp:Panel>
        <asp:Panel ID="pnlResult" runat="server">
            <asp:Label ID="lblError" runat="server" />
        </asp:Panel>
        <table id="changePwdTable" runat="server">
            <tr id="cellInstruction" runat="server" visible="false">
                <td colspan="3">
                    <table>
                        <tr id="cellSpecialInstruction" runat="server">
                            <td><div id="divSpecialInstruction" runat="server"></div></td>
                        </tr>
                        <tr id="cellComplexityInstruction" runat="server">
                            <td><div id="divComplexityInstruction" runat="server"></div></td>
                        </tr>
                    </table>
                </td>
            </tr>
            <tr>
                <td><asp:Label ID="Label9" runat="server" Text="Old password:" AssociatedControlID="txtOldPassword" /></td>
                <td><cc:CustomTextBox ID="txtOldPassword" runat="server" TextMode="Password" /></td>
                <td><asp:CheckBox ID="cbOldPassword" runat="server" Text="Show" AutoPostBack="true" OnCheckedChanged="cbOldPassword_CheckedChanged" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label3" runat="server" Text="New password:" AssociatedControlID="txtNewPassword" /></td>
                <td>
                    <cc:CustomTextBox ID="txtNewPassword" runat="server" TextMode="Password" />
                    <ajax:PasswordStrength ID="PasswordStrength2" runat="server" TargetControlID="txtNewPassword" />
                </td>
                <td><asp:CheckBox ID="cbNewPassword" runat="server" Text="Show" AutoPostBack="true" OnCheckedChanged="CBNewPassword_CheckedChanged" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label4" runat="server" Text="Confirm the new password:" AssociatedControlID="txtCnfrmNewPassword" /></td>
                <td><cc:CustomTextBox ID="txtCnfrmNewPassword" runat="server" TextMode="Password" /></td>
                <td><asp:CheckBox ID="cbConfirmNewPassword" runat="server" Text="Show" AutoPostBack="true" OnCheckedChanged="cbConfirmNewPassword_CheckedChanged" /></td>
            </tr>
            <tr id="rowCaptcha" runat="server">
                <td><asp:Label ID="Label1" runat="server" Text="Type the code shown:" AssociatedControlID="TextBox1" /></td>
                <td>
                    <asp:Panel ID="pnlCaptcha" runat="server" />
                    <asp:TextBox ID="TextBox1" runat="server" />
                </td>
                <td></td>
            </tr>
            <tr>
                <td></td>
                <td>
                    <asp:ValidationSummary ID="ValidationSummary1" runat="server" ValidationGroup="grpOne" />
                    <asp:Button ID="Button1" runat="server" Text="Change password" OnClick="Button1_Click" ValidationGroup="grpOne" />
                </td>
                <td></td>
            </tr>
        </table>
    </asp:Panel>
</asp:Content>
