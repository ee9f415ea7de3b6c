/*
 * Edits two lists of directory object identifiers, operators in rlbAdmins and managed objects in
 * rlbManaged, and returns each as a semicolon-joined string. Data binding fills both lists from
 * DataItem. Browse-dialog results arrive through SetSelectedObjects, and the domain button adds
 * the scope's root (SessionVariables.HelpDeskObject). All three paths go through SetListBoxItems,
 * which resolves identifiers through the signed-in administrator's IUserManagement object. A
 * client script registered on every load opens the matching dialog.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using UserPasswordSelfServiceInterface;

namespace UserAccountManager.Admin.HelpDesk
{
    public class HelpDeskPicker : UserControl
    {
        protected Panel pnlResult;
        protected Label lblResult;
        protected Label lblFor;
        protected RadComboBox ddlController;
        protected HtmlGenericControl spanBrowsefor;
        protected Button btnBrowseFor;
        protected HtmlGenericControl spanDomainFor;
        protected Button btnDomainFor;
        protected RadListBox rlbAdmins;
        protected Label lblToReset;
        protected RadComboBox ddlIncontroller;
        protected Button btnToReset;
        protected RadListBox rlbManaged;
        protected Button btnUpdate;
        protected Button btnAdd;
        protected Button btnCancel;

        protected void Page_Load(object sender, EventArgs e)
        {
            LoadStartUpScript();
        }

        protected override void OnInit(EventArgs e)
        {
            // Hooking DataBinding here means DataItem must be assigned before the control's
            // DataBind runs.
            DataBinding += HelpDeskPicker_DataBinding;
            base.OnInit(e);
        }

        protected void HelpDeskPicker_DataBinding(object sender, EventArgs e)
        {
            // Both values are read by property name, so DataItem must expose HelpDeskAdmins and
            // ManagedObjects.
            var helpDeskAdmins = DataBinder.Eval(DataItem, "HelpDeskAdmins").ToString();
            var managedObjects = DataBinder.Eval(DataItem, "ManagedObjects").ToString();
            SetListBoxItems(helpDeskAdmins, rlbAdmins);
            SetListBoxItems(managedObjects, rlbManaged);
        }

        private void SetListBoxItems(string val, RadListBox rlBox)
        {
            var iumInterface = (IUserManagement)Session[UserPasswordSelfServiceCommon.SessionVariables.UserManagement];
            // Accepts one identifier or a semicolon-separated list, and appends to whatever the
            // list box already holds.
            var list = val.Split(';');
            foreach (var str in list)
            {
                var obType = iumInterface.GetObjectTypeFromGuid(str);
                // An identifier whose type lookup is null or empty is skipped, and one whose value
                // is already listed is not added again.
                if (string.IsNullOrEmpty(obType)) continue;
                if (rlBox.FindItemByValue(str) != null) continue;
                // The type string is split on semicolons: the first part becomes the item text and
                // the second names the icon, so "Sales;group" gives text Sales and
                // ~/Images/group.png.
                var arrObType = obType.Split(new[]{';'});
                var item = new RadListBoxItem(arrObType[0], str)
                    {ImageUrl = string.Format("~/Images/{0}.png", arrObType[1])};
                rlBox.Items.Add(item);
            }
        }

        private string GetListBoxItemCombinedValues(RadListBox rlBox)
        {
            var list = new List<string>();
            foreach (RadListBoxItem item in rlBox.Items)
            {
                // Keeps first-seen order and drops duplicate values, so an empty list box yields
                // an empty string.
                if (!list.Contains(item.Value)) list.Add(item.Value);
            }
            return string.Join(";", list.ToArray());
        }

        public string ManagedObjects
        {
            get { return GetListBoxItemCombinedValues(rlbManaged); }
        }

        public string HelpDeskAdmins
        {
            get { return GetListBoxItemCombinedValues(rlbAdmins); }
        }

        public object DataItem { get; set; }

        public string LeftTitle
        {
            set { lblFor.Text = value; }
        }

        public string ErrorMessage
        {
            set
            {
                pnlResult.Visible = true;
                lblResult.Text = value;
            }
        }

        public string RightTitle
        {
            set { lblToReset.Text = value; }
        }

        public bool ShowRightGroup
        {
            // Items 1 and 3 are fixed positions, so each combo must hold at least four items
            // before these setters run.
            set { ddlIncontroller.Items[1].Visible = value; }
        }

        public bool ShowLeftGroup
        {
            set { ddlController.Items[1].Visible = value; }
        }

        public bool ShowRightDomain
        {
            set { ddlIncontroller.Items[3].Visible = value; }
        }

        public bool ShowLeftDomain
        {
            set { ddlController.Items[3].Visible = value; }
        }


        protected void LoadStartUpScript()
        {
            // In the generated function, combo value '0' opens DialogBrowse, '2' opens
            // DialogMembersGroups, and any other value opens DialogManagedObjects with target '2'.
            // Source 'admin' reads ddlController with target '0'; 'managed' reads ddlIncontroller
            // with target '1'.
            var sb = new System.Text.StringBuilder();
            sb.Append(@"function SelectSelectedObject(source, args) {");
            sb.Append(@"var ddlController = $find('" + ddlController.ClientID + @"');");
            sb.Append(@"var ddlIncontroller = $find('" + ddlIncontroller.ClientID + @"');");
            sb.Append(@"var outGrp = ddlController.get_value();");
            sb.Append(@"var inGrp = ddlIncontroller.get_value();");
            sb.Append(@"var ctx = args;");
            sb.Append(@"function ShowPicker(grp, target) {");
            sb.Append(@"    if (grp == '0') PopUpShowing('200', '500', 'DialogBrowse', 'false', 1, ctx, target);");
            sb.Append(@"    else if (grp == '2') PopUpShowing('200', '500', 'DialogMembersGroups', 'false', 1, ctx, target);");
            sb.Append(@"    else PopUpShowing('200', '500', 'DialogManagedObjects', 'false', 1, ctx, '2');");
            sb.Append(@"}");
            sb.Append(@"if (source.text == 'admin') ShowPicker(outGrp, '0');");
            sb.Append(@"if (source.text == 'managed') ShowPicker(inGrp, '1');");
            sb.Append(@"if (source.text == '" + spanBrowsefor.ClientID + @"') ShowPicker(outGrp, '0');");
            sb.Append(@"if (source.text == '" + spanDomainFor.ClientID + @"') ShowPicker(outGrp, '0');");
            sb.Append(@"if (source.text == '" + spanBrowsefor.ClientID + @"') ShowPicker(inGrp, '1');");
            sb.Append(@"if (source.text == '" + spanDomainFor.ClientID + @"') ShowPicker(inGrp, '1');}");
            // Keyed by UniqueID, so each instance of the control registers its own script block.
            ScriptManager.RegisterStartupScript(Page, typeof (Page), UniqueID, sb.ToString(), true);
        }

        public void SetSelectedObjects(string argument)
        {
            // Expects at least three "_x_"-separated parts: part 1 holds the identifiers and part
            // 2 picks the list. For "x_x_a;b_x_admin", identifiers a and b go to rlbAdmins. Any
            // value other than "admin" sends them to rlbManaged.
            var arguments = argument.Split(new[] {"_x_"}, StringSplitOptions.None);
            if (arguments[2].Equals("admin"))
            {
                SetListBoxItems(arguments[1], rlbAdmins);
            }
            else
            {
                SetListBoxItems(arguments[1], rlbManaged);
            }
        }

        protected void btbDomainFor_Click(object sender, EventArgs e)
        {
            var iumInterface = (IUserManagement)Session[UserPasswordSelfServiceCommon.SessionVariables.UserManagement];
            // Converts the session's RootContext distinguished name to an identifier and adds it
            // to the operators list. The combo is then reset to its first item.
            var domainDn = iumInterface.GetGuidFromDN(Session[UserPasswordSelfServiceCommon.SessionVariables.HelpDeskObject].ToString());
            SetListBoxItems(domainDn, rlbAdmins);
            ddlController.SelectedIndex = 0;
        }
    }
}
