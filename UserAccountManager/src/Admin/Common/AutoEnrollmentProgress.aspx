<%@ Page Language="C#" %>
<%@ Register TagPrefix="uc" TagName="AutoEnrolledDetails" Src="~/Admin/AutoEnrolledDetails.ascx" %>
<%-- The progress window of the administrator's enrolment tasks: the task whose number the session holds. --%>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Progress</title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:AutoEnrolledDetails ID="ucAutoEnrolledDetails" runat="server" />
    </form>
</body>
</html>
