/*
 * Page_Load guards the request, then formats two resource strings into the Info and InfoStep
 * labels. Redirect is called only from that guard and resets the session before sending the
 * visitor to the login page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ElreVanUserPasswordSelfServiceInterface;
using UserPasswordSelfServiceCommon;
using ElreVan.Utilities;
using ElreVan.Security;

namespace UserAccountManager.Admin
{
    public partial class PassThroughAuthentication : Basic
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(Request.Url.ToString());
            // Either check failing redirects, and Response.Redirect ends the response, so the
            // label setup below does not run.
            if (null == this.Request.UrlReferrer || null == Session[UserAccountManagerSessionKey.UserPasswordSelfService])
                Redirect();

            Header master = (Header)this.Master;
            master.SelectedPage = 9;

            //Set the text.
            this.Info.Text = string.Format(this.GetLocalResourceObject("PassThrougResource2.Text").ToString(), ConfigurationManager.PresentationWebSiteUrl, this.Request.PhysicalApplicationPath);
            this.InfoStep.Text = string.Format(this.GetLocalResourceObject("PassThrougResource6.Text").ToString(), ConfigurationManager.PresentationWebSiteAdminSiliImageLicense);
        }

        private void Redirect()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace("Redirect");
            Session.Clear();
            // Set after Session.Clear so the cleared session keeps only this return path;
            // PathAndQuery keeps any query string.
            Session["BasicRetUrl"] = Request.Url.PathAndQuery;
            if (Constants.isDebugEnabled) Tracer.LogExit("Redirect");
            Response.Redirect("Login.aspx");
        }
    }
}
