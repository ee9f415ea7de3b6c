/*
 * Base page that sets the theme and the request culture before any control loads, and offers
 * helpers shared by derived pages. The language comes from the signed-in administrator's saved
 * preference when Admin/Login's user-management object, scope and login are in session. Otherwise it
 * comes from the browser's accepted languages, with a default code as the last resort. The page
 * also builds a license grid table, reports when a trial installation is 30 or more days old,
 * escapes apostrophes, and exposes fixed index sets for the network-view widgets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserAccountManager
{
    public class Basic : Page
    {
        #region Protected Methods

        /// <summary>
        /// Called before InitializeCulture()
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreInit(EventArgs e)
        {
            // Theme can only be assigned up to PreInit; ASP.NET throws InvalidOperationException
            // if it is changed later in the life cycle.
            this.Theme = Constants.STR_THEME;
            base.OnPreInit(e);
        }

        protected override void InitializeCulture()
        {
            base.InitializeCulture();
            // InitializeCulture runs before controls are created, so resource lookups and
            // formatting for the whole request follow the code chosen here.
            string langCode = GetLanguage();

            this.UICulture = langCode;
            this.Culture = langCode;

            // CreateSpecificCulture turns a neutral code into a specific culture, which number and
            // date formatting need; the UI culture can stay neutral because it only selects
            // resources.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(langCode);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(langCode);
        }

        /// <summary>
        /// This method retuns the language code.
        /// </summary>
        /// <returns></returns>
        private String GetLanguage()
        {
            if (Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogEntrace();
            String langCode = string.Empty;

            // The session entries that Admin/Login writes must be present to use the saved
            // administrator preference; if any is missing, the browser preference decides.
            if (Session["userManagementInterface"] != null && Session["userScopeDN"] != null && Session["serviceAccountName"] != null)
            {
                IUserManagement userManagement = (IUserManagement)Session["userManagementInterface"];
                UserPasswordSelfServiceCommon.GeneralSettings gs = UserPasswordSelfServiceCommon.GeneralSettings.GetClassFromXElement(userManagement.GetGeneralSettingsXML(Session["userScopeDN"].ToString()));

                String login = Session["serviceAccountName"].ToString();
                // Preferences are keyed by the lower-cased login, as the admin header saves them;
                // an administrator without an entry gets the default code.
                if (gs.DictAdminLanguagePref.ContainsKey(login.ToLower()))
                    langCode = gs.DictAdminLanguagePref[login.ToLower()];
                else
                    langCode = UserPasswordSelfServiceCommon.Constants.STR_LANGCODE;
            }
            else
                langCode = GetBrowserLanaguagePreference();
            

            if (Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogExit(langCode);
            return langCode;
        }

        /// <summary>
        /// This method gets and returns the browser language preference.
        /// </summary>
        /// <returns></returns>
        public String GetBrowserLanaguagePreference()
        {
            if (Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogEntrace();
            String retVal = string.Empty;

            String[] arrBrowserPref = Request.UserLanguages;
            if (arrBrowserPref != null)
            {
                for (int i = 0; i < arrBrowserPref.Length; i++)
                {
                    // Only the primary tag before '-' is compared, and as a substring, so a
                    // browser entry "fr-CA" or "fr;q=0.8" matches the first language code
                    // that contains "fr". The codes are those the culture and the language
                    // list take, so the result is always a valid culture name.
                    foreach (string availLan in GeneralSettings.AllLanguages.Keys)
                        if (availLan.Contains(arrBrowserPref[i].Split(';')[0].Trim().Split('-')[0]))
                        {
                            retVal = availLan;
                            // Setting i to the length ends the outer loop after the inner break,
                            // so the earliest browser language with a match wins, in the browser's
                            // order.
                            i = arrBrowserPref.Length;
                            break;
                        }
                }
            }
            // No browser languages, or none that match, leaves retVal empty, and the default code
            // is used.
            if (string.IsNullOrEmpty(retVal))
                retVal = UserPasswordSelfServiceCommon.Constants.STR_LANGCODE;

            if (Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogExit(retVal);
            return retVal;
        }

        

        /// <summary>
        /// This method returns the datasource for License grid
        /// </summary>
        /// <param name="licSettings"></param>
        /// <returns></returns>
        protected DataTable GetDataSourceFromLicense(UserPasswordSelfServiceCommon.LicenseSettings licSettings)
        {
            DataTable dt = new DataTable();

            // Columns are added without a type, so every column defaults to string.
            dt.Columns.Add("LicFeatureType");
            dt.Columns.Add("NoOfLics");
            dt.Columns.Add("ValidFrom");
            dt.Columns.Add("ValidUntil");
            dt.Columns.Add("NoOfAppliedUsers");
            dt.Columns.Add("Status");

            // A null settings object yields the table with its columns and no rows.
            if (licSettings != null)
            {
                string strStatus;
                foreach (UserPasswordSelfServiceCommon.LicenseFeatureParameters licParam in licSettings.LicDetails)
                {
                    // Status becomes markup: a div whose class is the lower-cased status name and
                    // whose title is the status as written, so each state can be styled
                    // separately.
                    strStatus = string.Format("<div id='statusBulb' class='{0}' title='{1}'></div>",
                                              licParam.Status.ToString().ToLower(), licParam.Status);
                    dt.Rows.Add(new object[] {  licParam.LicFeatureType, licParam.NoOfLics,
                                                licParam.ValidFrom,
                                                licParam.ValidUntil,
                                                licParam.NoOfAppliedUSers,strStatus});
                }
            }
            return dt;
        }

        #endregion

        #region Public Methods

        //Index Values for the networkview widgets

        public static int[] SelfServiceHeaderIndices
        {
            // Each getter builds a new array on every call, so a caller that changes its copy
            // cannot affect later callers.
            get { return new int[] { 0, 1, 2, 4, 5 }; }
        }

        public static int[] AgentInstallAdminIndices
        {
            get
            {
                int[] indices = new int[10];
                for (int i = 0; i < indices.Length; i++)
                    indices[i] = i;
                return indices;
            }
        }

        public static int[] SelfServiceAdminIndices
        {
            get
            {
                List<int> indices = new List<int>();
                // Yields 0 through 9 without 5, nine entries in all.
                for (int i = 0; i < 10; i++)
                    if (i != 5)
                        indices.Add(i);

                return indices.ToArray();
            }
        }

        public static int[] HelpDeskAdminIndices
        {
            get { return new int[] { 2, 4, 7, 8 }; }
        }

        public static int[] ReportAdminIndices
        {
            get { return new int[] { 7, 8 }; }
        }

        public static int[] HelpDeskSubIndices
        {
            get { return new int[] { 0, 1 }; }
        }

        public static int[] HelpDeskHeaderIndices
        {
            get { return new int[] { 0, 1, 3, 5, 6 }; }
        }

        public static int[] SelfUpdateIndices
        {
            get { return new int[] { 0, 1, 4, 5, 6 }; }
        }

        public static int[] SelfUpdateAdminIndices
        {
            get { return new int[] { 2, 4 }; }
        }

        public static int[] ReportSubIndices
        {
            get { return new int[] { 0, 1 }; }
        }

        public static int[] ReportIndices
        {
            get { return new int[] { 0, 5 }; }
        }

        public static int IndexSelfService = 1;
        public static int IndexHelpDesk = 3;
        public static int IndexReports = 5;

        public String CheckLicense(Object usermanagement)
        {
            String strMessag = string.Empty;

            IUserManagement um = (IUserManagement)usermanagement;
            string scopeDN = um.GetScopeDistinguishedName();
            // Side effect: the scope DN is stored in a shared static on Constants before the check
            // runs.
            UserPasswordSelfServiceCommon.Constants.CurrentScopeDN = scopeDN;

            UserPasswordSelfServiceCommon.GeneralSettings gs = UserPasswordSelfServiceCommon.GeneralSettings.GetClassFromXElement(um.GetGeneralSettingsXML(scopeDN));
            // Only installation modes other than normal are checked for expiry; a normal install
            // always returns an empty string.
            if (UserPasswordSelfServiceCommon.InstallationMode.Setup != gs.installationMode)
            {
                // The decrypted installed-date text is split on ';', and its second field is
                // parsed with the invariant culture, so parsing does not depend on the culture set
                // in InitializeCulture.
                string[] ary = um.DecryptInstalledDate(gs.InstalledDate).Split(';');
                DateTime insDate = DateTime.Parse(ary[1], System.Globalization.CultureInfo.InvariantCulture);
                strMessag = CheckDateExpired(insDate);
            }
            return strMessag;
        }

        private String CheckDateExpired(DateTime installedDate)
        {
            String strMessag = string.Empty;
            // Only the date parts are subtracted, so time of day is ignored: an install 29 days
            // ago gives no message, and 30 or more days gives the trial-expired resource text.
            TimeSpan ts = DateTime.Today.Date.Subtract(installedDate.Date);
            if (ts.TotalDays >= 30)
                strMessag = GetGlobalResourceObject(Constants.ESEC_RESOURCE_NAME, Constants.RES_TRIAL_EXPIRED_MESSAGE).ToString();
            return strMessag;
        }

        /// <summary>
        /// Escapes an apostrophe (') as ('')
        /// </summary>
        /// <param name="origText"></param>
        /// <returns></returns>
        public String EscapeApostrophe(string origText)
        {
            String retVal = string.Empty;
            // Null or empty input returns an empty string; otherwise every apostrophe is doubled,
            // so "it's" becomes "it''s".
            if (!string.IsNullOrEmpty(origText))
                retVal = origText.Replace(@"'", @"''");
            return retVal;
        }
        #endregion
    }
}
