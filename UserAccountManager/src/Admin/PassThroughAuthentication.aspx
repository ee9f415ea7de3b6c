<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Header.master" CodeBehind="PassThroughAuthentication.aspx.cs" Inherits="UserAccountManager.Admin.PassThroughAuthentication" Title="Pass-through authentication" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Pass-through authentication</h2>
    <p><asp:Label ID="Info" runat="server" /></p>
    <p><asp:Label ID="InfoStep" runat="server" /></p>
</asp:Content>
