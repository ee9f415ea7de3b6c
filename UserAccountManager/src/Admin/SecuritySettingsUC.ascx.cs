/*
 * Maps the self-service security policy between a SelfServicePolicySettings object and this
 * panel's controls: lockout threshold and duration, captcha noise, warping and length, and the
 * show-password, case-insensitive-answer and audio-captcha flags. SetSelfServicePolicySettings
 * pushes stored values into the controls through small Set helpers. GetSelfServicePolicySettings
 * reads them back through matching Get helpers, which parse or pick each value and fall back to a
 * default when that fails. ResetAllValues restores defaults for the numeric and combo fields.
 * LoadStartUpScript registers browser functions that limit digit entry and enable or disable
 * dependent captcha controls as the user edits.
 */
#region Using Directives

using System;
using System.Linq;
using System.Text;
using UserPasswordSelfServiceCommon;
using ElreVan.Utilities;
using UserPasswordSelfServiceInterface;
using UserAccountManager.Enums;
using UserAccountManager.App_GlobalResources;
using System.Web.UI;

#endregion

namespace UserAccountManager.Admin
{
    /// <summary>
    /// This class handles all functionalities related to Password Policy tab.
    /// </summary>
    public partial class SecuritySettingsUC : PolicySettings
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #region EnrollmentLockCount

        /// <summary>
        /// This method gets the Enrollment lock count.
        /// </summary>
        /// <returns>returns the lock count for enrollment</returns>
        private int GetEnrollmentLockCount()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // Fallback of 3 is returned when the text cannot be parsed; it matches the "3" that
            // ResetAllValues writes into this box.
            int EnrollmentLockCount = 3;

            try
            {
                // Convert.ToInt32 throws FormatException for text such as "abc" or an empty box,
                // and OverflowException for values past int.MaxValue; either is caught below, so
                // the caller never sees an exception and just gets the fallback.
                EnrollmentLockCount = Convert.ToInt32(tbNoOfIncorrectAns.Text);
            }
            catch (Exception ex)
            {
                // The failure is only traced when debugging is on; otherwise it passes silently
                // and the default stands.
                if (Constants.isDebugEnabled) Tracer.LogException(ex);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(EnrollmentLockCount);
            return EnrollmentLockCount;
        }

        /// <summary>
        /// This method set the EnrollmentLockCount.
        /// </summary>
        /// <param name="data">Enrollment lock count as string</param>
        private void SetEnrollmentLockCount(string data)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(data);
            tbNoOfIncorrectAns.Text = data;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        #endregion

        #region LockOutTime
        /// <summary>
        /// This method gets the user account lock out time in terms of minute(s).
        /// </summary>
        /// <returns>User account lock out time in terms of minute(s)</returns>
        private int GetLockOutTime()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // Fallback of 10 minutes is returned when the text cannot be parsed; it matches the
            // "10" that ResetAllValues writes into this box.
            int LockOutTimeInMins = 10;

            try
            {
                LockOutTimeInMins = Convert.ToInt32(tbLockOutMins.Text);
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(ex);
            }

