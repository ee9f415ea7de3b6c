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

            Session["ChangePwdReferrer"] = Request.UrlReferrer.AbsolutePath;
            
            var RedirectTo = "ChangePassword.aspx?Username=" + tbSearch.Text;

            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(RedirectTo);

            Response.Redirect(RedirectTo);
            }
	}
}
