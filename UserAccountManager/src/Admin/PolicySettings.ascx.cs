/*
 * Abstract base for admin policy pages: on load it has the derived page register its startup
 * script, and derived pages move self-service policy settings into and out of their controls.
 */
using System;
using System.Web;
using System.Web.UI;
using UserPasswordSelfServiceCommon;

namespace UserAccountManager.Admin
{
    public abstract class PolicySettings : System.Web.UI.UserControl
    {
        /// <summary>
        /// Performs a simple initialization
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Runs before base.OnLoad, so the script is in place before any Load event handlers
            // run.
            LoadStartUpScript();
            base.OnLoad(e);
        }

        /// <summary>
        /// loads the StartUpScript
        /// </summary>
        protected abstract void LoadStartUpScript();

        public abstract void SetSelfServicePolicySettings(SelfServicePolicySettings settings);

        public abstract bool GetSelfServicePolicySettings(SelfServicePolicySettings selfServicePolicySettings, out string localResourceKey);
    }
}
