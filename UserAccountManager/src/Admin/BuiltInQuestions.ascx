<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="BuiltInQuestions.ascx.cs" Inherits="UserAccountManager.Admin.BuiltInQuestions" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<p>Languages:</p>
<asp:CheckBoxList ID="cblLangBuiltInQns" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Text="English" Value="English" Selected="True" />
    <asp:ListItem Text="French" Value="French" />
    <asp:ListItem Text="German" Value="German" />
    <asp:ListItem Text="Spanish" Value="Spanish" />
</asp:CheckBoxList>
<telerik:RadGrid ID="RadGrid1" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true">
    <ClientSettings>
        <Selecting AllowRowSelect="true" />
    </ClientSettings>
    <MasterTableView>
        <Columns>
            <telerik:GridClientSelectColumn UniqueName="ClientSelectColumn" />
            <telerik:GridBoundColumn UniqueName="ID" DataField="Questions" HeaderText="Question" />
        </Columns>
    </MasterTableView>
</telerik:RadGrid>
<p><asp:Button ID="btBuiltInOk" runat="server" Text="Add the ticked questions" OnClick="btBuiltInOk_Click" /></p>
