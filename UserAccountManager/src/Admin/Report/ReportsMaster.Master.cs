/*
 * Master page for the report pages. On a first GET it shows or hides the second report tab
 * depending on whether the session's feature-license dictionary contains Unified. Content pages
 * select a tab through SelectedPage, which also sets the enclosing Header master's selection.
 */
using System;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;

using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Telerik.Web.UI;
using ElreVan.Utilities;

namespace UserAccountManager.Admin.Report
{
    public partial class ReportsMaster : System.Web.UI.MasterPage
    {
        /// <summary>
        /// Hides the base Master property and returns it cast to Header, so SelectedPage below can
        /// use Header's members.
        /// </summary>
        public new Header Master
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Header)base.Master; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {
           if (!this.Page.IsPostBack)
                ValidateLicense();                    
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ValidateLicense()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            Dictionary<LicenseFeatureTypes, LicenseStatus> featuredLicenses =
                    (Dictionary<LicenseFeatureTypes, LicenseStatus>)this.Session[ServerSideConstants.FeatureLicenses];

            // With no dictionary in session, the tab keeps the visibility declared in markup.
            if (featuredLicenses != null)
                rtsMenu.Tabs[1].Visible = featuredLicenses.ContainsKey(LicenseFeatureTypes.Unified);

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        public int SelectedPage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // value indexes rtsMenu.Tabs directly, so an index outside the tab count throws.
                // The outer Header master is always set to 5, whichever report tab is chosen.
                rtsMenu.Tabs[value].Selected = true;
                Master.SelectedPage = 5; ;
            }
        }
    }
}
