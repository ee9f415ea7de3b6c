<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Header.master" CodeBehind="AutoEnroll.aspx.cs" Inherits="UserAccountManager.Admin.AutoEnroll" Title="Un-enrol users" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="ajaxToolkit" Namespace="AjaxControlToolkit" Assembly="AjaxControlToolkit" %>
<%@ Register TagPrefix="uc" TagName="SelectScope" Src="~/Admin/SelectScope.ascx" %>
<%@ Register TagPrefix="uc" TagName="SelectADUsers" Src="~/Admin/SelectADUsers.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserWithoutMail" Src="~/Admin/UserWithoutMail.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <telerik:RadFormDecorator ID="RadFormDecorator1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <telerik:RadAjaxLoadingPanel ID="RadAjaxLoadingPanel1" runat="server" />
    <h2>Un-enrol users</h2>
    <telerik:RadDockZone ID="RadDockZone1" runat="server">
        <telerik:RadDock ID="RadDock1" runat="server">
            <ContentTemplate>
                <table>
                    <tr>
                        <td>
                            <asp:Label ID="Label1" runat="server" Text="Un-enrol:" />
                            <telerik:RadComboBox ID="ddlUnenroll" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUnenroll_SelectedIndexChanged">
                                <Items>
                                    <telerik:RadComboBoxItem Text="The users of a policy" Value="SCOPESETTINGS" />
                                    <telerik:RadComboBoxItem Text="Users, groups or OUs picked here" Value="PICK" />
                                </Items>
                            </telerik:RadComboBox>
                        </td>
                    </tr>
                    <tr>
                        <td id="policyRow" runat="server">
                            <asp:Label ID="lblPolicy" runat="server" Text="Policy:" />
                            <telerik:RadComboBox ID="ddlPolicies" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPolicies_SelectedIndexChanged" />
                        </td>
                    </tr>
                    <tr>
                        <td id="objectRow" runat="server">
                            <uc:SelectScope ID="ucSelectScope" runat="server" />
                        </td>
                    </tr>
                </table>
                <asp:Button ID="btnUnenroll" runat="server" Text="Un-enrol" OnClick="btnUnenroll_Click" />
            </ContentTemplate>
        </telerik:RadDock>
    </telerik:RadDockZone>
    <asp:LinkButton ID="LinkButton4" runat="server" Text="Users without a mail address" />
    <asp:Panel ID="panelEnrollResult" runat="server" style="display:none">
        <uc:UserWithoutMail ID="ucResult" runat="server" />
    </asp:Panel>
    <ajaxToolkit:ModalPopupExtender ID="mpeResult" runat="server" TargetControlID="LinkButton4" PopupControlID="panelEnrollResult" />
    <telerik:RadWindowManager ID="RadWindowManager2" runat="server">
        <Windows>
            <telerik:RadWindow ID="radWindow2" runat="server" />
            <telerik:RadWindow ID="rwPicker" runat="server" Title="Find objects" Width="500px" Height="420px">
                <ContentTemplate>
                    <uc:SelectADUsers ID="ucSelectADUsers" runat="server" />
                </ContentTemplate>
            </telerik:RadWindow>
        </Windows>
    </telerik:RadWindowManager>
    <telerik:RadScriptBlock ID="RadScriptBlock1" runat="server">
        <script type="text/javascript">
            // The scope's browse button opens the object picker (of the type that the page's
            // "parameter" names); the picker's OK leaves the chosen objects in the session and calls
            // CallHideMethod, which adds them to the scope.
            window.addEventListener('load', function () {
                window.openSelectObject = function () { radopen(null, 'rwPicker'); return false; };
            });
            function CallHideMethod() {
                $find('<%= rwPicker.ClientID %>').close();
                $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest('AddObjects');
            }
        </script>
    </telerik:RadScriptBlock>
</asp:Content>
