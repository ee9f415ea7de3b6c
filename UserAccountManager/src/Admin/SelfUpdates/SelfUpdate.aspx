<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Header.master" CodeBehind="SelfUpdate.aspx.cs" Inherits="UserAccountManager.Admin.SelfUpdates.SelfUpdate" EnableEventValidation="false" Title="Self-update layouts" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <telerik:RadAjaxLoadingPanel ID="RadAjaxLoadingPanel1" runat="server" />
    <h2>Self-update layouts</h2>
    <asp:Panel ID="panelResult" runat="server" Visible="false">
        <asp:Label ID="lbResult" runat="server" />
    </asp:Panel>
    <table id="tabContent" runat="server">
        <tr>
            <td>
                <asp:Button ID="btnCreateLayout" runat="server" Text="New layout" UseSubmitBehavior="false"
                    OnClientClick="createLayout(); return false;" />
                Layout file to import (.xml):
                <telerik:RadAsyncUpload ID="rauImportLayout" runat="server" MaxFileInputsCount="1"
                    OnFileUploaded="rauImportLayout_FileUploaded" />
                <input type="button" value="Import" onclick="ajaxManager().ajaxRequest('Import');" />
            </td>
        </tr>
        <tr>
            <td>
                <telerik:RadGrid ID="rgLayout" runat="server" AutoGenerateColumns="false">
                    <MasterTableView AutoGenerateColumns="false" DataKeyNames="Name">
                        <Columns>
                            <telerik:GridTemplateColumn UniqueName="Rank" HeaderText="Rank">
                                <ItemTemplate>
                                    <asp:ImageButton ID="imgMoveUp" runat="server" AlternateText="Up" ToolTip="Move up"
                                        CommandArgument='<%# Container.ItemIndex + 1 %>' OnClick="imgMoveUp_Click" />
                                    <asp:ImageButton ID="imgMoveDown" runat="server" AlternateText="Down" ToolTip="Move down"
                                        CommandArgument='<%# Container.ItemIndex + 1 %>' OnClick="imgMoveDown_Click" />
                                </ItemTemplate>
                            </telerik:GridTemplateColumn>
                            <telerik:GridTemplateColumn UniqueName="Name" HeaderText="Layout">
                                <ItemTemplate>
                                    <asp:HyperLink ID="lbName" runat="server" Text='<%# Eval("Name") %>'
                                        NavigateUrl='<%# "~/Admin/SelfUpdates/LayoutEditor.aspx?ActionName=Edit&parameter=Group&layout=" + Server.UrlEncode(Eval("Name").ToString()) %>' />
                                </ItemTemplate>
                            </telerik:GridTemplateColumn>
                            <telerik:GridBoundColumn UniqueName="AppliedTo" DataField="AppliedTo" HeaderText="Applies to" />
                            <telerik:GridTemplateColumn UniqueName="Actions" HeaderText="">
                                <ItemTemplate>
                                    <a href="#" onclick='return exportLayout(<%# HttpUtility.JavaScriptStringEncode(Eval("Name").ToString(), true) %>);'>Export</a>
                                    <asp:ImageButton ID="imgDelete" runat="server" AlternateText="Delete" ToolTip="Delete"
                                        CommandArgument='<%# Eval("Name") %>' OnClick="imgDelete_Click"
                                        OnClientClick="return confirm('Delete this layout?');" />
                                </ItemTemplate>
                            </telerik:GridTemplateColumn>
                        </Columns>
                    </MasterTableView>
                </telerik:RadGrid>
            </td>
        </tr>
    </table>
    <asp:HiddenField ID="hidExpLayout" runat="server" />
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server">
        <Windows>
            <telerik:RadWindow ID="rwConfirm" runat="server" Title="Export" Width="400px" Height="160px">
                <ContentTemplate>
                    <asp:Label ID="Label1" runat="server" Text="Export the layout together with the policies and objects it applies to?" />
                    <p>
                        <asp:Button ID="btnYes" runat="server" Text="Yes" OnClick="btnYes_Click" />
                        <asp:Button ID="btnNo" runat="server" Text="No" OnClick="btnNo_Click" />
                        <asp:Button ID="btnCancel" runat="server" Text="Cancel" UseSubmitBehavior="false"
                            OnClientClick="closeConfirm(); return false;" />
                    </p>
                </ContentTemplate>
            </telerik:RadWindow>
        </Windows>
    </telerik:RadWindowManager>
    <telerik:RadScriptBlock ID="RadScriptBlock1" runat="server">
        <script type="text/javascript">
            function ajaxManager() {
                return $find('<%= RadAjaxManager1.ClientID %>');
            }
            function createLayout() {
                var name = prompt('Name of the new layout:', '');
                if (name)
                    ajaxManager().ajaxRequest(name);
            }
            function closeConfirm() {
                $find('<%= rwConfirm.ClientID %>').close();
            }
            function exportLayout(name) {
                document.getElementById('<%= hidExpLayout.ClientID %>').value = name;
                radopen(null, 'rwConfirm');
                return false;
            }
        </script>
    </telerik:RadScriptBlock>
</asp:Content>
