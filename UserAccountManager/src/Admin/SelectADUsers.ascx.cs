/*
 * Searches directory users or groups through the IUserManagement object kept in session and hands
 * the chosen accounts back to the parent window. On first load the query string fixes the object
 * type to search and, optionally, a permission type that also turns on multiple selection; hidden
 * fields keep both across postbacks. Each result keeps its whole semicolon-separated record as the
 * item value, while the shown text is the one field picked by the search option combo box. OK
 * returns the selection either as an encoded string passed to a parent script function or as a
 * dictionary in session.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ElreVan.Utilities;
using System.Collections.Generic;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Telerik.Web.UI;

namespace UserAccountManager.Admin
{
    public partial class SelectADUsers : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The parameter is read only on the first request, and later postbacks rely on the
            // hidden fields; without a parameter entry Split is called on null and throws.
            if (!this.Page.IsPostBack)
                Initialize(Request.QueryString["parameter"].Split(';').ToArray());
        }

        #region Private Methods

        private void Initialize(string[] arg)
        {
            HDPopUpType = arg[0];
            // A second segment, as in "AD_GROUP;X", stores X as the permission type and switches
            // to multiple selection; the first segment must be an ObjectType name because
            // LoadSearchResult parses it with Enum.Parse.
            if (arg.Count() > 1)
            {
                HDPermissionType = arg[1];
                this.lbUsers.SelectionMode = Telerik.Web.UI.ListBoxSelectionMode.Multiple;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Write-only, since the popup type is read back straight from hdPopUpType; setting it also
        /// swaps the search label text and shows the groups button only for AD_GROUP.
        /// </summary>
        public string HDPopUpType
        {
            set
            {
                hdPopUpType.Value = value;

                if (hdPopUpType.Value == ObjectType.Group.ToString())
                {
                    btnAllGroups.Visible = true;
                    lbSearchUsersBy.Text = GetLocalResourceObject("lbSearchGroupsBy").ToString();
                }
                else
                {
                    lbSearchUsersBy.Text = GetLocalResourceObject("lbSearchUsersBy").ToString();
                    btnAllGroups.Visible = false;
                }
            }
        }

        public string HDPermissionType
        {
            get
            {
                return hdPermissionType.Value;
            }
            set
            {
                hdPermissionType.Value = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Resetting the combo box to index 0 makes later results show field 0 of each record.
        /// </summary>
        public void RefreshUserControl()
        {
            this.lbUsers.Items.Clear();
            this.tbSearchUser.Text = string.Empty;
            this.rcbSearchOption.SelectedIndex = 0;
        }

        //Fired when the search {LookFor} image button is clicked
        protected void ingBtnSearchFor_Click(object sender, ImageClickEventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // An empty search box runs no search and keeps the current results.
            if (!string.IsNullOrEmpty(this.tbSearchUser.Text))
                LoadSearchResult();

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        //Fired when the clear out (X)the search text box image button is clicked
        protected void imgBtnClearSearchFor_Click(object sender, ImageClickEventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            this.tbSearchUser.Text = string.Empty;
            this.lbUsers.Items.Clear();

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        //GET SELECTED VALUES AS A DICTIONARY AD
        public Dictionary<string, string> GetSelectedObjectsAsDic()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // Keys are the displayed texts, so which field they hold depends on the search option
            // at OK time, and values are field 2 of each record; if two selected items show the
            // same text, only the first is kept.
            Dictionary<string, string> selectedObject = new Dictionary<string, string>();
            string objSearchResKey = string.Empty;
            string objSearchResValue = string.Empty;

            //Loop through all and get the selected items
            foreach (int temp in lbUsers.GetSelectedIndices())
            {
                //KEY_VALUE pair: samaccountname, email address
                objSearchResKey = lbUsers.Items[temp].Text;
                objSearchResValue = lbUsers.Items[temp].Value.Split(';')[2];

                if (!selectedObject.ContainsKey(objSearchResKey))
                    selectedObject.Add(objSearchResKey, objSearchResValue);
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit(selectedObject.Count);

            return selectedObject;
        }

        //GET SELECTED VALUES AS A SELIMICOLON SEPERATED STRING
        public string GetSelectedObjectsAsString()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            string objSearchResKey = string.Empty;
            string objSearchResValue = string.Empty;
            string concatedString = string.Empty;

            //Loop through all and get the selected items. 
            foreach (int temp in lbUsers.GetSelectedIndices())
            {
                //This is to by-pass the semicolon inserter. This happens only for the first time.
                if (string.IsNullOrEmpty(objSearchResKey) && string.IsNullOrEmpty(objSearchResValue))
                {
                    //KEY_VALUE pair: samaccountname, email address
                    objSearchResKey = lbUsers.Items[temp].Text;
                    objSearchResValue = lbUsers.Items[temp].Value.Split(';')[2];
                }
                else
                {
                    //KEY_VALUE pair: samaccountnames, email adresses
                    objSearchResKey = objSearchResKey + ";" + lbUsers.Items[temp].Text;
                    objSearchResValue = objSearchResValue + ";" + lbUsers.Items[temp].Value.Split(';')[2];
                }
            }

            // Example: items shown as a and b, with field 2 values ea and eb and permission type
            // P, give "a;b[Keys]ea;eb[Values]P"; with nothing selected the result is
            // "[Keys][Values]P".
            concatedString = objSearchResKey + "[Keys]" + objSearchResValue + "[Values]" + this.HDPermissionType;

            if (Constants.isDebugEnabled)
                Tracer.LogExit(objSearchResKey, objSearchResValue);

            return concatedString;
        }

        #endregion

        #region Private Methods
        //Searches based on the filters set and populates the listbox
        private void LoadSearchResult()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(rcbSearchOption.SelectedValue);

            // Relies on session values set elsewhere: the IUserManagement object under "Object"
            // and the first SID, which are passed to the search together with the parsed popup
            // type.
            IUserManagement objIUM = (IUserManagement)Session[Constants.AUTHENTICATION_SERVICE_INSTANCE];

            this.lbUsers.Items.Clear();

            string[] tempSearchResults = objIUM.GetUsersOrGroupsBySearch(tbSearchUser.Text, Session[SessionItems.FirstSID.ToString()].ToString(), (ObjectType)Enum.Parse(typeof(ObjectType), hdPopUpType.Value));

            foreach (string temp in tempSearchResults)
            {
                // A record with fewer fields than the chosen index shows field 0 instead of being
                // left out of the list.
                try
                {
                    string[] tempArr = temp.Split(';');

                    RadListBoxItem rdressult = new RadListBoxItem();
                    rdressult.Value = temp;
                    // The combo box index picks the field to show, so index 1 on "u1;User One;..."
                    // shows User One; an empty field falls back to field 0.
                    rdressult.Text = tempArr.Length > rcbSearchOption.SelectedIndex ? tempArr[rcbSearchOption.SelectedIndex] : tempArr[0];

                    if (string.IsNullOrEmpty(rdressult.Text))
                        rdressult.Text = tempArr[0];

                    this.lbUsers.Items.Add(rdressult);
                }
                catch
                { }
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit(lbUsers.Items.Count);
        }

        //Stritches the search result items based on the search option and populates the listbox - DOES NOT QUERY AD
        private void ToggleSearchType()
        {
            // Relabels the existing items from their stored records without searching again, with
            // the same field choice and field 0 fallback as LoadSearchResult.
            foreach (RadListBoxItem acc in lbUsers.Items)
            {
                //Array[0] --> sAMAccountName
                //Array[1] --> DisplayName
                //Array[2] --> Email
                //Array[3] --> GroupName
                //Array[4] --> empID only for users

                string[] fields = acc.Value.Split(';');
                acc.Text = fields.Length > rcbSearchOption.SelectedIndex ? fields[rcbSearchOption.SelectedIndex] : fields[0];

                if (string.IsNullOrEmpty(acc.Text))
                    acc.Text = acc.Value.Split(';')[0];
            }
        }
        #endregion

        protected void rcbSearchOption_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(e.Value);

            this.ToggleSearchType();

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        //Gets just the groups from AD
        protected void btnAllGroups_Click(object sender, EventArgs e)
        {
            // Runs the search with an empty term for the current popup type; the button is visible
            // only when that type is AD_GROUP.
            tbSearchUser.Text = string.Empty;
            this.LoadSearchResult();
        }

        public void SetListBoxSelectingMode()
        {
            // Overrides the multiple selection that Initialize sets when a permission type is
            // given.
            this.lbUsers.SelectionMode = Telerik.Web.UI.ListBoxSelectionMode.Single;
        }

        protected void btnUserOK_Click(object sender, EventArgs e)
        {
            // With a permission type the selection string is JavaScript-encoded before being
            // placed in the single-quoted argument to the parent's returnOKMsgWithPermissionType,
            // so quotes in names cannot end the literal.
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            //method from callingpage is fired with the selected user/group object
            if (!string.IsNullOrEmpty(HDPermissionType))
                RadAjaxManager.GetCurrent(this.Page).ResponseScripts.Add("javascript:parent.window.returnOKMsgWithPermissionType('" + HttpUtility.JavaScriptStringEncode(this.GetSelectedObjectsAsString()) + "');");
            else
            {
                // Without a permission type the parent reads the dictionary from session under
                // "selectedObjDic" and its CallHideMethod is invoked; when the page has no
                // RadAjaxManager the literal text null is written to the response instead.
                Session["selectedObjDic"] = GetSelectedObjectsAsDic();
                if (RadAjaxManager.GetCurrent(this.Page) == null)
                    this.Response.Write("null");
                else
                    RadAjaxManager.GetCurrent(this.Page).ResponseScripts.Add("javascript:parent.CallHideMethod();");
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
    }
}
