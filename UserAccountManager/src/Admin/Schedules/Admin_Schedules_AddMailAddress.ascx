<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Admin_Schedules_AddMailAddress.ascx.cs" Inherits="UserAccountManager.Admin.Schedules.AddMailAddress" %>
<asp:Panel ID="Panel1" runat="server">
    <asp:Label ID="lblAddress" runat="server" Text="Mail address:" AssociatedControlID="tbMail" />
    <asp:TextBox ID="tbMail" runat="server" />
    <asp:Button ID="btnMailOK" runat="server" Text="OK" CausesValidation="false" UseSubmitBehavior="false"
        OnClientClick="return scheduleMailOK(this);" />
    <asp:Button ID="btnMailCancel" runat="server" Text="Cancel" CausesValidation="false" UseSubmitBehavior="false"
        OnClientClick="return scheduleMailCancel();" />
</asp:Panel>
