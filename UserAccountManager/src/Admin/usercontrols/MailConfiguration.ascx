<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="MailConfiguration.ascx.cs" Inherits="UserAccountManager.Admin.usercontrols.MailConfiguration" %>
<asp:Panel ID="panelReset" runat="server">
    <h3><asp:Label ID="lblHeader" runat="server" /></h3>
    <p>
        <asp:Label ID="lblLang" runat="server" Text="Language:" AssociatedControlID="ddlLanguage" />
        <asp:DropDownList ID="ddlLanguage" runat="server" onchange="mailLanguageChanged(this.value);" />
    </p>
    <p>
        <asp:Label ID="lblSubject" runat="server" Text="Subject:" AssociatedControlID="tbSubject" />
        <asp:TextBox ID="tbSubject" runat="server" Width="400px" />
    </p>
    <p>
        <asp:Label ID="lblMailText" runat="server" Text="Text:" AssociatedControlID="tbMailText" />
        <asp:TextBox ID="tbMailText" runat="server" TextMode="MultiLine" Rows="8" Width="400px" />
    </p>
    <p>
        <asp:Button ID="btnOkConfig" runat="server" Text="OK" OnClick="BtnOkConfig_Click" OnClientClick="return keepMailText();" />
        <asp:Button ID="btnCancelConfig" runat="server" Text="Close" OnClientClick="window.close(); return false;" />
    </p>
</asp:Panel>
<script type="text/javascript">
    // The server keeps the text of each language (ClientCallServer); OK stores the shown one first.
    var mailOkPosted = false;
    function mailField(id) { return document.getElementById(id); }
    function mailLanguageChanged(lang) { ClientCallServer('mail_onload;' + lang); }
    function keepMailText() {
        if (mailOkPosted) return true;
        ClientCallServer('mail_okclick;' + mailField('<%= ddlLanguage.ClientID %>').value + ';'
            + mailField('<%= tbSubject.ClientID %>').value + ';' + mailField('<%= tbMailText.ClientID %>').value);
        return false;
    }
    function funcname(result) {
        var kind = result.substring(0, result.indexOf(';')), rest = result.substring(result.indexOf(';') + 1);
        if (kind == 'onload') {
            var parts = rest.split('::::');
            mailField('<%= tbSubject.ClientID %>').value = parts[0];
            mailField('<%= tbMailText.ClientID %>').value = parts[1];
        } else if (kind == 'okclick') {
            mailOkPosted = true;
            mailField('<%= btnOkConfig.ClientID %>').click();
        }
    }
</script>
