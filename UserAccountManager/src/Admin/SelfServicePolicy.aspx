<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Header.master" CodeBehind="SelfServicePolicy.aspx.cs" Inherits="UserAccountManager.Admin.SelfServicePolicy" Title="Self-service policy" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="uc" TagName="SelectADUsers" Src="~/Admin/SelectADUsers.ascx" %>
<%@ Register TagPrefix="uc" TagName="BuiltInQuestions" Src="~/Admin/BuiltInQuestions.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <telerik:RadFormDecorator ID="RadFormDecorator1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <telerik:RadAjaxLoadingPanel ID="LoadPanel" runat="server" />
    <h2><asp:Label ID="Label1" runat="server" Text="Self-service policy" /></h2>
    <asp:Panel ID="panelResult" runat="server" Visible="false">
        <asp:Label ID="lbResult" runat="server" />
    </asp:Panel>
    <asp:HiddenField ID="hfNewPolicy" runat="server" />
    <asp:HiddenField ID="hideRank" runat="server" />
    <telerik:RadDockZone ID="RadDockZone1" runat="server">
        <telerik:RadDock ID="RadDock1" runat="server">
            <ContentTemplate>
                <p>
                    <asp:Label ID="policyName" runat="server" Text="Policy name:" AssociatedControlID="tbPolicyName" />
                    <asp:TextBox ID="tbPolicyName" runat="server" />
                    <asp:HyperLink ID="HyperLink1" runat="server" Text="Back to the policies" NavigateUrl="~/Admin/Default.aspx" />
                </p>
                <p>
                    <asp:CheckBox ID="cbSecurityQns" runat="server" Enabled="false" Text="Security questions" />
                    <asp:CheckBox ID="cbMCV" runat="server" Enabled="false" Text="Mobile code verification" />
                    <asp:LinkButton ID="lnkAutoEnroll" runat="server" Text="Enrol users of this policy"
                        OnClientClick="radopen(null, 'autoEnrollWindow'); return false;" />
                </p>
                <telerik:RadTabStrip ID="rtsPolicysettings" runat="server" MultiPageID="rmpPolicysettings" OnTabClick="rtsPolicysettings_TabClick">
                    <Tabs>
                        <telerik:RadTab Text="Applies to" Value="SelectScope" />
                        <telerik:RadTab Text="Questions" Value="QuestionAnswerSettings" />
                        <telerik:RadTab Text="Question list" Value="AddViewQuestions" />
                        <telerik:RadTab Text="Reset" Value="PasswordResetSettings" />
                        <telerik:RadTab Text="Reset methods" Value="MultiFactorAuthentication" />
                        <telerik:RadTab Text="Security" Value="SecuritySettingsUC" />
                        <telerik:RadTab Text="Notifications" Value="EmailNotificationSetting" />
                        <telerik:RadTab Text="E-mail verification" Value="Emailverification" />
                        <telerik:RadTab Text="Mobile code" Value="~/MobileCodeVerification/MobileCodeVerification" />
                    </Tabs>
                </telerik:RadTabStrip>
                <telerik:RadMultiPage ID="rmpPolicysettings" runat="server" OnPageViewCreated="rmpPolicysettings_PageViewCreated" />
                <p>
                    <asp:Button ID="btSave" runat="server" Text="Save" OnClick="btSave_Click" />
                    <asp:Button ID="btCancel" runat="server" Text="Cancel" OnClick="btCancel_Click" CausesValidation="false" />
                </p>
            </ContentTemplate>
        </telerik:RadDock>
    </telerik:RadDockZone>
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server">
        <Windows>
            <telerik:RadWindow ID="radWindow" runat="server" Title="Find groups" Width="500px" Height="420px">
                <ContentTemplate>
                    <uc:SelectADUsers ID="ucSelectADUsers" runat="server" />
                </ContentTemplate>
            </telerik:RadWindow>
            <telerik:RadWindow ID="rwBuiltInQuestions" runat="server" Title="Built-in questions" Width="600px" Height="450px">
                <ContentTemplate>
                    <uc:BuiltInQuestions ID="ucBuiltInQuestions" runat="server" />
                </ContentTemplate>
            </telerik:RadWindow>
            <telerik:RadWindow ID="rwInviteConfirmPopup" runat="server" Title="Policy saved" Width="400px" Height="160px">
                <ContentTemplate>
                    <asp:Label ID="Label2" runat="server" Text="Invite the users of this policy to enrol?" />
                    <p>
                        <asp:Button ID="btnOK" runat="server" Text="Yes" OnClick="btnOK_Click" OnClientClick="radopen(null, 'autoEnrollWindow'); return false;" />
                        <asp:Button ID="btnNo" runat="server" Text="No" OnClick="btnNo_Click" />
                    </p>
                </ContentTemplate>
            </telerik:RadWindow>
            <telerik:RadWindow ID="autoEnrollWindow" runat="server" Title="Enrol users" />
            <telerik:RadWindow ID="rwConfigureMail" runat="server" Title="Mail" />
        </Windows>
    </telerik:RadWindowManager>
    <telerik:RadScriptBlock ID="RadScriptBlock1" runat="server">
        <script type="text/javascript">
            // The scope tab's browse button opens the object picker of this page; the picker's OK
            // leaves the chosen objects in the session and calls CallHideMethod, which adds them.
            window.addEventListener('load', function () {
                window.openSelectObject = function () { radopen(null, 'radWindow'); return false; };
            });
            // The built-in question window's OK leaves the chosen questions in the session and
            // calls this, which adds them to the question list.
            var Parent = window;
            function CloseBuiltInQuestionWindowJS() {
                $find('<%= rwBuiltInQuestions.ClientID %>').close();
                $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest('UpdateQuestionsDataTable');
            }
            function CallHideMethod() {
                $find('<%= radWindow.ClientID %>').close();
                $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest('SelectScope_AddToObjectGrid');
            }
        </script>
    </telerik:RadScriptBlock>
</asp:Content>
