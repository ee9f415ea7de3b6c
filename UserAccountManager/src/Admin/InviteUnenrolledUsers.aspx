<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Header.master" CodeBehind="InviteUnenrolledUsers.aspx.cs" Inherits="UserAccountManager.Admin.InviteUnenrolledUsers" Title="Invite users to enrol" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="uc" TagName="SelectScope" Src="~/Admin/SelectScope.ascx" %>
<%@ Register TagPrefix="uc" TagName="SelectADUsers" Src="~/Admin/SelectADUsers.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <telerik:RadFormDecorator ID="RadFormDecorator1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <telerik:RadAjaxLoadingPanel ID="LoadPanel" runat="server" />
    <h2>Invite users to enrol</h2>
    <asp:Panel ID="panelResult" runat="server" Visible="false">
        <asp:Label ID="lbResult" runat="server" />
    </asp:Panel>
    <telerik:RadDockZone ID="RadDockZone1" runat="server">
        <telerik:RadDock ID="RadDock1" runat="server">
            <ContentTemplate>
                <telerik:RadTabStrip ID="rtsInviteSteps" runat="server" OnTabClick="rtsInviteSteps_TabClick">
                    <Tabs>
                        <telerik:RadTab Text="1. Find the users" />
                        <telerik:RadTab Text="2. Invite them" />
                    </Tabs>
                </telerik:RadTabStrip>
                <asp:Panel ID="pnlPickObjects" runat="server">
                    <asp:Label ID="Label2" runat="server" Text="Find the users of:" />
                    <asp:RadioButtonList ID="rblInviteMode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblInviteMode_SelectedIndexChanged">
                        <asp:ListItem Text="A policy" Value="Policy" Selected="True" />
                        <asp:ListItem Text="Users, groups or OUs picked here" Value="Objects" />
                    </asp:RadioButtonList>
                    <asp:Panel ID="pnlPolicy" runat="server">
                        <asp:Label ID="Label1" runat="server" Text="Policy:" />
                        <telerik:RadComboBox ID="ddlPolicies" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPolicies_SelectedIndexChanged">
                            <Items>
                                <telerik:RadComboBoxItem Text="-- Select a policy --" />
                            </Items>
                        </telerik:RadComboBox>
                        <uc:SelectScope ID="ucPolicyObjects" runat="server" />
                    </asp:Panel>
                    <asp:Panel ID="pnlADObjects" runat="server">
                        <uc:SelectScope ID="ucSelectScope" runat="server" />
                    </asp:Panel>
                </asp:Panel>
                <asp:Panel ID="pnlInviteUsers" runat="server">
                    <asp:Label ID="Label10" runat="server" Text="Find the users, then tick those to invite." />
                </asp:Panel>
                <table id="tabResolveProgress" runat="server" visible="false">
                    <tr>
                        <td><asp:Label ID="lblResolveProgress" runat="server" Text="Finding the users..." /></td>
                        <td><asp:Button ID="btnStopResolve" runat="server" Text="Stop" OnClick="btnStopResolve_Click" /></td>
                    </tr>
                </table>
                <asp:Panel ID="pnlListView" runat="server">
                    <telerik:RadListView ID="rlvUsers" runat="server" AllowPaging="true" PageSize="50"
                        OnNeedDataSource="rlvUsers_NeedDataSource" OnItemDataBound="rlvUsers_ItemDataBound"
                        OnPageIndexChanged="rlvUsers_PageIndexChanged" OnPageSizeChanged="rlvUsers_PageSizeChanged">
                        <LayoutTemplate>
                            <p>
                                Show:
                                <telerik:RadComboBox ID="rcbUsers" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUsers_SelectedIndexChanged">
                                    <Items>
                                        <telerik:RadComboBoxItem Text="Users not enrolled" Value="Unenrolled" />
                                        <telerik:RadComboBoxItem Text="Users enrolled" Value="Enrolled" />
                                        <telerik:RadComboBoxItem Text="All users" Value="All" />
                                        <telerik:RadComboBoxItem Text="Users without a mail address" Value="WithoutMail" />
                                    </Items>
                                </telerik:RadComboBox>
                                <asp:TextBox ID="textUsers" runat="server" />
                                <asp:ImageButton ID="imgBtnSearch" runat="server" AlternateText="Search" OnClick="imgBtnSearch_Click" />
                                <asp:ImageButton ID="imgBtnClrSearch" runat="server" AlternateText="Clear" OnClick="imgBtnClrSearch_Click" />
                            </p>
                            <p>
                                <asp:CheckBox ID="checkboxWhole" runat="server" Text="Select the whole list" AutoPostBack="true" OnCheckedChanged="cbWhole_CheckedChanged" />
                                <asp:CheckBox ID="cbSelectAll" runat="server" Text="Select this page" AutoPostBack="true" OnCheckedChanged="cbSelectAll_CheckedChanged" />
                                <asp:CheckBox ID="checkboxItems" runat="server" Visible="false" />
                                <asp:Label ID="LabelCount" runat="server" />
                            </p>
                            <asp:PlaceHolder ID="itemPlaceholder" runat="server" />
                        </LayoutTemplate>
                        <ItemTemplate>
                            <div><asp:CheckBox ID="checkboxItems" runat="server" Text='<%# Eval("sUserName") %>' onclick="SelectUser(this)" /></div>
                        </ItemTemplate>
                    </telerik:RadListView>
                    <asp:Label ID="lblSelVals" runat="server" />
                </asp:Panel>
                <asp:Panel ID="pnlInviteResult" runat="server" style="display:none">
                    <table id="tabInviteProgress" runat="server">
                        <tr>
                            <td><asp:Label ID="lblInviteProgress" runat="server" Text="Sending the invitations..." /></td>
                            <td><asp:Button ID="btnStop" runat="server" Text="Stop" OnClick="btnStop_Click" /></td>
                        </tr>
                    </table>
                    <telerik:RadGrid ID="rgResult" runat="server" AutoGenerateColumns="false">
                        <MasterTableView>
                            <Columns>
                                <telerik:GridBoundColumn DataField="sUserName" HeaderText="User" />
                                <telerik:GridBoundColumn DataField="stUserSAMAccountName" HeaderText="Invitation" />
                            </Columns>
                        </MasterTableView>
                    </telerik:RadGrid>
                    <div id="invitedSoFar"><asp:GridView ID="GridView1" runat="server" /></div>
                </asp:Panel>
                <p>
                    <asp:Button ID="btnPickObjects" runat="server" Text="Find other users" Visible="false" OnClick="btnPickObjects_Click" />
                    <asp:Button ID="btnResolveUsers" runat="server" Text="Find the users" OnClick="btnResolveUsers_Click" />
                    <asp:Button ID="btnNotify" runat="server" Text="Invite the selected users" Visible="false" OnClick="btnNotify_Click" />
                </p>
                <asp:LinkButton ID="lbMailConfig" runat="server" Text="Show the invitation text" OnClick="lbMailConfig_Click" />
                <table id="mailConfiguration" runat="server">
                    <tr>
                        <td><asp:Label ID="Label3" runat="server" Text="Language:" /></td>
                        <td><asp:DropDownList ID="ddlLanguage" runat="server" onchange="StartCallBack('ddl_updatedroptext;' + this.value)" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label4" runat="server" Text="Subject:" /></td>
                        <td><asp:TextBox ID="tbSubject" runat="server" Columns="60" onchange="SaveText()" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label5" runat="server" Text="Text:" /></td>
                        <td><asp:TextBox ID="tbText" runat="server" TextMode="MultiLine" Rows="8" Columns="60" onchange="SaveText()" /></td>
                    </tr>
                    <tr>
                        <td></td>
                        <td><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /></td>
                    </tr>
                </table>
                <asp:Label ID="Label11" runat="server" />
                <asp:Label ID="Label12" runat="server" />
                <asp:Label ID="Label28" runat="server" />
                <asp:Label ID="Label29" runat="server" />
            </ContentTemplate>
        </telerik:RadDock>
    </telerik:RadDockZone>
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server">
        <Windows>
            <telerik:RadWindow ID="radWindow" runat="server" />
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
                $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest('add-');
            }
            // A ticked or cleared user joins or leaves the selection the service keeps in the session.
            function SelectUser(box) {
                StartCallBack('add~' + box.parentNode.getElementsByTagName('label')[0].innerHTML + ';' + box.checked);
            }
            // The invitation text of the language shown is kept in the session as it is edited.
            function SaveText() {
                StartCallBack('ddl_dropdown;' + document.getElementById('<%= tbSubject.ClientID %>').value + ';'
                    + document.getElementById('<%= ddlLanguage.ClientID %>').value + ';' + document.getElementById('<%= tbText.ClientID %>').value);
            }
            // Asks for the progress of the resolve (stop~) or of the invitations (get~) every second;
            // a finished task has its results shown.
            function ressearch() { StartCallBack('stop~'); }
            function EnableTimer() { StartCallBack('get~'); }
            function CollectArgsSuccess(result) {
                var manager = $find('<%= RadAjaxManager1.ClientID %>');
                if (result.indexOf('stop~') == 0) {
                    if (result.indexOf('stopped') > 0) manager.ajaxRequest('res-');
                    else { document.getElementById('<%= lblResolveProgress.ClientID %>').innerHTML = result.substring(5); setTimeout(ressearch, 1000); }
                } else if (result.indexOf('get~') == 0) {
                    var parts = result.substring(4).split('|s1U|');
                    if (result.indexOf('|stopped|') > 0) manager.ajaxRequest('invite-');
                    else {
                        document.getElementById('<%= lblInviteProgress.ClientID %>').innerHTML = parts[0].split('|n1C|')[0] + ' of ' + parts[1].replace('n1C|', '');
                        document.getElementById('invitedSoFar').innerHTML = parts[2];
                        setTimeout(EnableTimer, 1000);
                    }
                } else if (result.indexOf('updatedroptext@#$%') == 0) {
                    var text = result.substring(18).split('@#$#@');
                    document.getElementById('<%= tbSubject.ClientID %>').value = text[0];
                    document.getElementById('<%= tbText.ClientID %>').value = text[1];
                }
            }
        </script>
    </telerik:RadScriptBlock>
</asp:Content>
