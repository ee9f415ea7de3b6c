<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="HelpDeskPicker.ascx.cs" Inherits="UserAccountManager.Admin.HelpDesk.HelpDeskPicker" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<asp:Panel ID="pnlResult" runat="server" Visible="false">
    <asp:Label ID="lblResult" runat="server" />
</asp:Panel>
<table>
    <tr>
        <td>
            <asp:Label ID="lblFor" runat="server" Text="Agents" />
            <telerik:RadComboBox ID="ddlController" runat="server">
                <Items>
                    <telerik:RadComboBoxItem Text="Users" Value="0" />
                    <telerik:RadComboBoxItem Text="Groups" Value="1" />
                    <telerik:RadComboBoxItem Text="Members of groups" Value="2" />
                    <telerik:RadComboBoxItem Text="Domain" Value="3" />
                </Items>
            </telerik:RadComboBox>
            <span id="spanBrowsefor" runat="server"><asp:Button ID="btnBrowseFor" runat="server" Text="Browse" OnClientClick="SelectSelectedObject({text:'admin'}, this); return false;" /></span>
            <span id="spanDomainFor" runat="server"><asp:Button ID="btnDomainFor" runat="server" Text="Domain" OnClick="btbDomainFor_Click" CausesValidation="false" /></span>
            <telerik:RadListBox ID="rlbAdmins" runat="server" />
        </td>
        <td>
            <asp:Label ID="lblToReset" runat="server" Text="May reset the password of" />
            <telerik:RadComboBox ID="ddlIncontroller" runat="server">
                <Items>
                    <telerik:RadComboBoxItem Text="Users" Value="0" />
                    <telerik:RadComboBoxItem Text="Groups" Value="1" />
                    <telerik:RadComboBoxItem Text="Members of groups" Value="2" />
                    <telerik:RadComboBoxItem Text="Domain" Value="3" />
                </Items>
            </telerik:RadComboBox>
            <asp:Button ID="btnToReset" runat="server" Text="Browse" OnClientClick="SelectSelectedObject({text:'managed'}, this); return false;" />
            <telerik:RadListBox ID="rlbManaged" runat="server" />
        </td>
    </tr>
</table>
