<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="LanguageSettings.ascx.cs" Inherits="UserAccountManager.Admin.LanguageSettings1" %>
<asp:CheckBoxList ID="cblLanguages" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Text="English" Value="English" />
    <asp:ListItem Text="French" Value="French" />
    <asp:ListItem Text="German" Value="German" />
    <asp:ListItem Text="Spanish" Value="Spanish" />
    <asp:ListItem Text="Italian" Value="Italian" />
    <asp:ListItem Text="Arabic" Value="Arabic" />
    <asp:ListItem Text="Chinese" Value="Chinese" />
    <asp:ListItem Text="Japanese" Value="Japanese" />
    <asp:ListItem Text="Turkish" Value="Turkish" />
</asp:CheckBoxList>
<p><asp:Button ID="btLangOK" runat="server" Text="OK" OnClick="btLangOK_Click" /></p>
