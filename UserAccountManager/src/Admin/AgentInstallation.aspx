<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Header.master" CodeBehind="AgentInstallation.aspx.cs" Inherits="UserAccountManager.Admin.AgentInstallation" Title="Agent installation" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Agent installation</h2>
    <p>The agent is installed on the users' Windows computers, where it opens the end-user site
        from the logon screen, so that a user who cannot sign in can reset the password or unlock the account.</p>
</asp:Content>
