/*
 * Shows and saves the random password rules through the IHelpDeskManagement object kept in
 * the session (SessionVariables.HelpDeskManagement). On the first request the stored XML is turned into
 * RandomGeneratorSettings and copied into the numeric boxes and the start-with list. On save, a
 * new settings object is built from those controls and sent back as XML. The start character is
 * held as four flags in the settings but as one radio index on the page, and two helpers convert
 * between them in the order numeral, upper case, lower case, special.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using UserPasswordSelfServiceCommon;
using UserAccountManager;
using ElreVan;
using ElreVan.Utilities;
using ElreVan.Security;
using UserPasswordSelfServiceInterface;

namespace UserAccountManager.Admin.HelpDesk
{
    public partial class RandomPasswordSettings : Basic
    {
        protected void Page_Load(object sender, EventArgs e)
        {
                // This loads only on the first request, so postbacks keep the admin's edits
                // instead of reloading the stored values.
                if (!this.Page.IsPostBack)
                    SetRandomPasswordSettings();
        }

        private void SetRandomPasswordSettings()
        {
            IHelpDeskManagement helpDeskManagement = (IHelpDeskManagement)Session[SessionVariables.HelpDeskManagement];
            string settingsXElementString = helpDeskManagement.LoadRandomPasswordSettings();
            RandomGeneratorSettings settings = RandomGeneratorSettings.GetClassFromXElementString(settingsXElementString);
            rntNoOfLowerChars.Value = settings.noOfLowerCaseAlphabets;
            rntNoOfNumerals.Value = settings.noOfNumerals;
            rntNoOfUpperChars.Value = settings.noOfUpperCaseAlphabets;
            rntNoOfSplChars.Value = settings.noOfSpecialCharacters;
            rntPwdMaxLength.Value = settings.passwordMaxLength;
            rntPwdMinLength.Value = settings.passwordMinLength;
            rblStartWithOption.SelectedIndex = GetSelectedIndexFromSettings(settings);
        }

        private int GetSelectedIndexFromSettings(RandomGeneratorSettings settings)
        {
            // The index starts at -1 and the flags are checked in priority order: numeral gives 0,
            // upper 1, lower 2, special 3. With no flag set it stays -1, which clears the list
            // selection.
            int selectedIndex = -1;
            if (settings.startNumeral)
                selectedIndex++;
            else if (settings.startUpperCase)
                selectedIndex += 2;
            else if (settings.startLowerCase)
                selectedIndex += 3;
            else if (settings.startSpecialCharacter)
                selectedIndex += 4;
            return selectedIndex;
        }

        private void SetStartWithCharacter(RandomGeneratorSettings settings)
        {
            // Index 0 to 3 sets the matching flag; -1 sets none, leaving the other flags as the
            // new object holds them.
            settings.startUpperCase = false;
            if (rblStartWithOption.SelectedIndex == 0)
            {
                settings.startNumeral = true;
                return;
            }
            if (1 == rblStartWithOption.SelectedIndex)
            {
                settings.startUpperCase = true;
                return;
            }
            if (2 == rblStartWithOption.SelectedIndex)
            {
                settings.startLowerCase = true;
                return;
            }
            if (3 == rblStartWithOption.SelectedIndex)
                settings.startSpecialCharacter = true;
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            RandomGeneratorSettings settings = new RandomGeneratorSettings();
            // The (int) cast truncates each box's value, so 8.0 becomes 8.
            settings.noOfLowerCaseAlphabets = (int)rntNoOfLowerChars.Value;
            settings.noOfNumerals = (int)rntNoOfNumerals.Value;
            settings.noOfSpecialCharacters = (int)rntNoOfSplChars.Value;
            settings.noOfUpperCaseAlphabets = (int)rntNoOfUpperChars.Value;
            settings.passwordMaxLength = (int)rntPwdMaxLength.Value;
            settings.passwordMinLength = (int)rntPwdMinLength.Value;
            SetStartWithCharacter(settings);
            IHelpDeskManagement helpDeskManagement = (IHelpDeskManagement)Session[SessionVariables.HelpDeskManagement];
            // GetXElementfromClass is the counterpart of GetClassFromXElementString, which is used
            // when loading.
            helpDeskManagement.SaveRandomPasswordSettings(settings.GetXElementfromClass());
        }

    }
}
