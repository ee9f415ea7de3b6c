/*
 * Lets an admin find directory users: a search click gets every user name from the user-management
 * object held in session, keeps those containing the typed text regardless of case, and lists
 * them. Host pages can also fill the list directly and read the pick back through the
 * selected-item property. Every search or load empties the list first.
 */
namespace UserAccountManager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using UserPasswordSelfServiceInterface;
    using UserPasswordSelfServiceCommon;
    using ElreVan.Utilities;

    public partial class SeachObjectUserControl : System.Web.UI.UserControl
    {
        /// <summary>
        /// Returns null when nothing in the list box is selected.
        /// </summary>
        public ListItem GetSeletedObject
        {
            get
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log(lbVals.SelectedValue);
                return lbVals.SelectedItem;
            }
        }

        #region Page loading or preloading

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Loads the given values into the list
        /// </summary>
        /// <param name="dict">Values keyed by their item value</param>
        public void LoadObjects(Dictionary<string, string> dict)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(dict);
            // Each pair shows its Value as text and keeps its Key as the item value.
            lbVals.Items.Clear();
            foreach (KeyValuePair<string, string> user in dict)
                lbVals.Items.Add(new ListItem(user.Value, user.Key));

            if (Constants.isDebugEnabled)
                Tracer.LogExit(lbVals.Items.Count);
        }

        public void LoadObjects(List<string> users)
        {
            
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(users.Count);
            lbVals.Items.Clear();
            foreach (String user in users)
                lbVals.Items.Add(user);

            if (Constants.isDebugEnabled)
                Tracer.LogExit(lbVals.Items.Count);
        }
        #endregion

        #region Button click

        protected void imgSearch_Click(object sender, ImageClickEventArgs e)
        {
            lbVals.Items.Clear();
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(tbValtoSearch.Text);
            // Empty search text leaves the list empty, because it was cleared above.
            if (!String.IsNullOrEmpty(tbValtoSearch.Text))
            {
                // Needs earlier code to have stored an object under "ClassDef" and an install path
                // under "ssinstallpath" in session; if either is missing, a NullReferenceException
                // follows.
                IUserManagement userManager = (IUserManagement)Session["UserManagementInterface"];
                
                List<String> users = userManager.GetAllUsersArray(Session["ScopeDN"].ToString());
              
                foreach (String user in users)
                {
                    // Lowercasing both sides makes the match ignore case, so searching "ann" keeps
                    // "JoAnn"; each match is added with the same string as both text and value.
                    if (user.ToLower().Contains(tbValtoSearch.Text.ToLower()))
                        lbVals.Items.Add(user);
                }
                if (Constants.isDebugEnabled)
                    Tracer.Log(users.Count.ToString());
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        #endregion
    }
}
