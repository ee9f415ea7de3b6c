<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Admin/Header.master" CodeBehind="LayoutEditor.aspx.cs" Inherits="UserAccountManager.Admin.SelfUpdates.LayoutEditor" ValidateRequest="false" Title="Self-update layout" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="ajax" Namespace="AjaxControlToolkit" Assembly="AjaxControlToolkit" %>
<%@ Register TagPrefix="uc" TagName="SelectScope" Src="~/Admin/SelectScope.ascx" %>
<%@ Register TagPrefix="uc" TagName="SelectADUsers" Src="~/Admin/SelectADUsers.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <telerik:RadFormDecorator ID="RadFormDecorator1" runat="server" />
    <asp:HiddenField ID="myHiddenField" runat="server" />
    <asp:HiddenField ID="hidLastSelect" runat="server" />
    <asp:HiddenField ID="hidLicense" runat="server" />
    <asp:Panel ID="Panel1" runat="server">
        <asp:HyperLink ID="HyperLink1" runat="server" Text="Self-update layouts" NavigateUrl="~/Admin/SelfUpdates/SelfUpdate.aspx" />
        <h2><asp:Label ID="lbHeader" runat="server" Text="Layout: {0}" /></h2>
    </asp:Panel>
    <asp:Panel ID="panelResult" runat="server" Visible="false">
        <asp:Label ID="lbResult" runat="server" />
    </asp:Panel>
    <div id="layout" runat="server">
        Layout name: <asp:TextBox ID="tbLayout" runat="server" />
        <table>
            <tr>
                <td style="vertical-align: top">
                    <b>Tool box</b> (pick a group, then click a field to add it)
                    <telerik:RadPanelBar ID="RadPanelBar1" runat="server" />
                    <asp:LinkButton ID="lnkAddTool" runat="server" Text="+ Add new attribute" OnClientClick="return false;" />
                </td>
                <td style="vertical-align: top">
                    <telerik:RadTabStrip ID="radTabStrip" runat="server" MultiPageID="multiPage" />
                    <asp:ImageButton ID="imgAddTab" runat="server" AlternateText="+ Add tab" ToolTip="Add a tab" OnClick="imgAddTab_Click" />
                    <asp:LinkButton ID="lnkEditTab" runat="server" Text="Rename tab" OnClientClick="renameTab(); return false;" />
                    <a href="#" onclick="tabStripOnClientTabClosing(currentTabName()); return false;">Remove tab</a>
                    <telerik:RadMultiPage ID="multiPage" runat="server" OnPageViewCreated="multiPage_PageViewCreated" />
                </td>
                <td style="vertical-align: top">
                    <table id="properties" runat="server">
                        <tr><th colspan="2">Field properties</th></tr>
                        <tr>
                            <td><asp:Label ID="lbDisNameProperty" runat="server" Text="Display name" /></td>
                            <td><asp:TextBox ID="tbDisNameProperty" runat="server" onchange="propertyChanged('displayName', this.value);" /></td>
                        </tr>
                        <tr>
                            <td><asp:Label ID="lbLdapProperty" runat="server" Text="Attribute" /></td>
                            <td><asp:TextBox ID="tbLdapProperty" runat="server" ReadOnly="true" /></td>
                        </tr>
                        <tr id="defaultTxtRow" runat="server">
                            <td><asp:Label ID="lbDefault" runat="server" Text="Default value" /></td>
                            <td><asp:TextBox ID="tbDefault" runat="server" onchange="propertyChanged('options', this.value || 'none');" /></td>
                        </tr>
                        <tr>
                            <td colspan="2">
                                <asp:CheckBox ID="cbMandatory" runat="server" Text="Mandatory" onclick="propertyChanged('mandatory', this.checked ? 'True' : 'False');" />
                                <asp:CheckBox ID="cbEditable" runat="server" Text="Editable" onclick="propertyChanged('editable', this.checked ? 'True' : 'False');" />
                            </td>
                        </tr>
                        <tr>
                            <td colspan="2">
                                <asp:Panel ID="pnlHelpText" runat="server">
                                    Help text: <asp:TextBox ID="mtHelpText" runat="server" TextMode="MultiLine" onchange="propertyChanged('helpText', this.value);" />
                                </asp:Panel>
                            </td>
                        </tr>
                        <tr>
                            <td><asp:Label ID="lbDisplayFormat" runat="server" Text="Format" /></td>
                            <td>
                                <asp:DropDownList ID="ddlFormat" runat="server" onchange="propertyChanged('format', this.value);">
                                    <asp:ListItem>Textbox</asp:ListItem>
                                    <asp:ListItem>Multilinetextbox</asp:ListItem>
                                    <asp:ListItem>Dropdown</asp:ListItem>
                                    <asp:ListItem>Radiobutton</asp:ListItem>
                                    <asp:ListItem>Checkbox</asp:ListItem>
                                    <asp:ListItem>Usersearchbox</asp:ListItem>
                                    <asp:ListItem>Photo</asp:ListItem>
                                </asp:DropDownList>
                            </td>
                        </tr>
                        <tr>
                            <td colspan="2">
                                <asp:Panel ID="pnlTxtBoxAdvance" runat="server">
                                    <asp:CheckBox ID="cbMinLength" runat="server" Text="Minimum length" />
                                    <telerik:RadNumericTextBox ID="tbMinLength" runat="server" onchange="propertyChanged('minLength', this.value || 'none');" /><br />
                                    <asp:CheckBox ID="cbMaxLength" runat="server" Text="Maximum length" />
                                    <telerik:RadNumericTextBox ID="tbMaxLength" runat="server" onchange="propertyChanged('maxLength', this.value || 'none');" /><br />
                                    <asp:CheckBox ID="cbLengthEquals" runat="server" Text="Length equals" />
                                    <telerik:RadNumericTextBox ID="tbLengthEquals" runat="server" onchange="propertyChanged('lengthEquals', this.value || 'none');" /><br />
                                    <asp:Label ID="lbRegExp" runat="server" Text="Regular expression" />
                                    <asp:DropDownList ID="ddlRegExp" runat="server" AppendDataBoundItems="true"
                                        onchange="propertyChanged('regExp', this.selectedIndex ? this.options[this.selectedIndex].text : 'none');">
                                        <asp:ListItem Text="(none)" Value="none" />
                                    </asp:DropDownList>
                                    <asp:LinkButton ID="lnkAddRegexp" runat="server" Text="+ New" OnClientClick="return false;" />
                                </asp:Panel>
                                <asp:Panel ID="pnlOptions" runat="server">
                                    Options (one a line):
                                    <asp:TextBox ID="tbOptionProperty" runat="server" TextMode="MultiLine"
                                        onchange="propertyChanged('options', this.value.split(/\r?\n/).join('~') || 'none');" />
                                </asp:Panel>
                                <asp:Label ID="lbInstruction" runat="server" Text="Click a field of a group to see its properties." />
                            </td>
                        </tr>
                    </table>
                </td>
            </tr>
        </table>
    </div>
    <div id="appliesTo" runat="server">
        <asp:Panel ID="pnlLinkPolicy" runat="server">
            <asp:RadioButton ID="rbLinkPolicy" runat="server" GroupName="applyMode" Text="Use with the users of these policies"
                onclick="showApplyMode(true);" />
            <div id="divLinkedPolicies" runat="server">
                <telerik:RadListBox ID="rlbPolicies" runat="server">
                    <ItemTemplate>
                        <asp:CheckBox ID="chkPolicy" runat="server" Text='<%# Eval("displayName") %>' selfId='<%# Eval("policyId") %>' />
                    </ItemTemplate>
                </telerik:RadListBox>
            </div>
        </asp:Panel>
        <asp:Panel ID="pnlApplyObjs" runat="server">
            <asp:RadioButton ID="rbSelectObjects" runat="server" GroupName="applyMode" Text="Use with these users, groups and OUs"
                onclick="showApplyMode(false);" />
            <asp:Label ID="lblAppliedObjs" runat="server" Text="Used with these users, groups and OUs:" Visible="false" />
            <div id="divApplyObjs" runat="server">
                <uc:SelectScope ID="selectScope" runat="server" />
            </div>
        </asp:Panel>
    </div>
    <div id="wizardButtons" runat="server">
        <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
        <asp:Button ID="btnNext" runat="server" Text="Next" OnClick="btnNext_Click" />
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    </div>
    <div id="popupDiv" runat="server">
        <asp:Panel ID="panelAddNewTool" runat="server">
            <asp:Label ID="lbAddToolHead" runat="server" Text="New attribute" /><br />
            <asp:Label ID="lbDisName" runat="server" Text="Display name" />
            <asp:TextBox ID="tbDisName" runat="server" />
            <asp:RequiredFieldValidator ID="valDisName" runat="server" ControlToValidate="tbDisName" Text="*" ValidationGroup="addTool" /><br />
            <asp:Label ID="lbLdap" runat="server" Text="Attribute" />
            <asp:TextBox ID="tbLdap" runat="server" />
            <asp:RequiredFieldValidator ID="valLdap" runat="server" ControlToValidate="tbLdap" Text="*" ValidationGroup="addTool" /><br />
            <asp:Label ID="lbValidateExist" runat="server" Visible="false" />
            <asp:Button ID="btnAddToolOk" runat="server" Text="Add" ValidationGroup="addTool" OnClick="btnAddToolOk_Click" />
            <asp:Button ID="btnAddToolCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="btnAddToolCancel_Click" />
        </asp:Panel>
        <ajax:ModalPopupExtender ID="addToolPopup" runat="server" TargetControlID="lnkAddTool" PopupControlID="panelAddNewTool" />
        <asp:Panel ID="panelAddRegExp" runat="server">
            <asp:Label ID="lbHead" runat="server" Text="New regular expression" /><br />
            <asp:Label ID="lblError" runat="server" Visible="false" />
            <asp:Label ID="lbRegExpName" runat="server" Text="Name" />
            <asp:TextBox ID="tbRegExpName" runat="server" /><br />
            <asp:Label ID="lbRegExpValue" runat="server" Text="Expression" />
            <asp:TextBox ID="tbRegExpValue" runat="server" /><br />
            <asp:Button ID="btnAddRegExp" runat="server" Text="Add" OnClick="btnAddRegExp_Click" />
            <asp:Button ID="btnCancelRegExp" runat="server" Text="Cancel" OnClientClick="return false;" />
        </asp:Panel>
        <ajax:ModalPopupExtender ID="addRegExpPopup" runat="server" TargetControlID="lnkAddRegexp" PopupControlID="panelAddRegExp"
            CancelControlID="btnCancelRegExp" />
    </div>
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server">
        <Windows>
            <telerik:RadWindow ID="radWindow" runat="server" Title="Find groups" Width="500px" Height="420px">
                <ContentTemplate>
                    <uc:SelectADUsers ID="ucSelectADUsers" runat="server" />
                </ContentTemplate>
            </telerik:RadWindow>
        </Windows>
    </telerik:RadWindowManager>
    <telerik:RadScriptBlock ID="RadScriptBlock1" runat="server">
        <script type="text/javascript">
            // The field the properties show, and the group cell a clicked tool goes to.
            var selectedField = null, selectedCell = null;
            // Element and attribute names of a layout's groups and fields, as Common reads them.
            var groupXml = 'GroupManagement', groupNameXml = 'line_163', fieldXml = 'line_164';
            var fieldXmlNames = { ldap: 'line_165', format: 'line_166', displayName: 'line_167', mandatory: 'line_168', editable: 'line_169',
                helpText: 'line_170', regExp: 'line_171', options: 'line_172', maxLength: 'line_173', minLength: 'line_174',
                lengthEquals: 'line_175', positionX: 'line_176', positionY: 'line_177' };
            function ajaxManager() { return $find('<%= RadAjaxManager1.ClientID %>'); }
            // The scope's browse button opens the object picker; its OK leaves the chosen objects in
            // the session and calls CallHideMethod, which adds them to the scope.
            window.addEventListener('load', function () {
                window.openSelectObject = function () { radopen(null, 'radWindow'); return false; };
            });
            function CallHideMethod() {
                $find('<%= radWindow.ClientID %>').close();
                ajaxManager().ajaxRequest('AddObjects');
            }
            function refreshPage() { window.location.href = window.location.href; }
            function NYouarenotsuppos_to_edit_this_layout() { return document.getElementById('<%= hidLicense.ClientID %>').value != 'True'; }
            function NYou_are_not_supposed_to_edit_this_layout() { return NYouarenotsuppos_to_edit_this_layout(); }
            function showApplyMode(linked) {
                document.getElementById('<%= divLinkedPolicies.ClientID %>').style.display = linked ? 'block' : 'none';
                document.getElementById('<%= divApplyObjs.ClientID %>').style.display = linked ? 'none' : 'block';
            }
            function currentTabName() {
                var tab = document.querySelector('#<%= radTabStrip.ClientID %> .rtsSelected, #<%= radTabStrip.ClientID %> [aria-selected=true]');
                return tab ? (tab.getAttribute('data-text') || tab.textContent).trim() : '';
            }
            function renameTab() {
                var name = currentTabName(), newName = prompt('New name of the tab:', name);
                if (newName && newName != name) ajaxManager().ajaxRequest('RenameTab;' + name + ';' + newName);
            }
            function tabStripOnClientTabClosing(name) {
                if (!NYouarenotsuppos_to_edit_this_layout() && confirm('Remove this tab?')) ajaxManager().ajaxRequest('RemoveTab;' + name);
                return false;
            }
            function tabClickListener(name) { return true; }
            // A custom tool's delete button: the tool is the element around it that names an attribute.
            function deleteTab(tool) {
                tool = tool || window.event.target.closest('[ldap]');
                if (tool) ajaxManager().ajaxRequest('DeleteTool;' + tool.getAttribute('ldap'));
            }
            function EditNameOfTheGroup(name) {
                var newName = prompt('New name of the group:', name);
                if (newName && newName != name) ajaxManager().ajaxRequest('RenameGroup;' + name + ';' + newName);
            }
            // A group's cells: a click picks the cell that the next tool goes to.
            function allowDrop(e) { e.preventDefault(); }
            function notallowDrop(e) { }
            function drop1(e, cell) { e.preventDefault(); addField(cell, e.dataTransfer.getData('text')); }
            function drop2(e, cell) { drop1(e, cell); }
            function fieldOf(element) {
                while (element && !(element.getAttribute && element.getAttribute('ldap') && element.id && element.id.indexOf('divTxt_') >= 0))
                    element = element.parentNode;
                return element;
            }
            // A field of a group was clicked: its properties are shown.
            function MyFunction() {
                selectedField = fieldOf(window.event.target);
                if (!selectedField) return;
                var f = selectedField, v = function (n) { var x = f.getAttribute(n); return x == null || x == 'none' || x == 'False' && n != 'mandatory' && n != 'editable' ? '' : x; };
                document.getElementById('<%= tbDisNameProperty.ClientID %>').value = v('displayName');
                document.getElementById('<%= tbLdapProperty.ClientID %>').value = v('ldap');
                document.getElementById('<%= cbMandatory.ClientID %>').checked = f.getAttribute('mandatory') == 'True';
                document.getElementById('<%= cbEditable.ClientID %>').checked = f.getAttribute('editable') == 'True';
                document.getElementById('<%= mtHelpText.ClientID %>').value = v('helpText');
                document.getElementById('<%= ddlFormat.ClientID %>').value = f.getAttribute('format');
                document.getElementById('<%= tbMinLength.ClientID %>').value = v('minLength');
                document.getElementById('<%= tbMaxLength.ClientID %>').value = v('maxLength');
                document.getElementById('<%= tbLengthEquals.ClientID %>').value = v('lengthEquals');
                document.getElementById('<%= tbOptionProperty.ClientID %>').value = v('options').split('~').join('\n');
                var regExp = document.getElementById('<%= ddlRegExp.ClientID %>');
                regExp.selectedIndex = 0;
                for (var i = 1; i < regExp.options.length; i++)
                    if (regExp.options[i].text == f.getAttribute('regExp')) regExp.selectedIndex = i;
            }
            function propertyChanged(name, value) {
                if (!selectedField || NYouarenotsuppos_to_edit_this_layout()) return;
                selectedField.setAttribute(name, value);
                sendTab(selectedField);
            }
            // A tool of the tool box was clicked: it goes to the picked group cell (else the first one).
            function toolClicked(e) {
                var tool = e.target.closest && e.target.tagName != 'INPUT' ? e.target.closest('.divDrag') : null;
                if (!tool || fieldOf(tool) || NYouarenotsuppos_to_edit_this_layout()) return;
                var cell = selectedCell || document.querySelector('td.cell1');
                if (!cell) { alert('Add a group to the tab first.'); return; }
                addField(cell, tool.getAttribute('ldap'));
            }
            function addField(cell, ldap) {
                var tool = document.querySelector('#<%= RadPanelBar1.ClientID %> .divDrag[ldap="' + ldap + '"]');
                if (!tool) return;
                var field = document.createElement('div');
                for (var i = 0; i < tool.attributes.length; i++) field.setAttribute(tool.attributes[i].name, tool.attributes[i].value);
                field.id = 'divTxt_' + ldap;
                field.textContent = tool.getAttribute('displayName');
                cell.appendChild(field);
                sendTab(field);
            }
            function xmlText(s) { return String(s == null ? '' : s).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/"/g, '&quot;'); }
            // The tab holding the element, as the layout's tab XML, goes to the server (RaiseCallbackEvent).
            function sendTab(element) {
                var page = element;
                while (page && !(page.parentNode && page.parentNode.id == '<%= multiPage.ClientID %>')) page = page.parentNode;
                if (!page) return;
                var groups = page.querySelectorAll('table.TabGroup'), xml = '<tab tabName="' + xmlText(page.getAttribute('data-id') || page.id.substring(page.id.lastIndexOf('_') + 1)) + '">';
                for (var g = 0; g < groups.length; g++) {
                    var label = groups[g].querySelector('span[id*="lblText"]');
                    xml += '<' + groupXml + ' ' + groupNameXml + '="' + xmlText(label ? label.textContent : '') + '">';
                    var cells = [groups[g].querySelector('td.cell1'), groups[g].querySelector('td.cell2')];
                    for (var c = 0; c < 2; c++) {
                        var fields = cells[c] ? cells[c].querySelectorAll('[ldap]') : [];
                        for (var i = 0, x = 0; i < fields.length; i++) {
                            if (fieldOf(fields[i]) != fields[i]) continue;
                            fields[i].setAttribute('positionX', String(x++));
                            fields[i].setAttribute('positionY', String(c));
                            xml += '<' + fieldXml + ' ldap="' + xmlText(fields[i].getAttribute('ldap')) + '"';
                            for (var n in fieldXmlNames) {
                                var value = fields[i].getAttribute(n);
                                if (n == 'options') value = (value || 'none').split('~').join(';');
                                xml += ' ' + fieldXmlNames[n] + '="' + xmlText(value) + '"';
                            }
                            xml += ' />';
                        }
                    }
                    xml += '</' + groupXml + '>';
                }
                CallServer(xml + '</tab>', '');
            }
            function ReceiveServerData(result) { refreshPage(); }
            function shouldProceed() { return !NYouarenotsuppos_to_edit_this_layout(); }
            document.addEventListener('click', function (e) {
                var cell = e.target.closest ? e.target.closest('td.cell1, td.cell2') : null;
                if (cell) selectedCell = cell;
                toolClicked(e);
            });
        </script>
    </telerik:RadScriptBlock>
</asp:Content>
