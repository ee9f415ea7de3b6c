<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ResetPassword.aspx.cs" Inherits="UserAccountManager.ResetPassword" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="ajax" Namespace="AjaxControlToolkit" Assembly="AjaxControlToolkit" %>
<%@ Register TagPrefix="cc" Namespace="CustomWebControls" Assembly="UserAccountManager" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Reset a forgotten password</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <table id="tableBody" runat="server"></table>
    <asp:Panel ID="pnlLogout" runat="server">
        <asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="~/Home.aspx" Text="Home" />
    </asp:Panel>
    <asp:Image ID="imgLogo" runat="server" AlternateText="" />
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <asp:Panel ID="pnlLanguageBar" runat="server">
        <telerik:RadComboBox ID="ddlLanguageQuestions" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLanguageQuestions_SelectedIndexChanged" />
        <asp:Button ID="btnGo" runat="server" Text="Go" CausesValidation="false" />
    </asp:Panel>
    <asp:Panel ID="panelContent" runat="server">
        <h2><asp:Label ID="lblPageTitle" runat="server" Text="Reset a forgotten password" /></h2>
        <asp:Panel ID="Panel1" runat="server" DefaultButton="btnNext">
        <table id="tabResetContent" runat="server">
            <tr id="rowResult" runat="server">
                <td><asp:Panel ID="pnlResult" runat="server"><asp:Label ID="lblError" runat="server" /></asp:Panel></td>
            </tr>
            <tr id="rowOptionPicker" runat="server">
                <td>
                    <asp:Label ID="Label2" runat="server" Text="Choose how to prove who you are:" />
                    <table id="tabOptionPicker" runat="server">
                        <tr id="rowSecurityQuestions" runat="server">
                            <td><asp:CheckBox ID="cbSecurityQuestions" runat="server" /><asp:Label ID="Label5" runat="server" Text="Answer my security questions" AssociatedControlID="cbSecurityQuestions" /></td>
                        </tr>
                        <tr id="rowMobileCode" runat="server">
                            <td><asp:CheckBox ID="cbMobileCode" runat="server" /><asp:Label ID="Label4" runat="server" Text="Send a code to my mobile" AssociatedControlID="cbMobileCode" /></td>
                        </tr>
                        <tr id="rowEmailVerification" runat="server">
                            <td><asp:CheckBox ID="cbEmailVerification" runat="server" /><asp:Label ID="Label3" runat="server" Text="Mail me a link" AssociatedControlID="cbEmailVerification" /></td>
                        </tr>
                    </table>
                </td>
            </tr>
            <tr id="rowNote" runat="server">
                <td><asp:Label ID="lblOptionNote" runat="server" /></td>
            </tr>
            <tr id="rowUserName" runat="server">
                <td>
                    <table id="table5" runat="server">
                        <tr id="scopeRow" runat="server">
                            <td><asp:Label ID="Label6" runat="server" Text="Domain:" AssociatedControlID="ddlScopes" /></td>
                            <td><asp:DropDownList ID="ddlScopes" runat="server" /></td>
                        </tr>
                        <tr>
                            <td><asp:Label ID="Label7" runat="server" Text="User name:" AssociatedControlID="tbUserName" /></td>
                            <td><asp:TextBox ID="tbUserName" runat="server" /></td>
                        </tr>
                    </table>
                </td>
            </tr>
            <tr id="rowQuesAns" runat="server">
                <td>
                    <asp:Label ID="Label11" runat="server" Text="Answer your security question." />
                    <table>
                        <tr>
                            <td><asp:Label ID="Label9" runat="server" Text="Question:" AssociatedControlID="txtQuestion" /></td>
                            <td><asp:TextBox ID="txtQuestion" runat="server" ReadOnly="true" /></td>
                        </tr>
                        <tr>
                            <td><asp:Label ID="Label10" runat="server" Text="Answer:" AssociatedControlID="txtAnswer" /></td>
                            <td><cc:CustomTextBox ID="txtAnswer" runat="server" TextMode="Password" /></td>
                            <td id="tdShowHiddenText" runat="server">
                                <asp:CheckBox ID="cbAnswer" runat="server" Text="Show" AutoPostBack="true" OnCheckedChanged="cbAnswer_CheckedChanged" />
                                <asp:Button ID="btnShow" runat="server" Text="Show" Visible="false" CausesValidation="false" OnClick="btnShow_Click" />
                            </td>
                        </tr>
                    </table>
                </td>
            </tr>
            <tr id="rowMobileCodeVerification" runat="server">
                <td>
                    <asp:Label ID="Label12" runat="server" Text="A code was sent to you." />
                    <asp:Label ID="lblMobileCode" runat="server" Text="Code:" AssociatedControlID="tbMobileCode" />
                    <asp:TextBox ID="tbMobileCode" runat="server" />
                </td>
            </tr>
            <tr id="rowPassword" runat="server">
                <td>
                    <table id="table3" runat="server">
                        <tr id="cellInstruction" runat="server"><td colspan="3"></td></tr>
                        <tr id="cellSpecialInstruction" runat="server"><td colspan="3"><div id="divSpecialInstruction" runat="server"></div></td></tr>
                        <tr id="cellComplexityInstruction" runat="server"><td colspan="3"><div id="divComplexityInstruction" runat="server"></div></td></tr>
                        <tr>
                            <td><asp:Label ID="lbNewPassword" runat="server" Text="New password:" AssociatedControlID="txtNewPassword" /></td>
                            <td>
                                <cc:CustomTextBox ID="txtNewPassword" runat="server" TextMode="Password" />
                                <ajax:PasswordStrength ID="PasswordStrength2" runat="server" TargetControlID="txtNewPassword" />
                            </td>
                            <td>
                                <asp:Button ID="btnNewPassword" runat="server" Text="Show" Visible="false" CausesValidation="false" OnClick="btnNewPassword_Click" />
                                <asp:CheckBox ID="cbNewPassword" runat="server" Text="Show" AutoPostBack="true" OnCheckedChanged="CBNewPassword_CheckedChanged" />
                            </td>
                        </tr>
                        <tr>
                            <td><asp:Label ID="lbConfirmPassword" runat="server" Text="Confirm the new password:" AssociatedControlID="txtConfirmPassword" /></td>
                            <td><cc:CustomTextBox ID="txtConfirmPassword" runat="server" TextMode="Password" /></td>
                            <td>
                                <asp:Button ID="btnConfirmPassword" runat="server" Text="Show" Visible="false" CausesValidation="false" OnClick="btnConfirmPassword_Click" />
                                <asp:CheckBox ID="cbConfirmPassword" runat="server" Text="Show" AutoPostBack="true" OnCheckedChanged="cbConfirmPassword_CheckedChanged" />
                            </td>
                        </tr>
                        <tr>
                            <td id="tdMust" runat="server" colspan="3"><asp:CheckBox ID="cbUserMustChangePassword" runat="server" Text="Change the password at next sign-in" Visible="false" /></td>
                        </tr>
                        <tr id="rowCaptcha" runat="server">
                            <td colspan="3">
                                <asp:Panel ID="pnlCaptcha" runat="server" />
                                <asp:Label ID="Label1" runat="server" Text="Type the code shown:" AssociatedControlID="TextBox1" />
                                <asp:TextBox ID="TextBox1" runat="server" />
                                <asp:ValidationSummary ID="ValidationSummary1" runat="server" ValidationGroup="validation" />
                            </td>
                        </tr>
                    </table>
                </td>
            </tr>
            <tr id="rowBtns" runat="server">
                <td>
                    <asp:Button ID="btnNext" runat="server" Text="Next" CausesValidation="false" OnClick="btnNext_Click" />
                    <asp:Button ID="btReset" runat="server" Text="Reset password" Visible="false" ValidationGroup="validation" OnClick="Reset_Click" />
                </td>
            </tr>
        </table>
        </asp:Panel>
        <asp:HyperLink ID="lnkDesktop" runat="server" Text="Back to the start page" />
    </asp:Panel>
    </form>
</body>
</html>
