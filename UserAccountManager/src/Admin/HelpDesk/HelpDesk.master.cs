/*
 * Nested master page for the admin help-desk section, placed inside a Header master. Content pages
 * set SelectedPage, which selects a tab in rtsMenu and also marks the admin-options entry as
 * selected in the outer master.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using UserPasswordSelfServiceInterface;
using UserPasswordSelfServiceCommon;
using ElreVan.Utilities;
using System.Collections.Generic;
namespace UserAccountManager.Admin.HelpDesk
{
    /// <summary>
    /// Logic behind the master page of the admin tool.
    /// </summary>
    public partial class HelpDesk : System.Web.UI.MasterPage
    {
        #region links to help desk
        Dictionary<int, System.Web.UI.WebControls.HyperLink> helpDeskLinks = new Dictionary<int, HyperLink>();
        #endregion

        #region Events
        #region Page load
        /// <summary>
        /// Page load event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.ToString());


            if (Constants.isDebugEnabled)
                Tracer.LogExit(Request.Url.ToString());
        }
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// Selected page property.
        /// </summary>
        public int SelectedPage
        {
            set
            {
                // The value is the zero-based index of the tab in rtsMenu.
                rtsMenu.Tabs[value].Selected = true;
                // Keeps the outer Header master's menu on ADMIN_OPT whichever tab is chosen.
                Master.SelectedPage = (int)UserPasswordSelfServiceCommon.LeftSelectedPage.ADMIN_OPT; 
            }
        }
        #endregion

        #region properities
        public Header Master
        {
            get
            {
                // Casts the base master, so this page works only when its parent master is a
                // Header.
                return (Header)base.Master;
            }
        }
        #endregion
    }
}
