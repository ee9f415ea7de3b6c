<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Header.master" CodeBehind="Default.aspx.cs" Inherits="UserAccountManager.Admin._Default" Title="Self-service policies" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <telerik:RadAjaxLoadingPanel ID="RadAjaxLoadingPanel1" runat="server" />
    <telerik:RadFormDecorator ID="RadFormDecorator1" runat="server" />
    <h2>Self-service policies</h2>
    <asp:Panel ID="panelResult" runat="server" Visible="false">
        <asp:Label ID="lbResult" runat="server" />
    </asp:Panel>
    <div>
        <telerik:RadMenu ID="radMenuNewPolicy" runat="server">
            <Items>
                <telerik:RadMenuItem Text="New policy" NavigateUrl="~/Admin/SelfServicePolicy.aspx?new=true&amp;from=ResetPolicy&amp;parameter=Group" />
            </Items>
        </telerik:RadMenu>
        Policy file to import (.xml):
        <telerik:RadAsyncUpload ID="rauImportPolicy" runat="server" MaxFileInputsCount="1"
            OnFileUploaded="rauImportPolicy_FileUploaded" />
        <input type="button" value="Import" onclick="importPolicy();" />
    </div>
    <telerik:RadGrid ID="RadGrid1" runat="server" AutoGenerateColumns="false">
        <MasterTableView AutoGenerateColumns="false" DataKeyNames="policyID">
            <Columns>
                <telerik:GridTemplateColumn UniqueName="Rank" HeaderText="Rank">
                    <ItemTemplate>
                        <asp:ImageButton ID="imgMoveUp" runat="server" AlternateText="Up" ToolTip="Move up"
                            CommandArgument='<%# Eval("Rank") %>' OnClick="imgMoveUp_Click" />
                        <asp:ImageButton ID="imgMoveDown" runat="server" AlternateText="Down" ToolTip="Move down"
                            CommandArgument='<%# Eval("Rank") %>' OnClick="imgMoveDown_Click" />
                    </ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="Policy" HeaderText="Policy">
                    <ItemTemplate>
                        <asp:HyperLink ID="lbPolicyName" runat="server" Text='<%# Eval("Policy") %>'
                            NavigateUrl='<%# "~/Admin/SelfServicePolicy.aspx?from=ResetPolicy&parameter=Group&new=Yes&policy=" + Server.UrlEncode(Eval("Policy").ToString()) + "&oldPolicy=" + Server.UrlEncode(Eval("Policy").ToString()) %>' />
                    </ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="ApplyTo" DataField="ApplyTo" HeaderText="Applies to" />
                <telerik:GridTemplateColumn UniqueName="EnableSQ" HeaderText="Security questions">
                    <ItemTemplate>
                        <asp:CheckBox ID="cbSQE" runat="server" AutoPostBack="true" policyName='<%# Eval("Policy") %>'
                            Checked='<%# Convert.ToBoolean(Eval("EnableSQ")) %>' OnCheckedChanged="onCheckChanged_cbSQE" />
                    </ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="Layout" HeaderText="Self-update layout">
                    <ItemTemplate>
                        <telerik:RadComboBox ID="cmbSelfUpdate" runat="server" DataSourceID="cmbDataSource"
                            ToolTip='<%# Eval("Policy") %>' AutoPostBack="true" OnSelectedIndexChanged="cmbSelfUpdate_SelectedIndexChanged" />
                    </ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="Actions" HeaderText="">
                    <ItemTemplate>
                        <a href="#" onclick='return exportPolicy(<%# HttpUtility.JavaScriptStringEncode(Eval("Policy").ToString(), true) %>);'>Export</a>
                        <asp:ImageButton ID="imgDelete" runat="server" AlternateText="Delete" ToolTip="Delete"
                            CommandArgument='<%# Eval("Policy") %>' OnClick="imgDelete_Click"
                            OnClientClick="return confirm('Delete this policy?');" />
                    </ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:ObjectDataSource ID="cmbDataSource" runat="server" TypeName="UserAccountManager.Admin._Default" SelectMethod="GetDatas" />
    <p>
        <asp:CheckBox ID="cbReenroll" runat="server" AutoPostBack="true" OnCheckedChanged="cbReenroll_CheckedChanged"
            Text="Let administrators ask chosen users to enrol again" />
    </p>
    <asp:Label ID="lbNote" runat="server" Text="The first policy in the list that applies to a user is the one used for that user." />
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server">
        <Windows>
            <telerik:RadWindow ID="rwConfirm" runat="server" Title="Export" Width="400px" Height="160px">
                <ContentTemplate>
                    <asp:Label ID="Label1" runat="server" Text="Export the policy together with the users and groups it applies to?" />
                    <p>
                        <input type="button" value="Yes" onclick="sendExport(true);" />
                        <input type="button" value="No" onclick="sendExport(false);" />
                    </p>
                </ContentTemplate>
            </telerik:RadWindow>
        </Windows>
    </telerik:RadWindowManager>
    <telerik:RadScriptBlock ID="RadScriptBlock1" runat="server">
        <script type="text/javascript">
            var exportPolicyName = null;
            function ajaxManager() {
                return $find('<%= RadAjaxManager1.ClientID %>');
            }
            function importPolicy() {
                ajaxManager().ajaxRequest('<%= UserAccountManager.Admin.AjaxMenu.Argument_Import %>');
            }
            function exportPolicy(name) {
                exportPolicyName = name;
                radopen(null, 'rwConfirm');
                return false;
            }
            function sendExport(withTargets) {
                $find('<%= rwConfirm.ClientID %>').close();
                ajaxManager().ajaxRequest('<%= UserAccountManager.Admin.AjaxMenu.Argument_Export %>;' + exportPolicyName + ';' + withTargets);
            }
        </script>
    </telerik:RadScriptBlock>
</asp:Content>
