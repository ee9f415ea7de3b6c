/*
 * Moves the security-question policy between a SelfServicePolicySettings object and this control's
 * three numeric text boxes and one checkbox. SetSelfServicePolicySettings fills the controls,
 * GetSelfServicePolicySettings writes them back into the same object, and ResetAllValues blanks
 * the numbers and checks the checkbox.
 */
using System;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using ElreVan.Utilities;
using UserPasswordSelfServiceCommon;


namespace UserAccountManager.Admin
{
    /// <summary>
    /// QuestionAnswerSettings Class
    /// </summary>
    public partial class QuestionAnswerSettings : PolicySettings
    {

        /// <summary>
        /// Page Load Event Handler
        /// </summary>
        #region Page_Load
        /// <summary>
        /// Page load event handler
        /// </summary>
        /// <param name="sender">The page object</param>
        /// <param name="e">The event argument</param>
        protected void Page_Load( object sender, EventArgs e )
        {
        }
        #endregion

        /// <summary>
        /// Set the self-service policy settings
        /// </summary>
        /// <param name="selfServiceSettings">A reference to class containing all the self-service policy settings</param>
        #region SetSelfServicePolicySettings
        public override void SetSelfServicePolicySettings( SelfServicePolicySettings selfServiceSettings )
        {
            if ( Constants.isDebugEnabled )
                Tracer.LogEntrace();

            // The integer settings are shown as their decimal text.
            tbNoOfCustomQns.Text = selfServiceSettings.noOfCustomQuestions.ToString(); ;
            tbNoOfQns.Text = selfServiceSettings.noOfQuestions.ToString();

            cbAllowSameAns.Checked = selfServiceSettings.allowSameAnswers;
            tbMinAnsLength.Text = selfServiceSettings.customQuestionMinAnsLength.ToString();

            if ( Constants.isDebugEnabled )
                Tracer.LogExit();
        }
        #endregion
        /// <summary>
        /// Returns the raw box text without parsing, so it can be empty after ResetAllValues.
        /// </summary>
        public string NoOfQuestions
        {
            get
            {
                return tbNoOfQns.Text;
            }
        }

        #region GetSelfServicePolicySettings
        /// <summary>
        /// Gets the self-service policy settings
        /// </summary>
        /// <param name="selfServiceSettings">A reference to the class variable that contains the flags for the settings</param>
        /// <param name="localResourceKey">The local resource code for the message that is displayed to the user if there  is a problem processing the settings</param>
        /// <returns>Whether the method successfully processed the settings or not</returns>
        public override bool GetSelfServicePolicySettings( SelfServicePolicySettings selfServiceSettings, out string localResourceKey )
        {
            if ( Constants.isDebugEnabled )
                Tracer.LogEntrace();

            // retVal is set to false, and localResourceKey to InvalidNumber, when a numeric field
            // cannot be parsed.
            bool retVal = true;

            localResourceKey = string.Empty;

            // The checkbox is always copied, even when the numeric fields below fail to parse.
            selfServiceSettings.allowSameAnswers = cbAllowSameAns.Checked;

            // Each parse has its own try block, so one empty or unparsable box leaves only that
            // setting at its earlier value while the others are still read. For example, after
            // ResetAllValues, int.Parse("") throws and noOfQuestions is kept as it was.
            try
            {
                selfServiceSettings.noOfQuestions = int.Parse( tbNoOfQns.Text );
            }
            catch
            {
                retVal = false;
                localResourceKey = ServiceCodes.InvalidNumber.ToString();
            }

            try
            {
                selfServiceSettings.noOfCustomQuestions = int.Parse( tbNoOfCustomQns.Text );
            }
            catch
            {
                retVal = false;
                localResourceKey = ServiceCodes.InvalidNumber.ToString();
            }

            try
            {
                selfServiceSettings.customQuestionMinAnsLength = int.Parse( tbMinAnsLength.Text );
            }
            catch
            {
                retVal = false;
                localResourceKey = ServiceCodes.InvalidNumber.ToString();
            }

            if ( Constants.isDebugEnabled )
                Tracer.LogExit( retVal );

            return retVal;
        }
        #endregion

        #region ResetAllValues
        /// <summary>
        /// Reset all the question and answer settings to their default values.
        /// </summary>
        public void ResetAllValues()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // The number boxes are cleared to empty text rather than set to numbers. Combined with
            // GetSelfServicePolicySettings, a reset followed by a save changes only
            // allowSameAnswers, which becomes true.
            tbNoOfCustomQns.Text = string.Empty;
            tbNoOfQns.Text = string.Empty;
            tbMinAnsLength.Text = string.Empty;
            cbAllowSameAns.Checked = true;

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        #endregion ResetAllValues

        #region LoadStartUpScript
        /// <summary>
        /// Load back/next/cancel script
        /// </summary>
        protected override void LoadStartUpScript()
        {
        }
        #endregion LoadStartUpScript
    }
}
