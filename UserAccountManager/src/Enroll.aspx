<%@ Page Language="C#" MasterPageFile="~/UserMaster.master" AutoEventWireup="true" CodeBehind="Enroll.aspx.cs" Inherits="UserAccountManager.Enroll" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="cc" Namespace="CustomWebControls" Assembly="UserAccountManager" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Panel ID="Panel1" runat="server">
        <asp:Panel ID="pnlResult" runat="server"><asp:Label ID="lblError" runat="server" /></asp:Panel>
        <asp:Panel ID="pnlMessage" runat="server" Visible="false"><asp:Label ID="lblDisable" runat="server" Text="Enrolment is turned off." /></asp:Panel>
        <table id="table3" runat="server">
            <tr id="cellInstruction" runat="server" visible="false"><td colspan="2">Instructions:</td></tr>
            <tr id="cellSpecialInstruction" runat="server" visible="false"><td colspan="2"><div id="divSpecialInstruction" runat="server"></div></td></tr>
        </table>
        <table id="tableQuesNum" runat="server">
            <tr><td><asp:Label ID="lblNoOfQuestion" runat="server" /></td></tr>
        </table>
        <table id="tableQuesAns" runat="server">
            <tr>
                <td colspan="2"><asp:Label ID="lblMinAnsLength" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lbl1" runat="server" Text="Question:" /></td>
                <td>
                    <telerik:RadComboBox ID="ddlQuestion" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlQuestion_SelectedIndexChanged" />
                    <asp:TextBox ID="tbMandatoryQuestion" runat="server" ReadOnly="true" Visible="false" />
                </td>
            </tr>
            <tr id="tableUserQuestion" runat="server">
                <td><asp:Label ID="label3" runat="server" Text="Your question:" AssociatedControlID="tbCustomQuestion" /></td>
                <td><asp:TextBox ID="tbCustomQuestion" runat="server" /></td>
            </tr>
            <tr id="answerRow" runat="server">
                <td><asp:Label ID="label2" runat="server" Text="Answer:" AssociatedControlID="ctbAnswer" /></td>
                <td>
                    <cc:CustomTextBox ID="ctbAnswer" runat="server" TextMode="Password" />
                    <asp:CheckBox ID="cbShowAnswer" runat="server" Text="Show" AutoPostBack="true" OnCheckedChanged="cbShowAnswer_CheckedChanged" />
                </td>
            </tr>
            <tr>
                <td colspan="2">
                    <table id="tableSummary" runat="server" visible="false"></table>
                    <asp:CheckBox ID="cbSummary" runat="server" Text="Show the answers" onclick="__doPostBack('POST','')" OnCheckedChanged="cbSummary_CheckedChanged" />
                </td>
            </tr>
            <tr id="captchaRow" runat="server" visible="false">
                <td><asp:Label ID="Label1" runat="server" Text="Type the code shown:" AssociatedControlID="TextBox1" /></td>
                <td><asp:Panel ID="pnlCaptcha" runat="server" /><asp:TextBox ID="TextBox1" runat="server" /></td>
            </tr>
            <tr id="vasumRow" runat="server">
                <td colspan="2"><asp:ValidationSummary ID="ValidationSummary1" runat="server" ValidationGroup="Enroll" /></td>
            </tr>
            <tr id="buttonRow" runat="server">
                <td colspan="2">
                    <asp:Button ID="btnBack" runat="server" Text="Back" CausesValidation="false" OnClick="btnBack_Click" />
                    <asp:Button ID="btnNext" runat="server" Text="Next" CausesValidation="false" OnClick="btnNext_Click" />
                    <asp:Button ID="btnEnroll" runat="server" Text="Enrol" ValidationGroup="Enroll" OnClick="btnEnroll_Click" />
                </td>
            </tr>
        </table>
    </asp:Panel>
</asp:Content>
