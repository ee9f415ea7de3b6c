<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RequestLicense.aspx.cs" Inherits="UserAccountManager.Admin.RequestLicense" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Request a licence</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <table>
        <tr>
            <td><asp:Label ID="Label1" runat="server" Text="Installed domain:" /></td>
            <td><asp:Label ID="lblDomain" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="Label3" runat="server" Text="Installed machine:" /></td>
            <td><asp:Label ID="lblMachine" runat="server" /></td>
        </tr>
    </table>
    <asp:Panel ID="pnlResult" runat="server">
        <asp:Label ID="lblErrorMessage" runat="server" ForeColor="Red" />
    </asp:Panel>
    <telerik:RadGrid ID="rgFeatures" runat="server" AutoGenerateColumns="false"
        OnNeedDataSource="rgFeatures_NeedDataSource" OnItemCommand="rgFeatures_ItemCommand" OnItemDataBound="rgFeatures_ItemDataBound">
        <MasterTableView AutoGenerateColumns="false" EditMode="EditForms" CommandItemDisplay="Top"
            CommandItemSettings-AddNewRecordText="Add a feature" CommandItemSettings-ShowRefreshButton="false">
            <Columns>
                <telerik:GridEditCommandColumn />
                <telerik:GridDropDownColumn UniqueName="Feature" DataField="Feature" HeaderText="Feature" DataSourceID="ObjectDataSource1" />
                <telerik:GridBoundColumn UniqueName="NoOfLics" DataField="NoOfLics" HeaderText="Licences" />
                <telerik:GridDateTimeColumn UniqueName="ValidFrom" DataField="ValidFrom" HeaderText="Valid from" />
                <telerik:GridDateTimeColumn UniqueName="ValidTo" DataField="ValidTo" HeaderText="Valid until" />
                <telerik:GridBoundColumn UniqueName="error" HeaderText="" Display="false" />
                <telerik:GridButtonColumn UniqueName="Delete" CommandName="Delete" Text="Delete" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" TypeName="UserAccountManager.Admin.RequestLicense" SelectMethod="GetAllFeatures" />
    <p>
        <asp:Button ID="btnRequest" runat="server" Text="Download the request" OnClick="btnRequest_Click" />
    </p>
    <asp:Label ID="lblNote" runat="server" Text="Send the downloaded request file to obtain a licence file, then register that file." />
    </form>
</body>
</html>
