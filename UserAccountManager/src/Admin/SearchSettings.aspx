<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Header.master" CodeBehind="SearchSettings.aspx.cs" Inherits="UserAccountManager.Admin.WebForm2" Title="Search settings" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Search settings</h2>
    <asp:Panel ID="panelResult" runat="server" Visible="false">
        <asp:Label ID="lblResult" runat="server" />
    </asp:Panel>
    <table>
        <tr>
            <td><asp:Label ID="lblAttributes" runat="server" Text="Attributes" /></td>
            <td><asp:Label ID="lblSelectedAttributes" runat="server" Text="Attributes users are searched by" /></td>
        </tr>
        <tr>
            <td><telerik:RadListBox ID="rlbLeft" runat="server" AllowTransfer="true" TransferToID="rlbRight" /></td>
            <td><telerik:RadListBox ID="rlbRight" runat="server" AllowTransfer="true" TransferToID="rlbLeft" AllowReorder="true" /></td>
        </tr>
    </table>
    <p>Allow the search in:</p>
    <asp:CheckBox ID="cbSelfService" runat="server" Text="Self-service" /><br />
    <asp:CheckBox ID="cbHelpDesk" runat="server" Text="Help desk" /><br />
    <asp:CheckBox ID="cbSelfUpdate" runat="server" Text="Self-update" /><br />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
</asp:Content>
