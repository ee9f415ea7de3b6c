<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/UserMaster.master" CodeBehind="SelfUpdate.aspx.cs" Inherits="UserAccountManager.SelfUpdate" Title="Update your profile" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="ajax" Namespace="AjaxControlToolkit" Assembly="AjaxControlToolkit" %>
<%@ Register TagPrefix="uc" TagName="SeachObjectUserControl" Src="~/SeachObjectUserControl.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="radAjaxManager" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
    <asp:Panel ID="panelResult" runat="server" />
    <asp:Label ID="lbResult" runat="server" />
    <asp:ValidationSummary ID="ValidationSummary1" runat="server" ValidationGroup="vgSelfUpdate" />
    <table id="layout" runat="server">
        <tr>
            <td>
                <telerik:RadTabStrip ID="rdbSelfUpdate" runat="server" MultiPageID="mpSelfUpdate" />
                <telerik:RadMultiPage ID="mpSelfUpdate" runat="server" OnPageViewCreated="mpSelfUpdate_PageViewCreated" />
            </td>
        </tr>
        <tr>
            <td>
                <asp:Button ID="btnSave" runat="server" Text="Save" ValidationGroup="vgSelfUpdate" OnClick="btnSave_Click" />
            </td>
        </tr>
    </table>
    <asp:LinkButton ID="LinkButton1" runat="server" Text="Upload photo" Visible="false" />
    <asp:HiddenField ID="hidAttribute" runat="server" />
    <asp:HiddenField ID="imageData" runat="server" />
    <asp:Panel ID="panelPopUp" runat="server">
        <asp:Label ID="lblTitle" runat="server" Text="Find a user" />
        <uc:SeachObjectUserControl ID="ucManager" runat="server" />
        <asp:Button ID="btnOK" runat="server" Text="OK" CausesValidation="false" OnClick="btnOK_Click" />
        <asp:Button ID="btnNo" runat="server" Text="Cancel" CausesValidation="false" />
    </asp:Panel>
    <ajax:ModalPopupExtender ID="mpeSearchBox" runat="server" TargetControlID="hidAttribute" PopupControlID="panelPopUp"
        CancelControlID="btnNo" />
    <script type="text/javascript">
        // A photo field: the file chosen goes to the page, which shows it until the profile is saved.
        function UploadPhoto() {
            var file = window.event.target;
            file.onchange = function () {
                var field = document.createElement('input');
                field.type = 'hidden';
                field.name = 'Event';
                field.value = 'actionImport';
                file.form.appendChild(field);
                file.form.submit();
            };
        }
        // A field's check: its length limits and the regular expression of its kind.
        function validateTextBox(source, args) {
            var value = args.Value, min = source.getAttribute('minLength'), max = source.getAttribute('maxLength'),
                equals = source.getAttribute('lengthEquals'), pattern = source.getAttribute('regularExpression');
            args.IsValid = !value || (!equals || value.length == equals) && (!min || value.length >= min) && (!max || value.length <= max)
                && (!pattern || new RegExp(pattern).test(value));
            source.innerHTML = args.IsValid ? '' : 'This value does not have the required form.';
        }
    </script>
</asp:Content>
