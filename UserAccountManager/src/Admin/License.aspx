<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Header.master" CodeBehind="License.aspx.cs" Inherits="UserAccountManager.Admin.License" Title="Licence" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="uc" TagName="HelpDeskPicker" Src="~/Admin/HelpDesk/HelpDeskPicker.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <h2>Licence</h2>
    <asp:Panel ID="panelResult" runat="server" Visible="false">
        <asp:Label ID="lbResult" runat="server" />
    </asp:Panel>
    <table id="tabLicense" runat="server">
        <tr>
            <td><asp:Label ID="Label9" runat="server" Text="Installed domain:" /></td>
            <td><asp:Label ID="lblDomain" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="Label10" runat="server" Text="Installed machine:" /></td>
            <td><asp:Label ID="lblMachine" runat="server" /></td>
        </tr>
    </table>
    <p>
        <asp:Button ID="btnRequest" runat="server" Text="Request a licence" OnClientClick="radopen(null, 'rwRequest'); return false;" />
        <asp:Button ID="btnRegister" runat="server" Text="Register a licence" OnClientClick="radopen(null, 'rwRegister'); return false;" />
    </p>
    <h3>Licensed features</h3>
    <telerik:RadGrid ID="rgFeatures" runat="server" AutoGenerateColumns="false">
        <MasterTableView AutoGenerateColumns="false">
            <Columns>
                <telerik:GridBoundColumn DataField="LicFeatureType" HeaderText="Feature" />
                <telerik:GridBoundColumn DataField="NoOfLics" HeaderText="Licences" />
                <telerik:GridBoundColumn DataField="ValidFrom" HeaderText="Valid from" />
                <telerik:GridBoundColumn DataField="ValidUntil" HeaderText="Valid until" />
                <telerik:GridBoundColumn DataField="NoOfAppliedUsers" HeaderText="In use" />
                <telerik:GridBoundColumn DataField="Status" HeaderText="Status" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <h3>Feature scopes</h3>
    <telerik:RadGrid ID="rgLicScopes" runat="server" AutoGenerateColumns="false"
        OnNeedDataSource="rgLicScopes_NeedDataSource" OnItemCommand="rgLicScopes_ItemCommand" OnItemCreated="rgLicScopes_ItemCreated">
        <MasterTableView AutoGenerateColumns="false" EditMode="EditForms">
            <Columns>
                <telerik:GridEditCommandColumn />
                <telerik:GridBoundColumn DataField="FeatureType" HeaderText="Feature" ReadOnly="true" />
                <telerik:GridBoundColumn DataField="FeatureAdmin" HeaderText="Help-desk administrators" ReadOnly="true" />
                <telerik:GridBoundColumn DataField="ManagedObject" HeaderText="Managed objects" ReadOnly="true" />
                <telerik:GridTemplateColumn UniqueName="Scope" HeaderText="Scope" Display="false">
                    <EditItemTemplate>
                        <uc:HelpDeskPicker ID="HelpDeskPicker1" runat="server"
                            DataItem='<%# new { HelpDeskAdmins = DataBinder.Eval(Container.DataItem, "SamAccAdmins"), ManagedObjects = DataBinder.Eval(Container.DataItem, "SamAccManaged") } %>' />
                        <asp:Button ID="btnApply" runat="server" Text="Apply" CommandName="apply" />
                    </EditItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server">
        <Windows>
            <telerik:RadWindow ID="rwRequest" runat="server" Title="Request a licence" NavigateUrl="~/Admin/RequestLicense.aspx" />
            <telerik:RadWindow ID="rwRegister" runat="server" Title="Register a licence" NavigateUrl="~/Admin/RegisterLicense.aspx" />
        </Windows>
    </telerik:RadWindowManager>
    <telerik:RadScriptBlock ID="RadScriptBlock1" runat="server">
        <script type="text/javascript">
            // Called by the registration window once a licence is registered.
            function LoadGrid() {
                $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest('LoadGrid');
            }
        </script>
    </telerik:RadScriptBlock>
</asp:Content>
