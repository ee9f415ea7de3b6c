<%@ Page Language="C#" Title="Mail text" %>
<%@ Register TagPrefix="uc" TagName="MailConfiguration" Src="~/Admin/usercontrols/MailConfiguration.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Mail text</title></head>
<body>
    <form id="form1" runat="server">
        <uc:MailConfiguration ID="ucMailConfiguration" runat="server" />
    </form>
</body>
</html>