            if (Constants.isDebugEnabled) Tracer.LogExit(LockOutTimeInMins);
            return LockOutTimeInMins;
        }

        /// <summary>
        /// This method set the user account lock out time.
        /// </summary>
        /// <param name="data">LockOutTime as string</param>
        private void SetLockOutTime(string data)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(data);
            tbLockOutMins.Text = data;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        #endregion

        #region CharecterLength

        /// <summary>
        /// Get character length for captcha
        /// </summary>
        /// <returns></returns>
        private int GetCharecterLength()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // Fallback of 4 characters, matching the "4" written by ResetAllValues.
            int charlength = 4;

            try
            {
                // The browser script in LoadStartUpScript lets only digit keys into this box and
                // stops typing once it holds two characters, so a parse failure mostly comes from
                // an empty box or from text set on the server.
                charlength = Convert.ToInt32(tbLengthText.Text);
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(ex);
            }

            if (Constants.isDebugEnabled) Tracer.LogExit(charlength);
            return charlength;
        }


        /// <summary>
        /// Set charecter length for captcha
        /// </summary>
        /// <param name="data">length exists</param>
        private void SetCharacterLength(string data)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(data);
            tbLengthText.Text = data;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        #endregion

        #region BackgroundNoise

        /// <summary>
        /// Get backgroundnoise
        /// </summary>
        /// <returns>backgroundnoise</returns>
        private string GetBackgroundNoise()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // An empty string is returned if reading SelectedValue throws, so the stored setting
            // can end up empty.
            string backgroundNoise = string.Empty;

            try
            {
                // Reads the value of the selected combo item, while ResetAllValues and the client
                // script work with the combo's Text instead.
                backgroundNoise = ddlBacknoise.SelectedValue;
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(ex);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(backgroundNoise);
            return backgroundNoise;
        }

        /// <summary>
        /// Set backgroundnoise
        /// </summary>
        /// <param name="data">backgroundnoise</param>
        private void SetBackgroundNoise(string data)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(data);
            // The stored value is written as is; nothing here checks that it matches an item in
            // the combo.
            ddlBacknoise.SelectedValue = data;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        #endregion

        #region LineNoise

        /// <summary>
        /// Get line noise
        /// </summary>
        /// <returns>linenoise</returns>
        private string GetLineNoise()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            string lineNoise = string.Empty;

            try
            {
                // Same pattern as GetBackgroundNoise: the selected value, or an empty string if
                // reading it throws.
                lineNoise = ddlLineNoise.SelectedValue;
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(ex);
            }

            if (Constants.isDebugEnabled) Tracer.LogExit(lineNoise);
            return lineNoise;
        }

        /// <summary>
        /// set line noise
        /// </summary>
        /// <param name="data">linenoise</param>
        private void SetLineNoise(string data)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(data);
            ddlLineNoise.SelectedValue = data;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        #endregion

        #region WarphingLevel

        /// <summary>
        /// Get warphing level
        /// </summary>
        /// <returns>warphing level</returns>
        private string GetWarphingLevel()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            string warphingLevel = string.Empty;

            try
            {
                // Same pattern again: the selected warping value, or an empty string on failure.
                warphingLevel = ddlFontwarphing.SelectedValue;
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(ex);
            }

            if (Constants.isDebugEnabled) Tracer.LogExit(warphingLevel);
            return warphingLevel;
        }

        /// <summary>
        /// Set warphing level
        /// </summary>
        /// <param name="data">warphingLevel</param>
        private void SetWarphingLevel(string data)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(data);
            ddlFontwarphing.SelectedValue = data;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        #endregion

        #region Implementation of Abstract method of PolicySettings

        /// <summary>
        /// Implementation of  PolicySettings abstract method
        /// </summary>
        /// <param name="settings">reference for the object to fill</param>
        /// <param name="localResourceKey">reference to fill undelying resx file key name</param>
        /// <returns>true or false</returns>
        public override bool GetSelfServicePolicySettings(SelfServicePolicySettings settings, out string localResourceKey)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // Always true with an empty resource key, because this panel does no validation and
            // every value read below is accepted.
            bool retVal = true;
            localResourceKey = string.Empty;
            // All captcha detail fields are read even when captcha is switched off, so their last
            // values are kept in the settings.
            settings.EnableCaptcha = cbShowCaptcha.Checked;
            settings.ResetLockoutThreshold = GetEnrollmentLockCount();
            settings.ResetLockoutDuration = GetLockOutTime();
            settings.BackNoiseCaptcha = GetBackgroundNoise();
            settings.LinenoiseCaptcha = GetLineNoise();
            settings.WarphingLevel = GetWarphingLevel();
            settings.CharLengthCaptcha = GetCharecterLength();
            settings.showPassword = cbShow.Checked;
            settings.isCaseInSensitive = cbAllowCaseInsensitiveAnswer.Checked;
            settings.EnableAudioCaptcha = cbEnableAudioCaptcha.Checked;
            if (Constants.isDebugEnabled) Tracer.LogExit(retVal);

            return retVal;
        }

        /// <summary>
        /// Implementation of PolicySetting abstract method
        /// </summary>
        /// <param name="settings">reference to object that has to be viewd in UI panel</param>
        public override void SetSelfServicePolicySettings(SelfServicePolicySettings settings)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            cbShowCaptcha.Checked = settings.EnableCaptcha;
            // Audio captcha can only be toggled while captcha is on; this sets the starting state
            // on load, and the client function setCaptchaFields keeps it in step when the captcha
            // box is clicked.
            cbEnableAudioCaptcha.Enabled = settings.EnableCaptcha;
            cbEnableAudioCaptcha.Checked = settings.EnableAudioCaptcha;
            // Integer settings are turned into text for the numeric boxes; GetEnrollmentLockCount
            // and the other Get helpers parse them back on save.
            SetEnrollmentLockCount(settings.ResetLockoutThreshold.ToString());
            SetLockOutTime(settings.ResetLockoutDuration.ToString());
            SetBackgroundNoise(settings.BackNoiseCaptcha);
            SetLineNoise(settings.LinenoiseCaptcha);
            SetWarphingLevel(settings.WarphingLevel);
            SetCharacterLength(settings.CharLengthCaptcha.ToString());
            cbAllowCaseInsensitiveAnswer.Checked = settings.isCaseInSensitive;
            cbShow.Checked = settings.showPassword;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        #endregion

        /// <summary>
        /// Restores defaults for the lockout and captcha detail fields only; every checkbox keeps
        /// its current state.
        /// </summary>
        public void ResetAllValues()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            tbNoOfIncorrectAns.Text = "3";
            tbLockOutMins.Text = "10";
            // Combos are reset through Text rather than SelectedValue, which GetBackgroundNoise
            // and the other getters read.
            ddlBacknoise.Text = "NOT_ALLOW";
            ddlLineNoise.Text = "NOT_ALLOW";
            ddlFontwarphing.Text = "Off";
            tbLengthText.Text = "4";
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// This method loads the client side script.
        /// </summary>
        protected override void LoadStartUpScript()
        {
            StringBuilder sbScript = new StringBuilder();
            // InputFieldTextValidation returns false for any key code outside 48 to 57, the digit
            // keys, which blocks the keystroke.
            sbScript.Append("function InputFieldTextValidation(RadTextBoxControl,event)\n{\nvar kk = event.keyCode;\nif (!((kk > 47 && kk < 58)))\n    return false;\nelse\n{\n");
            // The second check reads the captcha length box by its ClientID, not the control
            // passed in, and blocks typing once that box already holds two characters, giving at
            // most a two-digit length.
            sbScript.Append("   var orgText = " + tbLengthText.ClientID + ".value;\n   if (orgText.length > 1)\n return false;\n}\nreturn true;\n}");
            // disablefield enables the line-noise and font-warping combos only when the
            // background-noise combo shows the text 'WAVEPROCESS', and disables them for any other
            // choice.
            sbScript.Append("function disablefield(){var enable = " + ddlBacknoise.ClientID + ".get_text() ==  'WAVEPROCESS';");
            sbScript.Append("	 " + ddlLineNoise.ClientID + ".set_enabled(enable);");
            sbScript.Append("	 " + ddlFontwarphing.ClientID + ".set_enabled(enable);}");

            // setCaptchaFields takes the captcha checkbox element and disables the audio-captcha
            // checkbox whenever it is unchecked, matching the server-side rule in
            // SetSelfServicePolicySettings.
            sbScript.Append(@"function setCaptchaFields(OriState){");
            sbScript.Append(@"    var disable = true;");
            sbScript.Append(@"    if(OriState.checked == true)");
            sbScript.Append(@"        disable = false;");
            sbScript.Append(@"    document.getElementById('" + cbEnableAudioCaptcha.ClientID + @"').disabled = disable;}");

            // Registered through ScriptManager with this control's UniqueID as the key, so each
            // instance emits its script once and partial postbacks emit it too; the final true
            // makes the framework wrap it in script tags.
            ScriptManager.RegisterStartupScript(Page, typeof(Page), UniqueID, sbScript.ToString(), true);
        }
    }
}
