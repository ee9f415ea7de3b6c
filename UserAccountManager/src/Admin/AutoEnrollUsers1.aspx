<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AutoEnrollUsers1.aspx.cs" Inherits="UserAccountManager.Admin.AutoEnrollUsers1" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="uc" TagName="SelectScope" Src="~/Admin/SelectScope.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Enrol users</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <telerik:RadFormDecorator ID="RadFormDecorator1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <telerik:RadAjaxLoadingPanel ID="RadAjaxLoadingPanel1" runat="server" />
    <h2>Enrol the users of the policy from their directory attributes</h2>
    <asp:Label ID="lbMessage" runat="server" ForeColor="Red" />
    <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" OnTabClick="RadTabStrip1_TabClick">
        <Tabs>
            <telerik:RadTab Text="Questions and attributes" />
            <telerik:RadTab Text="Users" />
        </Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server">
        <telerik:RadPageView ID="step1" runat="server">
            <p>Choose for each question the attribute whose value becomes the user's answer.</p>
            <telerik:RadGrid ID="RadGrid1" runat="server" AutoGenerateColumns="false" OnItemDataBound="RadGrid1_ItemDataBound">
                <MasterTableView>
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="0" DataField="Authentication Methods" HeaderText="" />
                        <telerik:GridTemplateColumn UniqueName="1" HeaderText="Question" />
                        <telerik:GridTemplateColumn UniqueName="2" HeaderText="Attribute" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
            <asp:LinkButton ID="lnkViewUsers" runat="server" Text="Users of the policy" OnClick="lnkViewUsers_Click1" />
        </telerik:RadPageView>
        <telerik:RadPageView ID="step2" runat="server">
            <asp:Label ID="Label1" runat="server" Text="Enrol:" />
            <telerik:RadComboBox ID="ddlEnroll" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEnroll_SelectedIndexChanged">
                <Items>
                    <telerik:RadComboBoxItem Text="The users the policy applies to" Value="SCOPESETTINGS" />
                    <telerik:RadComboBoxItem Text="Users, groups or OUs picked here" Value="PICK" />
                </Items>
            </telerik:RadComboBox>
            <uc:SelectScope ID="ucSelectScope" runat="server" />
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <p>
        <asp:Button ID="btnBack" runat="server" Text="Back" Visible="false" OnClick="btnBack_Click" />
        <asp:Button ID="btnNext" runat="server" Text="Next" OnClick="btnNext_Click" />
        <asp:Button ID="btEnroll" runat="server" Text="Enrol" Visible="false" OnClick="btEnroll_Click" />
    </p>
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server">
        <Windows>
            <telerik:RadWindow ID="radWindow" runat="server" Title="Progress" Width="510px" Height="550px" />
            <telerik:RadWindow ID="rwAutoEnrollConfirm" runat="server" Title="Enrol users" Width="400px" Height="170px">
                <ContentTemplate>
                    <asp:Label ID="Label10" runat="server" Text="Enrol again the users who are already enrolled, or skip them?" />
                    <p>
                        <asp:Button ID="btnReenroll" runat="server" Text="Enrol again" OnClick="btnReenroll_Click" />
                        <asp:Button ID="btnSkip" runat="server" Text="Skip them" OnClick="btnSkip_Click" />
                    </p>
                </ContentTemplate>
            </telerik:RadWindow>
        </Windows>
    </telerik:RadWindowManager>
    <telerik:RadScriptBlock ID="RadScriptBlock1" runat="server" />
    </form>
</body>
</html>
