/*
 * Shows a localised notice for a disabled feature. The UI culture comes from the session language,
 * and the feature name is read from the query string and inserted HTML-encoded into a resource
 * format string.
 */
namespace UserAccountManager
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class FeaturesDisabled : Basic
    {
        protected HtmlGenericControl PanelDiv;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected HtmlTableCell text;
        protected Label lblPageTitle;
        protected Label Info;

        protected void Page_Load(object sender, EventArgs e)
        {
            Page.UICulture = Session["Language"].ToString();
            string DisabledFeature = Request.QueryString[UserPasswordSelfServiceCommon.Constants.DisabledFeature].ToString();
            Info.Text = string.Format(GetLocalResourceObject("VisualAccountManagementInfoResource1.Text").ToString(), HttpUtility.HtmlEncode(DisabledFeature));
        }
    }
}
