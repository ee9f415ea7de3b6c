<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="HelpDeskPicker.ascx.cs" Inherits="UserAccountManager.Admin.HelpDesk.HelpDeskPicker" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<asp:Panel ID="pnlResult" runat="server" Visible="false">
    <asp:Label ID="lblResult" runat="server" ForeColor="Red" />
</asp:Panel>
<table>
    <tr>
        <td>
            <asp:Label ID="lblFor" runat="server" Text="Help-desk operators" />
            <telerik:RadComboBox ID="ddlController" runat="server">
                <Items>
                    <telerik:RadComboBoxItem Text="Users and groups" Value="0" />
                    <telerik:RadComboBoxItem Text="Groups" Value="1" />
                    <telerik:RadComboBoxItem Text="Members of groups" Value="2" />
                    <telerik:RadComboBoxItem Text="Domain" Value="3" />
                </Items>
            </telerik:RadComboBox>
            <span id="spanBrowsefor" runat="server"></span>
            <span id="spanDomainFor" runat="server">
                <asp:Button ID="btnDomainFor" runat="server" Text="Add the domain" OnClick="btbDomainFor_Click" CausesValidation="false" />
            </span>
            <telerik:RadListBox ID="rlbAdmins" runat="server" />
        </td>
        <td>
            <asp:Label ID="lblToReset" runat="server" Text="Managed objects" />
            <telerik:RadComboBox ID="ddlIncontroller" runat="server">
                <Items>
                    <telerik:RadComboBoxItem Text="Users and groups" Value="0" />
                    <telerik:RadComboBoxItem Text="Groups" Value="1" />
                    <telerik:RadComboBoxItem Text="Members of groups" Value="2" />
                    <telerik:RadComboBoxItem Text="Domain" Value="3" />
                </Items>
            </telerik:RadComboBox>
            <telerik:RadListBox ID="rlbManaged" runat="server" />
        </td>
    </tr>
</table>
<asp:Button ID="btnUpdate" runat="server" Text="Apply" CommandName='<%# Page is UserAccountManager.Admin.License ? "apply" : "PerformUpdate" %>'
    Visible='<%# !(NamingContainer is Telerik.Web.UI.GridEditFormInsertItem) %>' />
<asp:Button ID="btnAdd" runat="server" Text="Add" CommandName="PerformInsert"
    Visible='<%# NamingContainer is Telerik.Web.UI.GridEditFormInsertItem %>' />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" CommandName="Cancel" CausesValidation="false" />
