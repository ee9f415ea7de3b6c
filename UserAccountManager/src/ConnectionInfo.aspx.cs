/*
 * Shows a fixed information text built from this page's local resources, including the
 * application's physical root path.
 */
using System;
using ElreVan.Utilities;
using UserPasswordSelfServiceCommon;

namespace UserAccountManager
{
    /// <summary>
    /// Provides connection information about provider
    /// </summary>
    /// <seealso cref="System.Web.UI.Page" />
    /// <seealso cref="UserAccountManager.Basic" />
    /// <seealso cref="UserPasswordSelfServiceCommon" />
    public partial class ConnectionInfo : Basic
    {
        #region Protected Methods
        /// <summary>
        /// Raises the <see cref="E:Load" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // Four resource strings are joined with Environment.NewLine in the Info label; only
            // UARootDirectory receives an argument, Request.PhysicalApplicationPath, and the other
            // three pass through string.Format with no arguments.
            Info.Text = string.Format(GetLocalResourceObject("InfoTitle").ToString());
            Info.Text += System.Environment.NewLine;
            Info.Text += string.Format(GetLocalResourceObject("UIDirectory").ToString());
            Info.Text += System.Environment.NewLine;
            Info.Text += string.Format(GetLocalResourceObject("UARootDirectory").ToString(), Request.PhysicalApplicationPath);
            Info.Text += System.Environment.NewLine;
            Info.Text += string.Format(GetLocalResourceObject("LogInfo").ToString());
            // The finished label is then placed into the table cell named text.
            text.Controls.Add(Info);

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        #endregion
    }
}
