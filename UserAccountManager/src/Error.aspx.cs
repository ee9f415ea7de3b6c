/*
 * Shows the exception stored in session under ErrorException, together with the failing page name
 * taken from the query string, and HTML-encodes each value before it goes into a label.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using UserPasswordSelfServiceCommon;
using ElreVan.Utilities;

namespace UserAccountManager
{
	public partial class Error : System.Web.UI.Page
	{
		protected void Page_Load(object sender, EventArgs e)
		{
            if (Constants.isDebugEnabled) Tracer.LogEntrace(Request.Url.ToString());

            // With no exception in session, the labels keep their markup text, and the exit trace
            // logs that text.
            if (Session["ErrorException"] != null)
            {
                Exception ex = (Exception)Session["ErrorException"];
                lblMessage.Text = HttpUtility.HtmlEncode(ex.Message);
                lblStack.Text = HttpUtility.HtmlEncode(ex.StackTrace);
                lblErrorPage.Text = HttpUtility.HtmlEncode(Request.QueryString["PageName"]);
            }

            if (Constants.isDebugEnabled) Tracer.LogExit(lblMessage.Text, Request.Url.ToString());
        }
    }
}
