<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SearchUserResult.aspx.cs" Inherits="UserAccountManager.SearchUserResult" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Users found</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <table id="tableBody" runat="server"></table>
    <asp:Image ID="imgLogo" runat="server" AlternateText="" />
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <asp:Panel ID="pnlLogout" runat="server">
        <asp:HyperLink ID="hlBack" runat="server" Text="Back" />
    </asp:Panel>
    <asp:Panel ID="panelContent" runat="server">
        <h2><asp:Label ID="lblPageTitle" runat="server" Text="Users found" /></h2>
        <asp:Panel ID="Panel1" runat="server">
            <asp:Label ID="lblResult" runat="server" Visible="false" />
            <asp:Label ID="lblNoOfRecords" runat="server" Visible="false" />
        </asp:Panel>
        <telerik:RadGrid ID="RadGrid1" runat="server" AutoGenerateColumns="false"
            OnSelectedIndexChanged="RadGrid1_SelectedIndexChanged" OnColumnCreated="RadGrid1_ColumnCreated">
            <MasterTableView AutoGenerateColumns="false">
                <Columns>
                    <telerik:GridButtonColumn UniqueName="sAMAccountName" CommandName="Select" DataTextField="sAMAccountName" HeaderText="User name" />
                    <telerik:GridBoundColumn UniqueName="displayName" DataField="displayName" HeaderText="Name" />
                    <telerik:GridBoundColumn UniqueName="mail" DataField="mail" HeaderText="Mail" />
                    <telerik:GridBoundColumn UniqueName="objectGUID" DataField="objectGUID" Display="false" />
                    <telerik:GridButtonColumn UniqueName="ACTION" CommandName="Select" Text="Reset the password" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </asp:Panel>
    </form>
</body>
</html>
