/*
 * Shows a checkbox list of languages and, when opened for adding, checks those already kept in
 * session; on OK it passes the checked language names to a script function in the parent window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telerik.Web.UI;
using System.Data.SqlClient;

namespace UserAccountManager.Admin
{
    public partial class LanguageSettings1 : System.Web.UI.UserControl
    {
        # region Events Handling

        protected void Page_Load(object sender, EventArgs e)
        {
            // Pre-checking happens only when the ButtonClick query value equals the AddNew name;
            // otherwise the boxes are left as they are.
            if (String.Equals("AddNew", Request.QueryString["ButtonClick"]))
            {
                Initialize();
            }
        }

        private void Initialize()
        {
            IList<string> langMenus = (List<string>)Session["AvailableLanguages"];
            if (null != langMenus)
            {
                foreach (ListItem item in this.cblLanguages.Items)
                {
                    // Matching is on the item's display text, not its value.
                    if (langMenus.Contains(item.Text))
                    {
                        item.Selected = true;
                    }
                }
            }
        }

        protected void btLangOK_Click(object sender, EventArgs e)
        {
            string strRadAlert = "";
            // Get the selected languages from Checkboxlist
            foreach (ListItem item in cblLanguages.Items)
            {
                if (item.Selected)
                {
                    // Each name gets a leading semicolon, so English and French give
                    // ";English;French", and no selection gives an empty string.
                    strRadAlert = strRadAlert + ";" + item.Text;
                }
            }
            // Complete the client side function call with selected Languages from the Checkboxlist
            RadAjaxManager.GetCurrent(this.Page).ResponseScripts.Add(@"Parent.CloseLanguageWindowJS('" + strRadAlert + @"');");
        }
        #endregion
    }
}
