/*
 * Lets an admin browse and filter directory security groups in a list box, then hands the selected
 * groups to the hosting page. On first load the list is filled with every group under the search
 * base kept in session, using the IUserManagement object also kept in session. The search button
 * does one of two things: it filters the items already shown by a case-insensitive substring of
 * their cn, or it asks IUserManagement for groups matching the typed display name. Each group
 * arrives as a dictionary that becomes a ListItem, with the cn as its text and the
 * distinguishedName as its value.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using ElreVan.Utilities;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserAccountManager.Admin
{
    public partial class SelectADGroups : System.Web.UI.UserControl
    {
        # region Events Handling

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
             // Loading only on the first request lets ViewState keep the list and the admin's
             // selections across postbacks; reloading each time would drop them.
             if (!this.Page.IsPostBack) 
             {
                 this.lbGroups.Items.Clear();
                 LoadAllGroupsInListBox(this.lbGroups);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        protected void ingBtnSearchFor_Click(object sender, ImageClickEventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // The radio list value is compared with the enum name, so the Objects option filters
            // the shown items locally while any other choice queries the directory.
            if (Constants.SearchingOption.Objects.ToString() == this.rbtSearchOption.SelectedValue)
            {
                ListItem[] listItem = SearchADObjects(this.lbGroups, tbSearchUG.Text);
                this.lbGroups.Items.Clear();
                this.lbGroups.Items.AddRange(listItem);
            }
            else
                this.SearchByDisplayName();
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        protected void imgBtnClearSearchFor_Click(object sender, ImageClickEventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // This empties the list as well as the box, and the list stays empty until Show All or
            // a display-name search fills it again.
            this.tbSearchUG.Text = string.Empty;
            this.lbGroups.Items.Clear();
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        protected void btnShowAll_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            LoadAllGroupsInListBox(this.lbGroups);
            this.tbSearchUG.Text = string.Empty;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        #endregion

        # region Private Methods

        private List<ListItem> GetListItemFromListOfDictionary(List<Dictionary<string, string>> input)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(input.Count);
            List<ListItem> listofliemItems = new List<ListItem>();

            foreach (Dictionary<string, string> dic in input)
            {
                // Every dictionary must hold both a cn and a distinguishedName key; if either is
                // missing, this throws KeyNotFoundException.
                ListItem litem = new ListItem(dic[Constants.UserAttributes.cn.ToString()], dic[Constants.UserAttributes.distinguishedName.ToString()]);
                listofliemItems.Add(litem);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(listofliemItems.Count);
            return listofliemItems;
        }

        private void LoadAllGroupsInListBox(ListBox listBox)
        {
            // Both session entries must be set before this control loads; a null search base
            // throws on ToString.
            System.Object _securityGroupOU2Search = Session["SecurityGroupOUSearchBase"];
            IUserManagement _iUserManagement = (IUserManagement)Session["IUserManagement"];
            SortedList slstALLGroups = new SortedList();

            foreach (ListItem grp in GetListItemFromListOfDictionary(_iUserManagement.GetAllSecurityGroupsDetails(_securityGroupOU2Search.ToString())))
            {
                // SortedList keeps the groups ordered by cn, and Add throws ArgumentException when
                // two groups share the same cn.
                slstALLGroups.Add(grp.Text, grp.Value);
            }
            listBox.Items.Clear();
            listBox.DataSource = slstALLGroups;
            listBox.DataTextField = "Key";
            listBox.DataValueField = "Value";
            listBox.DataBind();
        }

        private ListItem[] SearchADObjects(ListBox listBox, String objectToFind)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            List<ListItem> listofliemItems = new List<ListItem>();
            foreach (ListItem item in listBox.Items)
            {
                // Both sides are trimmed and lowercased, so a search for " admins " keeps "HR
                // Admins" and "IT Admins", and an empty search keeps every item. Only items
                // already in the list are searched, so each repeated search can only narrow the
                // result.
                if (item.Text.Trim().ToLower().Contains(objectToFind.Trim().ToLower()))
                    listofliemItems.Add(item);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(listofliemItems.Count);
            return listofliemItems.ToArray();
        }

        #endregion

        # region Public Methods

        /// <summary>
        /// Public so the hosting page can read the selection: each selected item is copied out with
        /// the cn as Text and the distinguishedName as Value.
        /// </summary>
        public ListItemCollection GetSelectedObjects()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            ListItemCollection listofliemItems = new ListItemCollection();
            foreach (ListItem item in this.lbGroups.Items)
            {
                if (item.Selected)
                    listofliemItems.Add(item);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(listofliemItems.Count);
            return listofliemItems;
        }

        private void SearchByDisplayName()
        {
            System.Object _securityGroupOU2Search = Session["SecurityGroupOUSearchBase"];
            IUserManagement _iUserManagement = (IUserManagement)Session["IUserManagement"];
            SortedList slstALLGroups = new SortedList();

            // The typed text is passed to the directory query untrimmed, and the result replaces
            // the list rather than filtering it.
            foreach (ListItem grp in GetListItemFromListOfDictionary(_iUserManagement.GetDisplayNameOfSecurityGroups(_securityGroupOU2Search.ToString(), tbSearchUG.Text)))
            {
                slstALLGroups.Add(grp.Text, grp.Value);
            }
            this.lbGroups.Items.Clear();
            this.lbGroups.DataSource = slstALLGroups;
            this.lbGroups.DataTextField = "Key";
            this.lbGroups.DataValueField = "Value";
            this.lbGroups.DataBind();
        }

        #endregion       
    }
}
