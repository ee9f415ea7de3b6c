<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="QuestionAnswerSettings.aspx.cs" Inherits="UserAccountManager.Admin.QuestionAnswerSettings" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<p><asp:Label ID="Label1" runat="server" Text="Questions and answers" /></p>
<p>
    <asp:Label ID="Label3" runat="server" Text="Questions each user answers at enrolment:" AssociatedControlID="tbNoOfQns" />
    <telerik:RadNumericTextBox ID="tbNoOfQns" runat="server" NumberFormat-DecimalDigits="0" MinValue="1" MaxValue="20" />
</p>
<p>
    <asp:Label ID="Label6" runat="server" Text="Questions each user writes himself:" AssociatedControlID="tbNoOfCustomQns" />
    <telerik:RadNumericTextBox ID="tbNoOfCustomQns" runat="server" NumberFormat-DecimalDigits="0" MinValue="0" MaxValue="20" />
</p>
<p>
    <asp:Label ID="Label2" runat="server" Text="Shortest answer to a question a user writes:" AssociatedControlID="tbMinAnsLength" />
    <telerik:RadNumericTextBox ID="tbMinAnsLength" runat="server" NumberFormat-DecimalDigits="0" MinValue="1" MaxValue="100" />
    <asp:Label ID="Label5" runat="server" Text="characters" />
</p>
<p><asp:CheckBox ID="cbAllowSameAns" runat="server" Text="Allow the same answer to several questions" /></p>
