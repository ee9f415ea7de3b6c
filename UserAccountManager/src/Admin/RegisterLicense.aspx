<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RegisterLicense.aspx.cs" Inherits="UserAccountManager.Admin.RegisterLicense" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Register a licence</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <asp:Panel ID="pnlResult" runat="server" Visible="false">
        <asp:Label ID="lblResult" runat="server" ForeColor="Red" />
    </asp:Panel>
    <table>
        <tr>
            <td><asp:Label ID="Label2" runat="server" Text="Installed domain:" /></td>
            <td><asp:Label ID="lblDomain" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="Label3" runat="server" Text="Installed machine:" /></td>
            <td><asp:Label ID="lblMachine" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="Label1" runat="server" Text="Licence file (.xml):" /></td>
            <td>
                <telerik:RadAsyncUpload ID="rauLicenseFile" runat="server" MaxFileInputsCount="1" OnFileUploaded="rauLicenseFile_FileUploaded" />
                <input type="button" value="Preview" onclick="$find('<%= RadAjaxManager1.ClientID %>').ajaxRequest('UploadLicenseFile');" />
                <input type="button" value="Clear" onclick="$find('<%= RadAjaxManager1.ClientID %>').ajaxRequest('Clear');" />
            </td>
        </tr>
    </table>
    <asp:Label ID="Label4" runat="server" Text="Features of the licence:" />
    <telerik:RadGrid ID="rgFeatures" runat="server" AutoGenerateColumns="false">
        <MasterTableView AutoGenerateColumns="false">
            <Columns>
                <telerik:GridBoundColumn DataField="LicFeatureType" HeaderText="Feature" />
                <telerik:GridBoundColumn DataField="NoOfLics" HeaderText="Licences" />
                <telerik:GridBoundColumn DataField="ValidFrom" HeaderText="Valid from" />
                <telerik:GridBoundColumn DataField="ValidUntil" HeaderText="Valid until" />
                <telerik:GridBoundColumn DataField="Status" HeaderText="Status" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Button ID="btnRegister" runat="server" Text="Register" OnClick="btnRegister_Click" />
    <script type="text/javascript">
        // Once a licence is registered, the licence page that opened this window reloads its grids.
        function RefreshMasterPage() {
            if (window.parent && window.parent.LoadGrid) window.parent.LoadGrid();
        }
    </script>
    </form>
</body>
</html>
