<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="AddViewQuestions.aspx.cs" Inherits="UserAccountManager.Admin.AddViewQuestions" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<telerik:RadFormDecorator ID="RadFormDecorator1" runat="server" />
<telerik:RadAjaxManagerProxy ID="RadAjaxManagerProxy1" runat="server" />
<telerik:RadAjaxLoadingPanel ID="LoadPanel" runat="server" />
<telerik:RadMenu ID="RadMenu1" runat="server" OnItemClick="RadMenu1_ItemClick">
    <Items>
        <telerik:RadMenuItem Text="Built-in questions..." Value="BuiltIn" PostBack="false" NavigateUrl="javascript:radopen(null, 'rwBuiltInQuestions');" />
        <telerik:RadMenuItem Text="Export" Value="Export" />
        <telerik:RadMenuItem Text="Remove all" Value="ClearData" />
    </Items>
</telerik:RadMenu>
<telerik:RadGrid ID="RadGrid1" runat="server" AutoGenerateColumns="false" OnNeedDataSource="RadGrid1_NeedDataSource" OnItemCommand="RadGrid1_ItemCommand">
    <MasterTableView CommandItemDisplay="Top" EditMode="InPlace" CommandItemSettings-AddNewRecordText="Add a question">
        <Columns>
            <telerik:GridButtonColumn UniqueName="Delete" CommandName="Delete" Text="Delete" />
            <telerik:GridCheckBoxColumn UniqueName="Mandatory" DataField="Mandatory" HeaderText="Mandatory" />
            <telerik:GridBoundColumn UniqueName="ID" DataField="ID" HeaderText="ID" />
            <telerik:GridBoundColumn UniqueName="Text" DataField="Text" HeaderText="Text" />
                <telerik:GridBoundColumn UniqueName="English" DataField="English" HeaderText="English" />
                <telerik:GridBoundColumn UniqueName="French" DataField="French" HeaderText="French" />
                <telerik:GridBoundColumn UniqueName="Spanish" DataField="Spanish" HeaderText="Spanish" />
                <telerik:GridBoundColumn UniqueName="Arabic" DataField="Arabic" HeaderText="Arabic" />
                <telerik:GridBoundColumn UniqueName="Chinese" DataField="Chinese" HeaderText="Chinese" />
                <telerik:GridBoundColumn UniqueName="German" DataField="German" HeaderText="German" />
                <telerik:GridBoundColumn UniqueName="Italian" DataField="Italian" HeaderText="Italian" />
                <telerik:GridBoundColumn UniqueName="Japanese" DataField="Japanese" HeaderText="Japanese" />
                <telerik:GridBoundColumn UniqueName="Turkish" DataField="Turkish" HeaderText="Turkish" />
                <telerik:GridBoundColumn UniqueName="Russian" DataField="Russian" HeaderText="Russian" />
                <telerik:GridBoundColumn UniqueName="SimplifiedChinese" DataField="SimplifiedChinese" HeaderText="SimplifiedChinese" />
            <telerik:GridTemplateColumn UniqueName="MinAnswerLength" DataField="MinAnswerLength" HeaderText="Shortest answer">
                <ItemTemplate><%# Eval("MinAnswerLength") %></ItemTemplate>
                <EditItemTemplate><telerik:RadNumericTextBox ID="tbMinAnswerLength" runat="server" NumberFormat-DecimalDigits="0" MinValue="0" MaxValue="100" Text='<%# Bind("MinAnswerLength") %>' /></EditItemTemplate>
            </telerik:GridTemplateColumn>
            <telerik:GridEditCommandColumn UniqueName="EditCommandColumn" />
        </Columns>
    </MasterTableView>
</telerik:RadGrid>
