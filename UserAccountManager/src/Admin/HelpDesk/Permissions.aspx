<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/HelpDesk/HelpDesk.master" CodeBehind="Permissions.aspx.cs" Inherits="UserAccountManager.Admin.HelpDesk.Permissions" Title="Help-desk permissions" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="uc" TagName="HelpDeskPicker" Src="~/Admin/HelpDesk/HelpDeskPicker.ascx" %>
<%@ Register TagPrefix="uc" TagName="SelectADUsers" Src="~/Admin/SelectADUsers.ascx" %>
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
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server">
        <Windows>
            <telerik:RadWindow ID="radWindow" runat="server" Title="Find objects" Width="500px" Height="420px">
                <ContentTemplate>
                    <uc:SelectADUsers ID="ucSelectADUsers" runat="server" />
                </ContentTemplate>
            </telerik:RadWindow>
        </Windows>
    </telerik:RadWindowManager>
    <telerik:RadScriptBlock ID="RadScriptBlock1" runat="server">
        <script type="text/javascript">
            // The help-desk picker's Browse opens the object picker of this page for the kind of
            // object its list names (a user, a group, or for the managed objects a group or the
            // domain) and tells it which list the choice goes to; the picker's OK hands back the
            // chosen objects' GUIDs with that list, and they go to the server the way
            // RadAjaxManager1_AjaxRequest reads them.
            function PopUpShowing(width, height, dialog, multi, mode, ctx, target) {
                var combo = ctx.closest('td').querySelector('select');
                var kind = dialog == 'DialogBrowse' ? 'User'
                    : dialog == 'DialogManagedObjects' && combo.options[combo.selectedIndex].getAttribute('data-value') == '3' ? 'Domain' : 'Group';
                document.querySelector('[id$="hdPopUpType"]').value = kind;
                document.querySelector('[id$="hdPermissionType"]').value = target == '0' ? 'admin' : 'managed';
                radopen(null, 'radWindow');
            }
            // A search in the picker posts the page back: the picker opens again while it has a
            // list to fill.
            window.addEventListener('load', function () {
                var picker = $find('<%= radWindow.ClientID %>'), list = document.querySelector('[id$="hdPermissionType"]');
                picker.add_close(function () { list.value = ''; });
                if (list.value)
                    picker.show();
            });
            function returnOKMsgWithPermissionType(chosen) {
                document.querySelector('[id$="hdPermissionType"]').value = '';
                $find('<%= radWindow.ClientID %>').close();
                var guids = chosen.split('[Keys]')[1].split('[Values]');
                if (guids[0])
                    $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest('[AP]|||x_x_' + guids[0] + '_x_' + guids[1]);
            }
        </script>
    </telerik:RadScriptBlock>
</asp:Content>
