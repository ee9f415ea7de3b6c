<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="SecuritySettingsUC.ascx.cs" Inherits="UserAccountManager.Admin.SecuritySettingsUC" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<p><asp:Label ID="Label2" runat="server" Text="Answers" /></p>
<p>
    <asp:CheckBox ID="cbShow" runat="server" Text="Let users see what they type" />
    <asp:CheckBox ID="cbAllowCaseInsensitiveAnswer" runat="server" Text="Answers are not case-sensitive" />
</p>
<p><asp:Label ID="Label3" runat="server" Text="Lockout" /></p>
<p>
    <asp:Label ID="Label1" runat="server" Text="Lock the reset after" AssociatedControlID="tbNoOfIncorrectAns" />
    <telerik:RadNumericTextBox ID="tbNoOfIncorrectAns" runat="server" NumberFormat-DecimalDigits="0" MinValue="1" MaxValue="99" />
    <asp:Label ID="Label4" runat="server" Text="wrong answers, for" />
    <telerik:RadNumericTextBox ID="tbLockOutMins" runat="server" NumberFormat-DecimalDigits="0" MinValue="0" MaxValue="99999" />
    <asp:Label ID="Label5" runat="server" Text="minutes" />
</p>
<p><asp:Label ID="Label6" runat="server" Text="Image verification" /></p>
<p>
    <asp:Label ID="Label7" runat="server" Text="" />
    <asp:CheckBox ID="cbShowCaptcha" runat="server" Text="Show an image code to type" onclick="setCaptchaFields(this);" />
    <asp:CheckBox ID="cbEnableAudioCaptcha" runat="server" Text="Offer the code as audio" />
</p>
<p>
    <asp:Label ID="lbBackNoise" runat="server" Text="Background noise:" />
    <telerik:RadComboBox ID="ddlBacknoise" runat="server">
        <Items>
            <telerik:RadComboBoxItem Text="None" Value="None" />
            <telerik:RadComboBoxItem Text="Low" Value="Low" />
            <telerik:RadComboBoxItem Text="Medium" Value="Medium" />
            <telerik:RadComboBoxItem Text="High" Value="High" />
            <telerik:RadComboBoxItem Text="Extreme" Value="Extreme" />
        </Items>
    </telerik:RadComboBox>
    <asp:Label ID="lbLineNoise" runat="server" Text="Line noise:" />
    <telerik:RadComboBox ID="ddlLineNoise" runat="server">
        <Items>
            <telerik:RadComboBoxItem Text="None" Value="None" />
            <telerik:RadComboBoxItem Text="Low" Value="Low" />
            <telerik:RadComboBoxItem Text="Medium" Value="Medium" />
            <telerik:RadComboBoxItem Text="High" Value="High" />
            <telerik:RadComboBoxItem Text="Extreme" Value="Extreme" />
        </Items>
    </telerik:RadComboBox>
    <asp:Label ID="lbFontWarping" runat="server" Text="Font warping:" />
    <telerik:RadComboBox ID="ddlFontwarphing" runat="server">
        <Items>
            <telerik:RadComboBoxItem Text="None" Value="None" />
            <telerik:RadComboBoxItem Text="Low" Value="Low" />
            <telerik:RadComboBoxItem Text="Medium" Value="Medium" />
            <telerik:RadComboBoxItem Text="High" Value="High" />
            <telerik:RadComboBoxItem Text="Extreme" Value="Extreme" />
        </Items>
    </telerik:RadComboBox>
    <asp:Label ID="lbLengthText" runat="server" Text="Characters:" AssociatedControlID="tbLengthText" />
    <telerik:RadNumericTextBox ID="tbLengthText" runat="server" NumberFormat-DecimalDigits="0" MinValue="1" MaxValue="9" />
</p>
<asp:Label ID="lblDisabled" runat="server" />
