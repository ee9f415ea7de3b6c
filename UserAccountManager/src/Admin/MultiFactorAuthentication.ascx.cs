/*
 * Shows the password reset methods from the policy settings as a checkable list, with a choice
 * between requiring the checked methods or any N of them. SetSelfServicePolicySettings fills the
 * list, the radio buttons and the count box from a settings object, and
 * GetSelfServicePolicySettings writes them back into one. Page_Load and the set method both add
 * list items and skip methods already present, so calling both never duplicates an entry.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using Telerik.Web.UI;

using UserPasswordSelfServiceCommon;

namespace UserAccountManager.Admin
{
    public partial class MultiFactorAuthentication : PolicySettings
    {
        /// <summary>
        /// Page Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The session must hold a SelfServicePolicySettings; otherwise the as cast gives null
            // and the loop throws.
            SelfServicePolicySettings policies = Session[UMResource.U_PWD_POLICY_SETTINGS] as SelfServicePolicySettings;
            foreach (KeyValuePair<PasswordResetMethods, Boolean> item in policies.OrderedResetFeatures)
            {
                if (rlbMethods.FindItemByValue(item.Key.ToString()) == null)// no need to add to multifactor
                {
                    RadListBoxItem boxItem = new RadListBoxItem();
                    boxItem.Text = GetLocalResourceObject(item.Key.ToString()).ToString();
                    boxItem.Value = item.Key.ToString();
                    // The item's checked state mirrors whether the method is enabled in the
                    // settings.
                    boxItem.Checked = item.Value;
                    rlbMethods.Items.Add(boxItem);
                }
            }

        }
        /// <summary>
        /// Loading when controls in OnPreRender
        /// </summary>
        protected override void LoadStartUpScript()
        {
            
        }
        /// <summary>
        /// Set method is to Set Policy Settings from form
        /// </summary>
        /// <param name="settings">Application Object to show on the form</param>
        public override void SetSelfServicePolicySettings(SelfServicePolicySettings settings)
        {
            // The count box is limited to 1 through the number of known methods, so four methods
            // allow values from 1 to 4.
            rntbNoOfMethods.MaxValue = settings.OrderedResetFeatures.Count;
            rntbNoOfMethods.MinValue = 1;
            foreach (KeyValuePair<PasswordResetMethods, Boolean> item in settings.OrderedResetFeatures)
            {
                if (rlbMethods.FindItemByValue(item.Key.ToString()) == null)// no need to add to multifactor
                {
                    RadListBoxItem boxItem = new RadListBoxItem();
                    boxItem.Text = GetLocalResourceObject(item.Key.ToString()).ToString();
                    boxItem.Value = item.Key.ToString();
                    boxItem.Checked = item.Value;
                    rlbMethods.Items.Add(boxItem);
                }
            }

            // Both radio buttons are set from the one flag, as opposites.
            rbAnyNMethods.Checked = !settings.EnableSelectedPasswordResetMethods;
            rbSelectedMethods.Checked = settings.EnableSelectedPasswordResetMethods;
            rntbNoOfMethods.Text = settings.NoOfResetMethods.ToString();
        }

        /// <summary>
        /// Get method is to Get Policy Settings from form
        /// </summary>
        /// <param name="selfServicePolicySettings">Application Object to fill</param>
        /// <param name="localResourceKey">if there are errors this will have errors - out parameter</param>
        /// <returns>true on Success otherwise false</returns>
        public override bool GetSelfServicePolicySettings(SelfServicePolicySettings selfServicePolicySettings, out string localResourceKey)
        {
            localResourceKey = string.Empty;
            // Unparsable text, such as an empty box, falls back to requiring one method.
            if (!int.TryParse(rntbNoOfMethods.Text, out selfServicePolicySettings.NoOfResetMethods))
            {
                selfServicePolicySettings.NoOfResetMethods = 1;
            }
            selfServicePolicySettings.EnableSelectedPasswordResetMethods = rbSelectedMethods.Checked;
            // The method map is cleared and rebuilt by visiting the list items from top to bottom,
            // keeping each item's checked state.
            selfServicePolicySettings.OrderedResetFeatures.Clear();
            foreach (RadListBoxItem item in rlbMethods.Items)
            {
                // Item values are the enum names written by the set method, so the
                // case-insensitive parse matches them back.
                selfServicePolicySettings.OrderedResetFeatures[(PasswordResetMethods)Enum.Parse(typeof(PasswordResetMethods), item.Value, true)] = item.Checked;
            }
            // No error key is ever set, and the method always reports success.
            return true;
        }
    }
}
