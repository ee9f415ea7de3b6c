/*
 * Turns a search box entry into a redirect. The referring page's path is stored in session. The
 * search text is sent URL-encoded either to the change-password page or, under the help-desk
 * folder, to the search result page, which is also given the current path as both caller and base
 * URL.
 */
namespace UserAccountManager
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class SearchUser : System.Web.UI.UserControl
    {
        protected TextBox tbSearch;
        protected ImageButton imgSearch;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void imgSearch_Click(object sender, ImageClickEventArgs e)
        {


            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();

            // Stores null when the browser sent no referrer.
            Session["ChangePwdReferrer"] = Request.UrlReferrer != null ? Request.UrlReferrer.AbsolutePath : null;
            
            // Server.UrlEncode turns "a b&c" into "a+b%26c", so the text cannot add further query
            // parameters.
            var RedirectTo = "ChangePassword.aspx?Username=" + Server.UrlEncode(tbSearch.Text);
            // The help-desk folder has no ChangePassword page: there the search result page lists
            // the matches and sends the one picked back to the page the search started from.
            if (Request.Url.AbsolutePath.ToLower().Contains(UserPasswordSelfServiceCommon.Constants.HELPDESK))
                RedirectTo = "~/SearchUserResult.aspx?" + UserPasswordSelfServiceCommon.Constants.UDP_SEARCH_USER + "=" + Server.UrlEncode(tbSearch.Text)
                    + "&" + UserPasswordSelfServiceCommon.Constants.QSCALLER_PAGE + "=" + Server.UrlEncode(Request.Url.AbsolutePath)
                    + "&" + UserPasswordSelfServiceCommon.Constants.UDP_BASEURL + "=" + Server.UrlEncode(Request.Url.AbsolutePath);

            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(RedirectTo);

            Response.Redirect(RedirectTo);
            }
	}
}
