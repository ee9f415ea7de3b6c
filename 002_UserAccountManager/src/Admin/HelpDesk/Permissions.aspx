<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/HelpDesk/HelpDesk.master" CodeBehind="Permissions.aspx.cs" Inherits="UserAccountManager.Admin.HelpDesk.Permissions" Title="Help-desk permissions" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="uc" TagName="HelpDeskPicker" Src="~/Admin/HelpDesk/HelpDeskPicker.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphAdminContent" runat="server">
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <asp:Panel ID="panelResult" runat="server" Visible="false">
        <asp:Label ID="lbResult" runat="server" />
    </asp:Panel>
    <telerik:RadGrid ID="radGridPermission" runat="server" AutoGenerateColumns="false"
        OnNeedDataSource="radGridPermission_NeedDataSource" OnItemCommand="radGridPermission_ItemCommand">
        <MasterTableView AutoGenerateColumns="false" CommandItemDisplay="Top" EditMode="EditForms" CommandItemSettings-AddNewRecordText="Add permission">
            <Columns>
                <telerik:GridBoundColumn UniqueName="Helpdesk Admins (SamAccountName)" DataField="Helpdesk Admins (SamAccountName)" HeaderText="Agents" ReadOnly="true" />
                <telerik:GridBoundColumn UniqueName="Managed Objects (SamAccountName)" DataField="Managed Objects (SamAccountName)" HeaderText="May reset the password of" ReadOnly="true" />
                <telerik:GridBoundColumn UniqueName="CompleteHelpdeskAdmins" DataField="CompleteHelpdeskAdmins" Visible="false" ReadOnly="true" />
                <telerik:GridBoundColumn UniqueName="CompleteManagedObjects" DataField="CompleteManagedObjects" Visible="false" ReadOnly="true" />
                <telerik:GridTemplateColumn UniqueName="Picker" HeaderText="Agents and the users they manage">
                    <EditItemTemplate>
                        <uc:HelpDeskPicker ID="helpDeskPicker" runat="server" DataItem='<%# new { HelpDeskAdmins = "", ManagedObjects = "" } %>' />
                    </EditItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridButtonColumn UniqueName="DeleteColumn" CommandName="RowDelete" Text="Delete" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Label ID="lblNote" runat="server" Text="Agents are the users, the members of the groups and the users in the OUs or domain on the left; they may act on the users named on the right in the same way. Unlocking is granted on the Settings tab." />
    <asp:Panel ID="Panel4" runat="server">
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" CausesValidation="false" />
    </asp:Panel>
    <telerik:RadScriptBlock ID="RadScriptBlock1" runat="server">
        <script type="text/javascript">
            // The object pickers hand their choice (object GUIDs, ';'-separated) to the server the
            // way RadAjaxManager1_AjaxRequest reads it.
            function PopUpShowing(width, height, dialog, multi, mode, ctx, target) {
                var guids = prompt('GUIDs of the users, groups, OUs or domain (separated by ;)');
                if (guids)
                    $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest('[AP]|||x_x_' + guids + '_x_' + (target == '0' ? 'admin' : 'managed'));
            }
        </script>
    </telerik:RadScriptBlock>
</asp:Content>
