/*
 * Gives the mobile pages a shared base that fixes the theme, records in session whether the
 * browser is mobile, and sets the request's culture from a language kept in session or worked out
 * once and then stored there. GetLanguage chooses that language. It takes the candidate list from
 * the signed-in user's general settings, or from LoadLanguages, which asks one or every remoting
 * scope when no user is in session. It then matches the browser's preferences against that list
 * and falls back to a default. The session keys for user language, user DN and the user-management
 * object are the shared state, and LoadPasswordPolicyComplexities needs the last two set before it
 * runs. GetErrorMessages and the policy summary build their localized text from the ErrorMessages
 * global resources, keyed by enum names.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using System.Threading;
using ElreVan.Utilities;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using System.Collections.Generic;

namespace UserAccountManager.User.Mobile
{
    /// <summary>
    /// Page base class whose helpers read and write the request's Session, so derived pages inherit
    /// both the culture setup and that shared state.
    /// </summary>
    public class MobileBase : System.Web.UI.Page
    {
        /// <summary>
        /// The mobile pages' start page, where a mobile user lands after logging out.
        /// </summary>
        public const string loginPageURLMobile = "~/User/Mobile/Home.aspx";

        protected override void OnPreInit(EventArgs e)
        {
            // Theme can only be assigned during PreInit or earlier, which is why it is set here
            // rather than in Init or Load.
            Theme = UserPasswordSelfServiceCommon.Constants.defaultTheme;
            // The layout flag is explicitly cleared for non-mobile browsers, so a value stored by
            // an earlier mobile request does not carry over.
            if (Request.Browser.IsMobileDevice)
                Session["Layout"] = "Mobile";
            else
                Session["Layout"] = null;

            base.OnPreInit(e);
        }

        protected string GetUrl()
        {
            string currenturl = Request.Url.AbsoluteUri;
            try
            {
                // The settings object is read from a folder above the application's physical path;
                // if this or any later step throws, the catch returns the URL unchanged.
                WebCommonSettings webcommonsetting = WebCommonSettings.GetClass(System.IO.Directory.GetParent(Request.PhysicalApplicationPath).Parent.FullName);
                string url = Request.Url.Authority;
                if (currenturl.Contains("127.0.0.1"))
                {
                    //change localhost to specific host
                    string[] urlarray = Request.Url.Authority.Split(':');
                    string myhost = System.Net.Dns.GetHostName();
                    System.Net.IPHostEntry sdn = System.Net.Dns.GetHostEntry(myhost);
                    System.Net.IPAddress[] ip = sdn.AddressList;
                    // Takes the last entry in the host's address list. An empty list makes the
                    // index -1, which throws and leaves the original URL.
                    string myip = ip[ip.Length - 1].ToString();
                    urlarray[0] = myip;
                    currenturl = currenturl.Replace(url, string.Join(":", urlarray));
                }
            }
            catch
            {

            }
            return currenturl;
        }

        protected override void InitializeCulture()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // A language already in session wins; otherwise GetLanguage computes one and also
            // stores it, so later requests skip the lookup.
            string language = string.Empty;
            if (Session[Constants.USER_LANGUAGE] != null)
            {
               language = Session[Constants.USER_LANGUAGE].ToString();
            }
            else
            {
               language = GetLanguage();
            }

            UICulture = language;
            Culture = language;
            // CreateSpecificCulture turns a neutral name such as "en" into a specific culture,
            // which formatting needs; the page properties above accept the name as given.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(language);
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(language);

            base.InitializeCulture();

            if (Constants.isDebugEnabled) Tracer.LogExit(language);
        }

        /* 
         * Get user's language by front > browser > none
         * 1. Front
         * 2. Browser
         * 3. Default Language
         */
        private string GetLanguage()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            //1. Front
            GeneralSettings generalSettings = null;
            List<string> lstlanguages = new List<string>();

            // A user DN in session means a signed-in user, and the user-management object under
            // IUSER_MANAGEMENT_KEY is then expected to be present too.
            if (Session[Constants.USER_DN] != null)
            {
                IUserManagement userManagement = (IUserManagement)Session[Constants.IUSER_MANAGEMENT_KEY];
                generalSettings = GeneralSettings.GetClassFromXElement(userManagement.GetGeneralSettingsXML(Session[Constants.USER_DN].ToString()));
                // supportedLanguages is a ';'-separated string, so each list entry is one language
                // code as configured.
                lstlanguages = generalSettings.supportedLanguages.Split(';').ToList();
            }
            else
            {
                lstlanguages = LoadLanguages();
            }

            string userlanguage = string.Empty;


            //2. Browser
            string[] languages = Request.UserLanguages; // array with languages
            // The outer loop walks browser preferences in order, and the inner loop checks each
            // against the supported list, so the browser's order decides the winner.
            if (Request.UserLanguages != null)
            {
                for (int l = 0; l < languages.Length; l++)
                {
                    foreach (string language in lstlanguages)
                    {
                        // Only the part before the first '-' is compared, as a substring of the
                        // supported code: for browser ["de-DE","en-US"] and supported
                        // ["en-US","de-DE"], "de" matches "de-DE" first and is chosen.
                        if (language.Contains(languages[l].Split(';')[0].Trim().Split('-')[0]))
                        {
                            userlanguage = language;
                            // Pushing l to the array length ends the outer loop once break leaves
                            // the inner one, so no later browser preference overrides the first
                            // match.
                            l = languages.Length;
                            break;
                        }
                    }
                }
            }


            //3. Default Language
            if (string.IsNullOrEmpty(userlanguage))
            {
                // With no browser match, the system default is used when it is in the list or the
                // list is empty; otherwise the first supported language is used.
                if (lstlanguages.Count > 0)
                {
                    if (!lstlanguages.Contains(Constants.SYSTEM_DEFAULT_LANGUAGE))
                        userlanguage = lstlanguages[0];
                    else
                        userlanguage = Constants.SYSTEM_DEFAULT_LANGUAGE;
                }
                else
                {
                    userlanguage = Constants.SYSTEM_DEFAULT_LANGUAGE;
                }
            }

            // Caching here is what lets InitializeCulture read the session on later requests
            // instead of calling back into this method.
            Session[Constants.USER_LANGUAGE] = userlanguage;

            if (Constants.isDebugEnabled) Tracer.LogExit(userlanguage);

            return userlanguage;
        }

        /// <summary>
        /// Gathers supported language codes without a signed-in user and returns them deduplicated
        /// in first-seen order.
        /// </summary>
        public List<string> LoadLanguages()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            List<string> lstLanguages = new List<string>();
            InstallModeSettings installModeSetting = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            // In SeparatedDB mode a single interface is asked about its own scope DN; otherwise
            // every configured remoting scope is queried.
            if (installModeSetting.installMode == InstallationMode.SeparatedDB)
            {
                IUserManagement IUserManagementProxy = RemotingClient.GetUserManagementInterface();
                lstLanguages.AddRange(IUserManagementProxy.GetSupportedLanguages(IUserManagementProxy.GetScopeDistinguishedName()));

            }
            else
            {
                foreach (RemotingScopeDetails remotingScopeDetail in UserPasswordSelfServiceCommon.RemotingScope.GetRemotingScope().remotingScopeDetails)
                {
                    try
                    {
                        // Each scope is tried on its own; one that fails is only traced and
                        // skipped, so the others still contribute languages.
                        IUserManagement IUserManagementProxy = RemotingClient.GetUserManagementInterface(remotingScopeDetail);
                        lstLanguages.AddRange(IUserManagementProxy.GetSupportedLanguages(remotingScopeDetail.scopeDn));
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled) Tracer.LogException(ex);
                    }
                }

            }


            lstLanguages = GetCollapsedLanguages(lstLanguages);

            if (Constants.isDebugEnabled) Tracer.LogExit(lstLanguages.Count);

            return lstLanguages;
        }

        /// <summary>
        /// Removes duplicates while keeping first-seen order; the comparison is ordinal and
        /// case-sensitive, so "en-US" and "EN-US" both stay.
        /// </summary>
        private List<string> GetCollapsedLanguages(List<string> languages)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            List<string> lstlanguagelist = new List<string>();
            foreach (string lang in languages)
            {
                if (!lstlanguagelist.Contains(lang))
                    lstlanguagelist.Add(lang);
            }

            if (Constants.isDebugEnabled) Tracer.LogExit(lstlanguagelist);

            return lstlanguagelist;
        }

        /// <summary>
        /// Fills the list from a ';'-separated string of codes, showing each code's display name
        /// from GeneralSettings.AllLanguages as the text.
        /// </summary>
        public void LoadLanguagesToDropDownList(string language, DropDownList ddlLanguages)
        { 
            if (Constants.isDebugEnabled) Tracer.LogEntrace(language);

            foreach (string lang in language.Split(';'))
            {
                // Empty pieces, such as those from a trailing ';', and codes without a display
                // name are left out rather than shown raw.
                if (!string.IsNullOrEmpty(lang) && GeneralSettings.AllLanguages.ContainsKey(lang))
                {
                    ListItem item = new ListItem();
                    item.Value = lang;
                    item.Text = GeneralSettings.AllLanguages[lang];
                    ddlLanguages.Items.Add(item);
                }
            }

            // The session language is preselected, so it is expected to be one of the items added
            // above.
            if (Session[Constants.USER_LANGUAGE] != null)
                ddlLanguages.SelectedValue = Session[Constants.USER_LANGUAGE].ToString();

            if (Constants.isDebugEnabled) Tracer.LogExit(ddlLanguages.SelectedValue);
        }

        /// <summary>
        /// Maps a service code to text, using the code's enum name as the key in the ErrorMessages
        /// resources; message must have the type each case casts it to.
        /// </summary>
        public string GetErrorMessages(object message, ServiceCodes code)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            if (Constants.isDebugEnabled) Tracer.LogEntrace("message: " + message + " || code" + code);
            string errorMessage = string.Empty;

            switch (code)
            {
                case UserPasswordSelfServiceCommon.ServiceCodes.passwordCorrect:
                case UserPasswordSelfServiceCommon.ServiceCodes.generalMessage:
                    // These codes carry ready-made text, so the resource table is not consulted.
                    errorMessage = message.ToString();
                    break;
                case UserPasswordSelfServiceCommon.ServiceCodes.passwordMinAge:
                case UserPasswordSelfServiceCommon.ServiceCodes.accountLocked:
                case UserPasswordSelfServiceCommon.ServiceCodes.accountWaitUnlock:
                    TimeSpan ts = (TimeSpan)message;
                    // TotalHours is truncated, so whole days fold into hours: a span of 1 day, 2
                    // h, 5 min, 9 s formats as 26, 5 and 9.
                    errorMessage = string.Format(GetGlobalResourceObject("ErrorMessages", code.ToString()).ToString(), (int)ts.TotalHours, ts.Minutes, ts.Seconds);
                    break;
                case UserPasswordSelfServiceCommon.ServiceCodes.attributeValueExists:
                case UserPasswordSelfServiceCommon.ServiceCodes.attributeInvalid:
                case UserPasswordSelfServiceCommon.ServiceCodes.attributeMandatory:
                case UserPasswordSelfServiceCommon.ServiceCodes.attributeMinLength:
                case UserPasswordSelfServiceCommon.ServiceCodes.attributeMaxLength:
                    errorMessage = string.Format(GetGlobalResourceObject("ErrorMessages", code.ToString()).ToString(), message);
                    break;
                case UserPasswordSelfServiceCommon.ServiceCodes.invalidObject:
                    KeyValuePair<string, string> kVP = (KeyValuePair<string, string>)message;
                    // The key is put in front of the formatted resource text, and only the value
                    // fills its placeholder.
                    errorMessage = kVP.Key + string.Format(GetGlobalResourceObject("ErrorMessages", code.ToString()).ToString(), kVP.Value);
                    break;
                case UserPasswordSelfServiceCommon.ServiceCodes.isEmailAdded:
                case UserPasswordSelfServiceCommon.ServiceCodes.isMobileAdded:
                    // The string array is passed as the params argument list, so its elements fill
                    // {0}, {1} and so on in order.
                    errorMessage = string.Format(GetGlobalResourceObject("ErrorMessages", code.ToString()).ToString(), (message as string[]));
                    break; 
                default:
                    // Codes not listed above use their resource text as is, with no arguments and
                    // ignoring message.
                    errorMessage = GetGlobalResourceObject("ErrorMessages", code.ToString()).ToString();
                    break;
            }

            if (Constants.isDebugEnabled) Tracer.LogExit(errorMessage);
            return errorMessage;
        }

        /// <summary>
        /// Builds an HTML summary of the user's password policy from the user-management object and
        /// DN in session; a missing session entry or policy component makes the lookups throw.
        /// </summary>
        public string LoadPasswordPolicyComplexities(string userName)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace("Reset Password >> Load Password Policy", userName);

            StringBuilder passwordPolicyComplexity = new StringBuilder();
            IUserManagement IUserManagementProxy = (IUserManagement)Session[Constants.IUSER_MANAGEMENT_KEY];
            Dictionary<PasswordPolicyComponents, string> pairs = IUserManagementProxy.GetUserPasswordPolicy(userName, Session[Constants.USER_DN].ToString());

            passwordPolicyComplexity.Append("<div style=\"outline-width: inherit; outline-style: inherit; text-align: left;\">");
            passwordPolicyComplexity.Append("<font face=\"Verdana\">");
            passwordPolicyComplexity.Append(string.Format(GetGlobalResourceObject("ErrorMessages", ServiceCodes.passwordMinLength.ToString()).ToString(),
                pairs[PasswordPolicyComponents.MinPwdLength]));
            if (Constants.isDebugEnabled) Tracer.Log("Password Min Length : " + pairs[PasswordPolicyComponents.MinPwdLength]);
            passwordPolicyComplexity.Append(Environment.NewLine);

            passwordPolicyComplexity.Append("<ul>");
            // The complexity block appears only when the value equals "true" ignoring case; its
            // sub-lines are fixed resource texts with no counts filled in.
            if (pairs[PasswordPolicyComponents.ComplexityEnabled].Equals("true", StringComparison.InvariantCultureIgnoreCase))
            {
                if (Constants.isDebugEnabled) Tracer.Log("Password Complexity is TRUE");
                passwordPolicyComplexity.Append(string.Format(GetGlobalResourceObject("ErrorMessages", ServiceCodes.passwordComplexity.ToString()).ToString()));
                passwordPolicyComplexity.Append(Environment.NewLine);
                passwordPolicyComplexity.Append("<ul>");
                passwordPolicyComplexity.Append(string.Format(GetGlobalResourceObject("ErrorMessages", ServiceCodes.passwordMinNumericChar.ToString()).ToString()));
                passwordPolicyComplexity.Append(Environment.NewLine);
                passwordPolicyComplexity.Append("</ul>");
                passwordPolicyComplexity.Append("<ul>");
                passwordPolicyComplexity.Append(string.Format(GetGlobalResourceObject("ErrorMessages", ServiceCodes.passwordMinUppercase.ToString()).ToString()));
                passwordPolicyComplexity.Append(Environment.NewLine);
                passwordPolicyComplexity.Append("</ul>");
                passwordPolicyComplexity.Append("<ul>");
                passwordPolicyComplexity.Append(string.Format(GetGlobalResourceObject("ErrorMessages", ServiceCodes.passwordMinLowercase.ToString()).ToString()));
                passwordPolicyComplexity.Append(Environment.NewLine);
                passwordPolicyComplexity.Append("</ul>");
                passwordPolicyComplexity.Append("<ul>");
                passwordPolicyComplexity.Append(string.Format(GetGlobalResourceObject("ErrorMessages", ServiceCodes.passwordMinSpecialChar.ToString()).ToString()));
                passwordPolicyComplexity.Append("</ul>");
            }
            else
            {
                if (Constants.isDebugEnabled) Tracer.Log("Password Complexity is FALSE");
            }

            // Maximum age is always included, whatever its value.
            passwordPolicyComplexity.Append(string.Format(GetGlobalResourceObject("ErrorMessages", ServiceCodes.passwordMaxAge.ToString()).ToString(),
                pairs[PasswordPolicyComponents.MaxPwdAge]));
            passwordPolicyComplexity.Append("<br/>");
            if (Constants.isDebugEnabled) Tracer.Log("Password Max Age : " + pairs[PasswordPolicyComponents.MaxPwdAge]);
            passwordPolicyComplexity.Append(Environment.NewLine);
            int historyNum = 0;

            if (Constants.isDebugEnabled) Tracer.Log("Password History : " + pairs[PasswordPolicyComponents.PasswordHistory]);
            // History is shown only when it parses to a positive number, so "0", an empty value or
            // non-numeric text omits the line.
            if (int.TryParse(pairs[PasswordPolicyComponents.PasswordHistory], out historyNum) && historyNum > 0)
            {
                // This resource key is the PasswordPolicyComponents name, not a ServiceCodes name
                // like the other lines.
                passwordPolicyComplexity.Append(string.Format(GetGlobalResourceObject("ErrorMessages", PasswordPolicyComponents.PasswordHistory.ToString()).ToString(),
                    pairs[PasswordPolicyComponents.PasswordHistory]));
                passwordPolicyComplexity.Append(Environment.NewLine);
            }

            passwordPolicyComplexity.Append("</font>");
            passwordPolicyComplexity.Append("</div>");
            if (Constants.isDebugEnabled) Tracer.LogExit(passwordPolicyComplexity.ToString());

            return passwordPolicyComplexity.ToString();
        }
    }
}
