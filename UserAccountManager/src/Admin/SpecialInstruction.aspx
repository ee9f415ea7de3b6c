<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Header.master" CodeBehind="SpecialInstruction.aspx.cs" Inherits="UserAccountManager.Admin.SpecialInstruction" Title="Special instructions" ValidateRequest="false" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Special instructions</h2>
    <asp:Panel ID="panelResult" runat="server" Visible="false">
        <asp:Label ID="lbResult" runat="server" Text="The special instructions are saved." />
    </asp:Panel>
    <p>
        <asp:CheckBox ID="cbPasswordComplexityInstruction" runat="server" />
        <asp:Label ID="lbPasswordComplexityInstruction" runat="server" Text="Show the password complexity rules" AssociatedControlID="cbPasswordComplexityInstruction" />
    </p>
    <p>
        <asp:CheckBox ID="cbEnrollIns" runat="server" />
        <asp:Label ID="Label3" runat="server" Text="Show an instruction on the enrolment page:" AssociatedControlID="cbEnrollIns" /><br />
        <telerik:RadEditor ID="reEnroll" runat="server" Rows="4" Columns="60" />
    </p>
    <p>
        <asp:CheckBox ID="cbPasswordReset" runat="server" />
        <asp:Label ID="lbPasswordReset" runat="server" Text="Show an instruction on the password reset page:" AssociatedControlID="cbPasswordReset" /><br />
        <telerik:RadEditor ID="reReset" runat="server" Rows="4" Columns="60" />
    </p>
    <p>
        <asp:CheckBox ID="cbPasswordChange" runat="server" />
        <asp:Label ID="lbPasswordChange" runat="server" Text="Show an instruction on the change password page:" AssociatedControlID="cbPasswordChange" /><br />
        <telerik:RadEditor ID="reChange" runat="server" Rows="4" Columns="60" />
    </p>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
</asp:Content>
