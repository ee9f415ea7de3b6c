/*
 * Shows the licence-expired notice: on load the page fills Label2 with the LicenseText entry from
 * its local resources, and wraps the work in entry and exit trace calls when debug tracing is on.
 * A private helper turns a ServiceCodes value into message text from the global Resource file.
 */
using System;
using System.Web;
using ElreVan.Utilities;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Telerik.Web;
using Telerik.Web.UI;
using System.Data.SqlClient;
using System.Web.Services;

namespace UserAccountManager
{
    public partial class LicenseExpired : Web
    {
        #region Events

        /// <summary>
        /// Method to perform intial page loading.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if(Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.ToString());
            UserPasswordSelfServiceInterface.IUserManagement manager = (UserPasswordSelfServiceInterface.IUserManagement)Session["UpDatapage"];
            // The text comes from the page's local resource file, not from markup, so it follows
            // the culture of the request.
            Label2.Text = GetLocalResourceObject("LicenseText").ToString();
            string method = Request.QueryString["source"];
            if (Constants.isDebugEnabled)
                Tracer.LogExit(Request.Url.ToString());
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method to get resources to display error messages
        /// </summary>
        /// <param name="message"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        private string GetResources(object message, ServiceCodes code)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            string text = string.Empty;
            // Success returns an empty string. Duplicate and NotFound look up the key named by
            // their Description counterparts. Any other code uses its own enum name as the key, so
            // a code named X reads the Resource entry X.
            if (code != ServiceCodes.Success)
            {
                if (code == ServiceCodes.Duplicate)
                    text = GetGlobalResourceObject("Resource", ServiceCodes.DuplicateDescription.ToString()).ToString();
                else if (code == ServiceCodes.NotFound)
                    text = GetGlobalResourceObject("Resource", ServiceCodes.NotFoundDescription.ToString()).ToString();
                else
                    text = GetGlobalResourceObject("Resource", code.ToString()).ToString();
            }
            // The exit trace records the text that was resolved, which is empty for Success.
            if (Constants.isDebugEnabled)
                Tracer.LogExit(text);
            return text;
        }

        #endregion
    }
}
