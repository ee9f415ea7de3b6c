/*
 * Prepares every request before any page content runs: OnPreInit fixes the theme and may send a
 * first-time mobile visitor to another page, then InitializeCulture sets the page and thread
 * cultures. The culture comes from a session value when one exists; otherwise GetLanguage works it
 * out from a list of supported languages. That list comes either from the general settings of a
 * user-management object held in session, or from LoadLanguages, which asks one or several
 * remoting scopes. Session state is the only state shared across requests. The public helpers are
 * called on demand: they fill a language drop-down, turn ServiceCodes into localized text, and
 * build a readable password policy, all through global resources keyed by enum names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ElreVan;
using ElreVan.Utilities;
using System.IO;
using UserPasswordSelfServiceCommon;
using System.Web.Security;
using System.Web.Services;
using System.Web.Script.Services;
using Telerik.Web.UI;
using System.Threading;
using System.Globalization;
using UserPasswordSelfServiceInterface;
using System.Runtime.CompilerServices;
using System; 
namespace UserAccountManager
{
    /// <summary>
    /// Each hook here overrides a Page lifecycle method, so any page deriving from this class gets
    /// the theme, redirect and culture behaviour without calling anything itself.
    /// </summary>
    public class Web : Page
    {

        // Page_Init: declare the theme on the Pre_Init event
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPreInit(EventArgs e)
        {
            // The theme must be assigned during PreInit; ASP.NET rejects a Theme change once that
            // stage has passed. The name is a fixed string, so every page using this class shares
            // one theme.
            this.Theme = new string(new char[]{(char)(42659-327),
                (char)42623,(char)42639,(char)42632,(char)42622,(char)42551,(char)42639,(char)42619,(char)42623,
                (char)42548,(char)42550,(char)42555,(char)42551,(char)42624,(char)(45274/509),(char)(44278-19),(char)(42880-109),
                (char)42551,(char)42637,(char)(42884-162),(char)(44280/431),(char)(42854+1),(char)42629,(char)(42656-326),(char)(49854-694),(char)(61704-466),(char)(47619+288)});
            // The redirect only happens on the first, non-postback request, when a particular
            // session entry is absent and the browser capabilities report a mobile device. Once
            // that session entry holds any value, mobile visitors stay on the requested page.
            if (!this.Page.IsPostBack && Session[new string(new char[]{(char)(49522-448),(char)(42875-131),(char)(51074/329),
                (char)(51080/464),(char)(49806-763),(char)(44323/448),(char)(49921-790),(char)(42870-122),(char)(42868-121),
                (char)(43534-869),(char)(42853+1),(char)(44513/187),(char)(53101-1140),(char)(53306-1440),(char)(42855+16)})] == null
                && Request.Browser.IsMobileDevice)
                Response.Redirect(new string(new char[]{(char)(48869/389),(char)(58993-884),(char)42639,(char)42639,(char)(50417-750),
                    (char)(48907/395),(char)42623,(char)(24233-65+41),(char)42627,(char)(50390-739),(char)(39228-78+42),
                    (char)(48876/392),(char)(49475-421),(char)(47118-34),(char)(53473/453)}));
            // Runs after the theme and redirect logic so that PreInit handlers see the theme
            // already set. The one-argument Response.Redirect ends the response with a
            // ThreadAbortException, so after a redirect this line is not reached.
            base.OnPreInit(e);
        }// Page_Init

        /// <summary>
        /// Returns the current absolute URL, with the host part swapped for one of this machine's
        /// IP addresses when the URL contains a fixed marker text; otherwise the URL is returned
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetUrl()
        {
            String url = Request.Url.AbsoluteUri;
            // Any exception inside the block falls through to the empty catch, and the original
            // URL is returned. That covers a settings load failure, a DNS lookup failure or an
            // empty address list.
            try
            {
                // For a physical path such as C:\sites\portal\app\, GetParent yields
                // C:\sites\portal\app, because the trailing separator counts as the last level,
                // and .Parent yields C:\sites\portal, which is the folder handed to the settings
                // loader. An application at a drive root would make .Parent null, and the
                // NullReferenceException is swallowed by the catch below.
                WebCommonSettings.GetClass(System.IO.Directory.GetParent(Request.PhysicalApplicationPath).Parent.FullName);

                string requestBasePath = Request.Url.Authority;
                // Only URLs containing this fixed text get their host rewritten.
                if (url.Contains(new string(new char[]{(char)(49314+11),(char)(20911+178),(char)(23682+238),(char)(59295-1153)})))
                {
                    // Authority is "host" or "host:port", with the port left out when it is the
                    // scheme default. For "localhost:8080" this gives ["localhost", "8080"], so
                    // only element 0 is replaced and the port survives.
                    string[] requestBaseArray = Request.Url.Authority.Split(new char[] { ':' });
                    String hostName = System.Net.Dns.GetHostName();
                    System.Net.IPHostEntry ipHostEntry = System.Net.Dns.GetHostEntry(hostName);
                    System.Net.IPAddress[] ipAddress = ipHostEntry.AddressList;
                    // The last entry of AddressList is used, and its order and address family
                    // (IPv4 or IPv6) come from the resolver. With an empty list the index is -1,
                    // which throws and lands in the catch.
                    string ipString = ipAddress[ipAddress.Length - 1].ToString();

                    requestBaseArray[0] = ipString;

                    url = url.Replace(requestBasePath, string.Join(new string(new char[]{(char)(22552-57+24)}), requestBaseArray));
                }
            }            
            catch{ }
            return url;
        }

        /// <summary>
        /// ASP.NET calls this override before controls are created, so the culture chosen here
        /// drives resource lookups, GetGlobalResourceObject calls and number and date formatting
        /// for the whole request.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeCulture()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            string language = string.Empty;
            // A stored session value takes priority, so a language chosen earlier in the session
            // sticks. Only when that entry is missing does GetLanguage work the culture out again.
            if (Session[new string(new char[]{(char)(51300-228),(char)(43749+46),(char)(45735-819),(char)(44693/409),(char)(45850-714),
                (char)(44824-47),(char)(51045/320),(char)(53252/449),(char)(53299-1104),(char)(50237-357),(char)(44720-29),
                (char)(48873/391+8),(char)(49520-419),(char)(50278-353),(char)(59418-1076)})] != null)
                language = Session[new string(new char[]{(char)(45815-752),(char)(44969-156),(char)(50864-495),(char)(46080-977),
                    (char)(59635/734),(char)(51120-233),(char)42628,(char)42618,(char)(43947-56),(char)(59363-1065),(char)42841,(char)(43009-906),
                    (char)(55489-1217),(char)(46872-1016),(char)(58817-695)})].ToString();
            else
                language = GetLanguage();

            // Both the Page properties and the current thread's cultures are set, so code that
            // reads either one sees the same language.
            this.UICulture = language;
            this.Culture = language;
            // CreateSpecificCulture turns a neutral name into a specific culture, for example "en"
            // into "en-US". It throws CultureNotFoundException for an unknown name, and nothing
            // here catches that, so a bad session or settings value breaks the request.
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(language);
            System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(language);

            // Called last so the base implementation runs with the cultures already in place.
            base.InitializeCulture();
            if (Constants.isDebugEnabled)
                Tracer.LogExit(language);
        }

        /// <summary>
        /// Chooses a culture by matching the browser's preferred languages against the supported
        /// list, falls back to fixed defaults, and records the result in session state before
        /// returning it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private String GetLanguage()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            GeneralSettings generalSettings = null;
            List<string> languageList = new List<string>();
            // When this session entry exists, the supported languages come from the general
            // settings of a session-held user-management object. Otherwise LoadLanguages queries
            // the remoting scopes, which costs a remote call per scope.
            if (Session[new string(new char[]{(char)(51299-543),(char)(46986/434),(char)(49473-438),(char)(52493/407),(char)(49333-1111),
                (char)(43182+60),(char)(48017/373),(char)(50198-298),(char)(54824-1109),(char)(52901-110),(char)(48728/388),(char)(55546/810),
                (char)(51539-491),(char)(44989-143),(char)(55294-964),(char)(42880-71),(char)(43041-951)})] != null)
            {
                IUserManagement user = (IUserManagement)Session[new string(new char[]{(char)(50253-267),(char)(45015-68),(char)(44944-112),
                    (char)(50045-103),(char)(49827-740),(char)(47616+335),(char)(49473-442),(char)(51503+11),(char)(51560-1)}) +
                    new string(new char[]{(char)(46258-261),(char)(44863+155),(char)(42852+41),(char)(44957-101),(char)(51136-247),(char)(49874-756),
                        (char)(42832+72),(char)(50283-343),(char)(42844+33),(char)(55427-1183),(char)(57535-947),(char)(49343-415)})];
                // The settings XML is fetched using a second session value as the argument, then
                // parsed into GeneralSettings. A missing session value makes ToString throw
                // NullReferenceException.
                generalSettings = GeneralSettings.GetClassFromXElement(user.GetGeneralSettingsXML(
                    Session[new string(new char[]{(char)44122,(char)(51177+58),(char)(53331-1200),(char)(43048/427),(char)(44332+57),
                    (char)(49081/389),(char)(43053+6),(char)(59608-799),(char)(53597-1198),(char)(48537/388),(char)(55938/370),(char)42899}) +
                    new string(new char[]{(char)(59395-944),(char)(47316/396),(char)(42838+26),(char)(53221-1143),(char)(58992-920),(char)(54615-1103),
                        (char)(49082/395),(char)(47616+273),(char)(42841+51),(char)(44512-13),(char)(49503-442),(char)(44330/422)})].ToString()));
                // supportedLanguages is a ';'-separated string. A trailing ';' produces an empty
                // element, and that element can only match an empty browser tag.
                languageList = generalSettings.supportedLanguages.Split(';').ToList();
            }
            else
                languageList = LoadLanguages();

            string language = string.Empty;

            string[] languages = Request.UserLanguages;

            // UserLanguages is null when the browser sends no Accept-Language header, and then no
            // match is attempted and the fallback below decides.
            if (Request.UserLanguages != null)
            {
                // Browser preference order wins: the outer loop walks the browser's languages in
                // the order sent, and the inner loop takes the first supported entry that contains
                // the primary subtag. For example, with browser ["en-GB", "de"] and supported
                // ["de-DE", "en-US"], "en" matches "en-US" before "de" is tried.
                for (int i = 0; i < languages.Length; i++)
                {
                    foreach (string supportedLanguage in languageList)
                    {
                        if (supportedLanguage.Contains(languages[i].Split(';')[0].Trim().Split('-')[0]))
                        {
                            language = supportedLanguage;
                            // Setting i past the end, together with the break, leaves both loops
                            // at the first match.
                            i = languages.Length;
                            break;
                        }
                    }
                }
            }

            // The fallback only applies when nothing matched. With a non-empty list, the first
            // supported entry is used unless the list contains a particular fixed value, in which
            // case another fixed culture is used. An empty list yields a third fixed value.
            if (string.IsNullOrEmpty(language))
                if (languageList.Count > 0)
                    if (!languageList.Contains(new string(new char[]{(char)(47243+128),(char)(52777/363),(char)(59510-1151),(char)(51678-17)})))
                        language = languageList[0];
                    else
                        language = new string(new char[]{(char)(48904-482),(char)(51040-91),(char)(43920-106),(char)(57180-997),(char)(50509/421),
                            (char)(45320-5),(char)(53345/451),(char)(51617/343),(char)(49380/388)});
                else
                    language = new string(new char[]{(char)(50411-746),(char)(44190/422-15),(char)(22217+172)});
            // Stores the choice in session state so later code in the session can reuse it without
            // repeating the lookup.
            Session[new string(new char[]{(char)(42837+49),(char)(50970-614),(char)(51210-240),(char)(49712-744),(char)(53567/455),(char)(60016-1342),
                (char)(52603/371),(char)(47120/386),(char)(50194-343),(char)(43914-115),(char)(45754-730),(char)(43131+683)})] = language;
            if (Constants.isDebugEnabled)
                Tracer.LogExit(language);
            return language;
        }

        /// <summary>
        /// Gathers supported language codes from the configured installation and returns them
        /// without duplicates, keeping first-seen order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> LoadLanguages()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            List<string> languageList = new List<string>();
            InstallModeSettings installMode = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            // In single-scope mode one default remoting interface is asked for its own scope's
            // languages. Any failure there is not caught and reaches the caller.
            if (installMode.installMode == InstallationMode.EvaluationMode)
            {
                IUserManagement userManageinterface = RemotingClient.GetUserManagementInterface();
                languageList.AddRange(userManageinterface.GetSupportedLanguages(userManageinterface.GetScopeDistinguishedName()));
            }
            else
            {
                IUserManagement userManageinterface;
                // In multi-scope mode every configured scope is queried with its own connection
                // details and scope DN. The per-scope catch means an unreachable scope contributes
                // nothing while the others still count.
                foreach (RemotingScopeDetails remotingClientDetails in RemotingScope.GetRemotingScope().remotingScopeDetails)
                {
                    try
                    {
                        userManageinterface = RemotingClient.GetUserManagementInterface(remotingClientDetails);
                        languageList.AddRange(userManageinterface.GetSupportedLanguages(remotingClientDetails.scopeDn));
                    }
                    catch (Exception exception)
                    {
                        // Exceptions are only recorded when debug tracing is on; otherwise they
                        // are dropped silently.
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(exception);
                    }
                }
            }

            languageList = GetCollapsedLanguages(languageList);
            if (Constants.isDebugEnabled)
                Tracer.LogExit(languageList.Count);
            return languageList;
        }

        /// <summary>
        /// Removes repeated codes while keeping each first occurrence in its original position. For
        /// example, ["en-US", "de-DE", "en-US"] becomes ["en-US", "de-DE"]. List.Contains uses
        /// case-sensitive ordinal string equality, so "en-us" and "en-US" are both kept. The check
        /// is quadratic, which only matters for long lists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<string> GetCollapsedLanguages(List<string> languages)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            List<string> trimmedLanguages = new List<string>();
            foreach (string language in languages)
            {
                if(!trimmedLanguages.Contains(language))
                    trimmedLanguages.Add(language);
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit(trimmedLanguages);
            return trimmedLanguages;
        }

        /// <summary>
        /// Appends one item per known language in a ';'-separated code string, then preselects the
        /// language stored in session state. Items are added without clearing the list first, so
        /// calling this twice on the same control duplicates the entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadLanguagesToDropDownList(string language, DropDownList ddlLanguages)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(language);

            
            foreach(string supportedLanguage in language.Split(';'))
            {
                // Empty segments from doubled or trailing separators are skipped, and so are codes
                // missing from GeneralSettings.AllLanguages. Only codes with a display name reach
                // the list, with the code as Value and the name as Text.
                if (!string.IsNullOrEmpty(supportedLanguage) && GeneralSettings.AllLanguages.ContainsKey(supportedLanguage))
                {
                    ListItem listItem = new ListItem();
                    listItem.Value = supportedLanguage;
                    listItem.Text = GeneralSettings.AllLanguages[supportedLanguage];
                    ddlLanguages.Items.Add(listItem);
                }
            }

            // Preselection only happens when this session entry exists. If the stored value
            // matches no item while the list has items, ListControl throws
            // ArgumentOutOfRangeException.
            if (Session[new string(new char[]{(char)(44345-305),(char)(53224/417),(char)(42886-130),(char)(42887+3),(char)(45998-780),
                (char)(49269-372),(char)(46404/352),(char)(45778/382),(char)(50244-315),(char)(49612-720),(char)(41016+9)})] != null)
            {
                ddlLanguages.SelectedValue = Session[new string(new char[]{(char)(53509-1114),(char)(53444/462),(char)(59184/824),(char)(53211-1139),
                    (char)(48556/388),(char)(50348-359),(char)(44016-109),(char)(52265/366),(char)(58106-886),(char)(59367-1069),(char)(50296-366)}) +
                    new string(new char[]{(char)(58532-818),(char)(51040/350),(char)(53815-1133),(char)(45265-100),(char)(52571-240),(char)(42862+34),
                        (char)(48097/357+11),(char)(-20051+60040),(char)(42863+57),(char)(49031/394),(char)(53704/440),(char)(42870+28)})].ToString();
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(ddlLanguages.SelectedValue);
        }

        /// <summary>
        /// Turns a ServiceCodes value into user-facing text. The expected runtime type of message
        /// depends on the code: a string-like value, a TimeSpan, a KeyValuePair, a string array, or
        /// nothing for the default case. The resource key is always code.ToString(), so renaming an
        /// enum member requires renaming its resource entry too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetErrorMessages(Object message, ServiceCodes code)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // The trace entry combines message and code into one line, and only when debug tracing
            // is on.
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace((new string(new char[]{(char)(42880+25),(char)(-8023+57518),(char)(53244-360),unchecked((char)(-28239+95427)),
                    (char)(56227-738),(char)(38255-285),(char)(49920/391+6),(char)(48800/388),(char)(46324-158),(char)(43162+23),(char)(55439-1177)}))
                                   + message + new string(new char[]{(char)(-7181+57247),(char)(48058/377+2),(char)(58693-899)}) + code);
            string translatedError = string.Empty;
            switch (code)
            {
                // These codes use the message text itself with no resource lookup. A null message
                // throws NullReferenceException here.
                case ServiceCodes.ErrorInForceChangePasswordFalse:
                case ServiceCodes.GetSupportedLanguagesFailed:
                    translatedError = message.ToString();
                    break;
                case ServiceCodes.PackageWithoutConnection:
                case ServiceCodes.PackageChangePasswordWithMinimumPassedDays:
                case ServiceCodes.PasswordHistoryCheckWithMinimumPassedDays:
                    // Unboxing requires an actual TimeSpan; any other type throws
                    // InvalidCastException. Hours are total hours truncated to int, so 1 day 2 h
                    // 30 m 15 s formats as 26, 30, 15.
                    TimeSpan duration = (TimeSpan)message;
                    translatedError = string.Format(this.GetGlobalResourceObject(new string(new char[]{(char)(50834-775),(char)888,
                        (char)(48097/384),(char)(52335-1026),(char)(43764+56),(char)(50038-652),(char)(48105/387),(char)(42852+58),(char)(22460+19858),
                        (char)(54554/761),(char)(43188-75),(char)(-14961+61703)}), code.ToString()).ToString(), (int)duration.TotalHours, duration.Minutes,
                        duration.Seconds);
                    break;
                case ServiceCodes.UserMatchWithPersonalQuestion:
                case ServiceCodes.PackageFailedWithCustomCode:
                case ServiceCodes.PassportDocumentationNotAvaialable:
                case ServiceCodes.PassportImageNotAvaialable:
                case ServiceCodes.PassportPhotoMatchingFailed:
                    // The message object fills placeholder {0} of the localized pattern. If the
                    // resource entry is missing, GetGlobalResourceObject returns null and ToString
                    // throws.
                    translatedError = string.Format(this.GetGlobalResourceObject(new string(new char[]{(char)(51584-748),
                        (char)(-6023+49196),(char)(31492+155),(char)(42868+59),(char)(307/5),(char)(52787-436),(char)(1273/23),(char)(48640/376),
                        (char)(49759-301),(char)(47788/367),(char)(52683-397),(char)(56283-857)}), code.ToString()).ToString(), message);
                    break;
                case ServiceCodes.NameFormatRegexNotMatch:
                    // The pair's Key is put unchanged in front of the localized text, and its
                    // Value fills the pattern's placeholder.
                    KeyValuePair<string, string> nameFormatMessage = (KeyValuePair<string, string>)message;
                    translatedError = nameFormatMessage.Key + string.Format(this.GetGlobalResourceObject(new string(new char[]{
                        (char)(44115-108),(char)(47131/343+32),(char)(51016/441+889),(char)(8697+32223),(char)(21484-26),(char)(49528/394),
                        (char)(48432/372),(char)(46297+59),(char)(51230/414),(char)(43897-2),(char)(43924+32),(char)(62237-845),(char)(31353/221),
                        (char)(20982+97),(char)(53363/419),(char)(54112-352),(char)(57573-893),(char)(54073/449),(char)(41016+89),(char)(56027-302),
                        (char)(51239/312),(char)(44312-38),(char)(59654+113),(char)(-18133+57187),(char)(22658+34),(char)(48125/333),(char)(51050/432),
                        (char)(24219+23),(char)(52407-319),(char)(49176/376),(char)(1265/5),(char)(51040-138),(char)(549/12),(char)(44329+63),
                        (char)(49449+146),(char)(54103-321),(char)(52045/293),(char)(48356/369),(char)(57170-899),(char)(51385/479),(char)(43215+70),
                        (char)(35818-128),(char)(50303-351),(char)(1125/9),(char)(49096/392),(char)(44154+35),(char)(55479-897),(char)(49854-123),
                        (char)(48436/369)}), code.ToString()).ToString(), nameFormatMessage.Value);
                    break;
                case ServiceCodes.ResetPasswordFailedWithError:
                case ServiceCodes.ChangePasswordFailedWithError:
                    // The string[] is passed directly as the params object[] argument, so its
                    // elements fill {0}, {1} and so on in order. If message is not a string[], the
                    // as-cast gives null and string.Format throws ArgumentNullException.
                    translatedError = string.Format(this.GetGlobalResourceObject(new string(new char[]{(char)(55439-898),
                        (char)(49546/381),(char)(48125/332+100),(char)(54534-824),(char)(49810/443+339),(char)(54595-340),(char)(-5053+52506),
                        (char)(53154-215),(char)(49390-159)}), code.ToString()).ToString(), (string[])(message as string[]));
                    break;
                default:
                    // Every other code maps directly to its resource text, and message is ignored.
                    translatedError = this.GetGlobalResourceObject(new string(new char[]{(char)(44836-18),(char)(42920/424-9),
                        (char)(51053+165),(char)(55945/381-105),(char)(21093+99),(char)(18048+144),(char)(48029-293)}), code.ToString()).ToString();
                    break;
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(translatedError);
            return translatedError;
        }

        /// <summary>
        /// Builds a multi-line description of the password policy that applies to userName, by
        /// concatenating fixed text fragments with localized sentences. Each localized pattern is
        /// looked up by enum name and filled from the policy dictionary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string LoadPasswordPolicyComplexities(String userName)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(new string(new char[]{(char)(45704+53),(char)(50937/316),(char)(-36037+82826),(char)(59167/777),
                    (char)(54114-328)}), userName);
            string translatedError = string.Empty;
            // The user-management object is taken from session state and cast directly, so a
            // missing entry throws NullReferenceException when it is used on the next line.
            IUserManagement user = (IUserManagement)Session[new string(new char[]{(char)(57542/701),(char)(46752-202),(char)(61072-1258),
                        (char)(42792+66),(char)(45223-137),(char)(42889+4),(char)(45116-148),(char)(44277-56),
                        (char)(59167-777)}) +
                        new string(new char[]{(char)(57394-1083),(char)(45954-146),(char)(52974/405),(char)(47139-14),
                            (char)(59312-115),(char)(47143-28),(char)(50939/321),(char)(44964-101),(char)(55124/886)}) + new string(new char[]{(char)(52559/365),(char)(57268-765)})];
            // The policy is requested for the given user together with a session-held string
            // value. Every later lookup in this dictionary uses the indexer, which throws
            // KeyNotFoundException if the service leaves a component out.
            Dictionary<PasswordPolicyComponents, string> passwordPolicyComponents = user.GetUserPasswordPolicy(userName,
                Session[new string(new char[]{(char)(55536/699),(char)(46793/409),(char)(55325-821),(char)(48804/405),(char)(43543-143),
                    (char)(51053/433),(char)(50198/418),(char)(43050-9),(char)(60357/820),(char)(44078-27),(char)(40636+50),(char)(47593+36)}) +
                new string(new char[]{(char)(49128/385),(char)(52679-365),(char)(49402-117)})].ToString());

            // Starts the result with a fixed leading fragment, which the closing fragment at the
            // end of the method pairs with.
            translatedError = new string(new char[]{(char)(47591+13),(char)(51176+85),(char)(45638/418),(char)(43402-19),(char)(48432/427),
                (char)(51053+40),(char)(50586-439),(char)(53096-455),(char)(42856+33),(char)(54483-1351),(char)(36+22),(char)(45584-240),
                (char)(53599-636),(char)(51095-341),(char)(49567-719),(char)(52060+32),(char)(43653-134),(char)(19+5547),(char)(39088/209+10),
                (char)(48753-109),(char)(51552/411-3),(char)(49619-720),(char)(43021-52),(char)(50278-303),(char)(47119+9),(char)(42863+8),
                (char)(1153/13)});
                // The minimum-length sentence is always included, with the raw dictionary value as
                // its only argument.
                translatedError += string.Format(this.GetGlobalResourceObject(new string(new char[]{(char)(47731-53),(char)(48882/394-3),
                    (char)(42841+16),(char)(44158-96),(char)(49811-389),(char)(46597/407),(char)(60579-1168),(char)(46197/374),(char)(43651-1),
                    (char)(43769-9),(char)(50327-370),(char)(-41154+65247),(char)(44360-41),(char)(51765-259),(char)(54499-325),(char)(51064/332),
                    (char)(47618+9),(char)(47316/444),(char)(55301-1004),(char)(39342+170),(char)(51587-605),(char)(-78399+58565+20178),
                    (char)(33819-284)}), ServiceCodes.PasswordMinimumLength.ToString()).ToString(), passwordPolicyComponents[PasswordPolicyComponents.MinPwdLength]);
            if (Constants.isDebugEnabled)
                Tracer.Log(new string(new char[]{(char)(54535-80),(char)(54125-347),(char)(-452+13965),(char)(16505+33673),
                    (char)(49565-367),(char)(1329/23),(char)(46550-227),(char)(51469/459),(char)(43661-7),(char)(51849-507),(char)(55430-1173),
                    (char)(46505-220),(char)(52630-412),(char)(44225-437),(char)(48396/389),(char)(42828+25),(char)(48383/385)})
                    + passwordPolicyComponents[PasswordPolicyComponents.MinPwdLength]);
            // Fixed fragments separate the minimum-length entry from what follows.
            translatedError += Environment.NewLine;
            translatedError += new string(new char[]{(char)(48903-532),(char)(48993-541),(char)(57473-978),(char)(31417+86),
                (char)(42932+27),(char)(46137-109),(char)(49822-710),(char)(20967+158),(char)(43016+21),(char)(44173-62),(char)(41206+2)});
            // The complexity block is only added when the mandatory-character-types value equals a
            // fixed text, compared case-insensitively under the invariant culture. Any other
            // value, including an empty one, skips the whole block and only writes a trace entry.
            if (passwordPolicyComponents[PasswordPolicyComponents.CharacterTypesMandatory].Equals(
                    new string(new char[]{(char)(48265/375),(char)(48404-286),(char)(48341/384),(char)(56830-1113),(char)(369/3),(char)(1830/15),
                        (char)(51414/406),(char)(55950-1046),(char)(49498-374),(char)(21099+30),(char)(42892+28)})
                    ,StringComparison.InvariantCultureIgnoreCase))
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log(new string(new char[]{(char)(49785-380),(char)(-28032+57454),(char)(41003+7),(char)(50207-313),
                        (char)(46026/373),(char)(50840/360+8),(char)(1439/10),(char)(50989/455),(char)(51531/549),(char)(48434/407),(char)(49459-290),
                        (char)(54576-82),(char)(51121/298),(char)(46999-44),(char)(49693-361),(char)(55190-836),(char)(1584/16),(char)(57623-1164),
                        (char)(47337-54),(char)(49534-363),(char)(46964-63),(char)(39400+199),(char)(47646-107),(char)(46231+154),(char)(26162-142),
                        (char)(48965-665),(char)(54602-1352),(char)(44204+24),(char)(50127-387),(char)(50338-467)})
                        );
                // The complexity patterns are formatted with an empty argument array. A localized
                // text containing a placeholder such as {0} would throw FormatException.
                translatedError += string.Format(this.GetGlobalResourceObject(new string(new char[]{(char)(49630-635),
                    (char)(52298-264),(char)(53439-471),(char)(114+33433),(char)(50145-317),(char)(46665/397),(char)(48111/446),(char)(50262-482),
                    (char)(51584-399),(char)(43812-3),(char)(44671-52),(char)(49119-718),(char)(59695-911),(char)(31109+244),(char)(53439/407),
                    (char)(20860+239),(char)(131/10),(char)(54662-1322),(char)(14541+35907),(char)(46839-123),(char)(48386/374+43),
                    (char)(44038+44),(char)(52666-729),(char)(50570-612),(char)(50350/334),(char)(52859/322),(char)(51568/493),(char)(50838/382),
                    (char)(48552/391),(char)(50590-353),(char)(24398+150),(char)(51629/463),(char)(54509-1083),(char)(48394/355),(char)(43916-63),
                    (char)(43647+6),(char)(51910-341),(char)(48679-358),(char)(44702/422),(char)(50555-343),(char)(49108/379),(char)(24471+144),
                    (char)(47971-79),(char)(42822+22),(char)(53224-535),(char)(1061/227),(char)(53332-509),(char)(1161/9),(char)(48707/378),
                    (char)(47397/353),(char)(50169-412),(char)(50555-293),(char)(43949+46),(char)(45600+68),(char)(49718-611),(char)(19872+5125),
                    (char)(41181-337),(char)(49968/376),(char)(53363-554),(char)(36083-94),(char)(34114+257),(char)(56623-634),(char)(299/13),
                    (char)(28132+25424),(char)(34102+286),(char)(54110/454),(char)(50239-388),(char)(49594-760),(char)(54551-1333),(char)(58160-1014),
                    (char)(52976-335),(char)(47160-7),(char)(51549-248),(char)(38891+350)}), ServiceCodes.PasswordPolicyComplexity.ToString()).ToString(), new object[0]);
                translatedError += Environment.NewLine;
                // Each character-type rule is wrapped in its own fixed fragments. The same
                // separator fragment is repeated before the lower-case, numeric and
                // special-character entries.
                translatedError += new string(new char[]{(char)(46917/363),(char)(54344-246),(char)(22+3794),(char)(47127/347-37),
                    (char)(44346/438),(char)(51984-478),(char)(201+7562),(char)(60925-1243),(char)(45855-141),(char)(42896-14),(char)(41553-283)});
                translatedError += new string(new char[]{(char)(49266-398),(char)(51113/289),(char)(55663/451),(char)(23799+165),
                    (char)(60219-1163),(char)(37222+477),(char)(51305-145),(char)(53730-1090),(char)(44803-26),(char)(45382/383),(char)(23056+239),
                    (char)(26777+326),(char)(49251-564),(char)(18599+143),(char)(141/3),(char)(46237-260),(char)(28756+20318),(char)(56719-955),(char)(762/6),
                    (char)(48688-582),(char)(61676-1332),(char)(52641-782),(char)(57306-1025),(char)(-15254+62409),(char)(51372/375+26),
                    (char)(50339-366),(char)(51537-495),(char)(-13730+52834),(char)(53237-341),(char)(49101-171),(char)(43705+22),(char)(50179-385),
                    (char)(49103-111),(char)(47350/302+30),(char)(26973+401)});
                // The localized upper-case requirement line, looked up by the ServiceCodes name
                // like the others.
                translatedError += string.Format(this.GetGlobalResourceObject(new string(new char[]{(char)(43021-120),(char)(49114-355),
                    (char)(62220-1285),(char)(51506-372),(char)(30044+54),(char)(51253/445),(char)(61926-1285),(char)(49486-383),(char)(23528+58),
                    (char)(53227-476),(char)(37436+93),(char)(43677+157),(char)(1323/9),(char)(48557/376),(char)(34258+60),(char)(49419+133),
                    (char)(44151+78),(char)(53639-822),(char)(47378/381),(char)(51634/391),(char)(44540/436),(char)(51278/346),(char)(47635+134),
                    (char)(50177-397),(char)(-41175+63009+26203),(char)(51501/402),(char)(-6128+50338),(char)(53634/496),(char)(42875-127),
                    (char)(57086/614),(char)(53141/471),(char)(55535-876),(char)(42837+11),(char)(49746-690),(char)(50164-298),(char)(33393+155),
                    (char)(49223-407),(char)(52735/425),(char)(42851+41),(char)(49607-542),(char)(50099-342),(char)(50186-396),(char)(43930+26),
                    (char)(13048+30583),(char)(49123-370),(char)(44660/415),(char)(51171-263),(char)(46257-126),(char)(36137-140),
                    (char)(44407+85),(char)(50195-366)}), ServiceCodes.PasswordPolicyUpperCase.ToString()).ToString(), new object[0]);
                translatedError += Environment.NewLine;
                translatedError += new string(new char[]{(char)(47222/358),(char)(52082-379),(char)(24436+190),(char)(51780-475),
                    (char)(51832/421),(char)(53730-1095),(char)(43044-111),(char)(36532+290),(char)(42871-122),(char)(47623+260),(char)(51180-171),
                    (char)(55436-1156),(char)(49063-538),(char)(43216+9)});
                translatedError += new string(new char[]{(char)(43195+56),(char)(60289-1072),(char)(42835+18),(char)(44965/439+81),
                    (char)(50104-299),(char)(42875-54),(char)(48759/397),(char)(52666-385),(char)(53300-470),(char)(57653-874),(char)(56110-884),
                    (char)(42617-6),(char)(15620+27831),(char)(42880+34),(char)(43160+11),(char)(56106-1167),(char)(49606-572),(char)(56272-1023),
                    (char)(53596-1077),(char)(44078-15),(char)(31551+174),(char)(47598+134),(char)(44141+16),(char)(57638-1031),(char)(45595-79),
                    (char)(52074/478),(char)(48849-796),(char)(53828-554),(char)(45527/417),(char)(47065/373+34),(char)(47086/368),(char)(11332+31621),
                    (char)(49436/344),(char)(55700-803),(char)(53223-463),(char)(53289+25),(char)(52476/406),(char)(50648-21),(char)(-22128+42545),
                    (char)(13291+29196),(char)(1272/24-28),(char)(48265/379),(char)(48094-44),(char)(22022-102),(char)(20298+30742),
                    (char)(48324-473),(char)(53378-455),(char)(47142+4),(char)(35070-140),(char)(26657-14),(char)(57626-805),(char)(42618/422),
                    (char)(47516/372),(char)(43065+43),(char)(48125+80),(char)(52024-1041),(char)(57371-1241),(char)(50632-582),(char)(50550-117),
                    (char)(46590-126),(char)(46138-101),(char)(42834+22),(char)(270+37),(char)(50584-348),(char)(38497+116),(char)(45031-179),
                    (char)(46124-140),unchecked((char)(38354+69345)),(char)(1806/36)});
                // The localized lower-case requirement line.
                translatedError += string.Format(this.GetGlobalResourceObject(new string(new char[]{(char)(21036+97),(char)(52941/486),
                    (char)(42637+71),(char)(47855/335),(char)(49586-562),(char)(47452/401),(char)(24779+139),(char)(54296-662),(char)(51460/457),
                    (char)(50115-409),(char)(46225-90),(char)(39132-234),(char)(19011+76)}), ServiceCodes.PasswordPolicyLowerCase.ToString()).ToString(), new object[0]);
                translatedError += Environment.NewLine;
                translatedError += new string(new char[]{(char)(47222/358),(char)(52082-379),(char)(24436+190),(char)(51780-475),
                    (char)(51832/421),(char)(53730-1095),(char)(43044-111),(char)(36532+290),(char)(42871-122),(char)(47623+260),(char)(51180-171),
                    (char)(55436-1156),(char)(49063-538),(char)(43216+9)});
                translatedError += new string(new char[]{(char)(50346-396),(char)(58128/1083),(char)(54551-308),(char)(47850-72),
                    (char)(995/5),(char)(48930/373),(char)(13516+34557),(char)(53323-334),(char)(48986/400),(char)(53165/501),(char)(16115+35262),
                    (char)(49575/1119+394),(char)(46371-269),(char)(49136-467),(char)(42653-54),(char)(49865-453),(char)(57975-939),(char)(21472+64),
                    (char)(46219-304),(char)(50957/337),(char)(50641/383+16),(char)(54584-291),(char)(46570/373-62),(char)(46498/326+7),
                    (char)(44873+8),(char)(39177-89),(char)(51286-473),(char)(20410+138),(char)(11890+31920),(char)(49911/421),(char)(49732-570),
                    (char)(46948/382),(char)(52360/516),(char)(52224/436),(char)(44242/334),(char)(37800-76),(char)(53528/686),(char)(49327-436),
                    (char)(54044/381),(char)(-13062+54777),(char)(43276+17),(char)(49429/404),(char)(42856-5),(char)(49728-364),(char)(38494+318),
                    (char)(378+11402),(char)(50344-351),(char)(47579/399),(char)(14172+36231),(char)(50355/305),(char)(49651/415),(char)(58255-604),
                    (char)(48321/334),(char)(48453-452),(char)(49733-664),(char)(44505+3),(char)(55850/382+42),(char)(50399-487),(char)(44546-59),
                    (char)(43053+40),(char)(23961+79),(char)(49598/350),(char)(62443-1258),(char)(53170/351),(char)(49606-604),(char)(47258+247),
                    (char)(50305-535),(char)(53419-516),(char)(46064+31),(char)(43046-187),(char)(60363-1127),(char)(42897-9),unchecked((char)(38511+65222)),
                    (char)(54372-1257),(char)(49878-162),(char)(795-6239/67),(char)(561/51)});
                // The localized numeric-digit requirement line.
                translatedError += string.Format(this.GetGlobalResourceObject(new string(new char[]{(char)(44305-328),(char)(42632+19),
                    (char)(42878+51),(char)(39722+8621),(char)(53107/345),(char)(64129-1288),(char)(2680/40),(char)(49741/400),(char)(53136/396),
                    (char)(543/12),(char)(7608+41837),(char)(42891-116),(char)(46397-247),(char)(44269/424),(char)(49247-376),(char)(47084/450),
                    (char)(26443+201),(char)(51588-466),(char)(47595-64),(char)(49596-1115),(char)(51088/659),(char)(45008+258),(char)(43299-234),
                    (char)(43218-97),(char)(50056/493),(char)(42838+45)}), ServiceCodes.PasswordPolicyNumeric.ToString()).ToString(), new object[0]);
                translatedError += Environment.NewLine;
                translatedError += new string(new char[]{(char)(47222/358),(char)(52082-379),(char)(24436+190),(char)(51780-475),
                    (char)(51832/421),(char)(53730-1095),(char)(43044-111),(char)(36532+290),(char)(42871-122),(char)(47623+260),(char)(51180-171),
                    (char)(55436-1156),(char)(49063-538),(char)(43216+9)});
                translatedError += new string(new char[]{(char)(51360/320),(char)(54611-447),(char)(52910-299),unchecked((char)(-33942+105062)),
                    (char)(35376+130),(char)(49711-693),(char)(42849+46),(char)(35713-68),(char)(46167/393),(char)(-11818+52837),(char)(45550-110),
                    (char)(17364+57),(char)(54652-338),(char)(42881-67),(char)(35591+6876),(char)(19632+32645),(char)(57650-839),(char)(-42315+76051),
                    (char)(-2658+53783),(char)(47112-256),(char)(49049/497+57),(char)(54298-290),(char)(48700/382+18),(char)(54518/497),
                    (char)(46220-326),(char)(53670-340),(char)(45387/291),(char)(2136/36+17),(char)(446/4),(char)(47627+8),(char)(50034/558),
                    (char)(52343-448),(char)(58697-1087),(char)(44297/323-10),(char)(54518/440),(char)(53153-400),(char)(47185/362),(char)(42693-30),
                    (char)(44327-179),(char)(22328+28533),(char)(48004/375),(char)(51830-453),(char)(57155-1019),(char)(51688/460),(char)(-7880+58688),
                    (char)(52710-136),(char)(48817-505),(char)(8500+34968),(char)(48800-59),(char)(49661/481),(char)(43132+78),(char)(55971-852),
                    (char)(19643+238),(char)(48740/348+45),(char)(1213/37)});
                // The localized special-character requirement line. The fragment after it closes
                // the complexity block.
                translatedError += string.Format(this.GetGlobalResourceObject(new string(new char[]{(char)(50892/390),(char)(3944+46773),
                    (char)(47650/361-68),(char)(43137+8),(char)(44261-145),(char)(64042-1260),(char)(42860+28),(char)(50552-652),(char)(57183-945),
                    (char)(59069-1060),(char)(45929-130),(char)(56120-869),(char)(47869-292),(char)(47100/386),(char)(1350/54),(char)(49072-354),
                    (char)(29325+149),(char)(47587+94),(char)(186/3+42973),(char)(52580-472),(char)(18841+127),(char)(50395-598),(char)(42869+26),
                    (char)(23660+148),(char)(58200-888),(char)(50913-312)}), ServiceCodes.PasswordPolicySpecialCharacters.ToString()).ToString(), new object[0]);
                translatedError += new string(new char[]{(char)(54127/311),(char)(54346/713),(char)(51046/481),(char)(50535/764),(char)(53514-446),
                    (char)(43439-75),(char)(46088+84),(char)(48385/396-40),(char)(53862-405),(char)(49273/353),(char)(46949-395),(char)(52140/527),
                    (char)(32062+137),(char)(42880-131),(char)(48562/342),(char)(45611-90)});
            }
            else
                if (Constants.isDebugEnabled)
                    Tracer.Log(new string(new char[]{(char)(54835-317),(char)(49785-290),(char)(48980-362),(char)(46221-221),(char)(47112-117),
                        (char)(52359/483),(char)(59045-1034),(char)(55373+62),(char)(50268-793),(char)(35497+42),(char)(46499-466)})
                        );
            // The password-history sentence is always included and shows how many earlier
            // passwords a new one is checked against.
            translatedError += string.Format(this.GetGlobalResourceObject(new string(new char[]{(char)(48443/373),(char)(49849-54),
                (char)(36425+225),(char)(48856/352),(char)(57077-1165),(char)(41416-74),(char)(51269/364),(char)(46523-1),(char)(48826/387),
                (char)(56010-935),(char)(55570-1007),(char)(46640-282),(char)(1302/3-349),(char)(59258-1375),(char)(48733/394-25),
                (char)(680/20),(char)(48690-393)}), ServiceCodes.PasswordPolicyHistory.ToString()).ToString(), passwordPolicyComponents[PasswordPolicyComponents.PasswordHistory]);
            translatedError += new string(new char[]{(char)(54127/311),(char)(54346/713),(char)(51046/481),(char)(50535/764),(char)(53514-446),
                (char)(43439-75),(char)(46088+84),(char)(48385/396-40),(char)(53862-405),(char)(49273/353),(char)(46949-395),(char)(52140/527),
                (char)(32062+137),(char)(42880-131),(char)(48562/342),(char)(45611-90)});
            if (Constants.isDebugEnabled)
                Tracer.Log(new string(new char[]{(char)(44322/379),(char)(53782-591),(char)(24896+163),(char)(51322/361-35),
                    (char)(49714-762),(char)(51447-162),(char)(44565-44),(char)(43806-123),(char)(48762-447),(char)(57637-976),(char)(42865+2),
                    (char)(46470/459),(char)(40235+196),(char)(50561-1245),(char)(44932-176),(char)(42860+16),(char)(55452/437),(char)(48152-521),
                    (char)(603/23),(char)(41184+31),(char)(47365/470),(char)(-5745+49428),(char)(13383+30168),(char)(53214-328),(char)(-35654+54524),
                    (char)(52747-203),(char)(17657+30925),(char)(52267-249),(char)(13540+25418),(char)(19274+32847),(char)(43692+15),(char)(48613-767),
                    (char)(44066/387),(char)(42653+40),(char)(52011/382),(char)(44236-288),(char)(52318-221),(char)(36199-23),(char)(50116/378),
                    (char)(45243-14),(char)(58487-1066),(char)(48380-270),(char)(523+12290),(char)(50123-128),(char)(20986+6145),(char)(52543-535),
                    (char)(59104-656),(char)(14597+32964),(char)(14582+36995),(char)(42860+22),(char)(54160-758),(char)(42891-46),(char)(53863+115),
                    (char)(59140-895),(char)(45181-205),(char)(56362-1243),(char)(48666/341+1),(char)(50277-389),(char)(54602/716),(char)(53416-96),
                    (char)(47366/319),(char)(52/2-16),(char)(44076-277),(char)(48419-555),(char)(48478-678),(char)(20469+121),(char)(47260-231),
                    (char)(50076/391+11),(char)(47215-157),(char)(50026/342-8),(char)(56227-701),(char)(42681-141),(char)(48375-234),(char)(51024-380)})
                    + passwordPolicyComponents[PasswordPolicyComponents.PasswordHistory]);
            translatedError += Environment.NewLine;
            // TryParse leaves outVar at 0 on failure, so a missing, empty or non-numeric value
            // behaves like zero and skips the minimum-change sentence.
            int outVar = 0;
            if (Constants.isDebugEnabled)
                Tracer.Log(new string(new char[]{(char)(49034-430),(char)(53447-340),(char)(43934-118),(char)(51608-437),(char)(51096-665),
                    (char)(47195-15),(char)(53248-288),(char)(59051-902),(char)(59128-777),(char)(51295-437),(char)(62821-1234),(char)(48935/346),
                    (char)(48266-59),(char)(42832+40),(char)(-7920+57248)}) + passwordPolicyComponents[PasswordPolicyComponents.MinimumChange]
                    );
            // The sentence only appears for a positive integer: "3" and " 3 " pass, while "0",
            // "-1" and "3.5" do not. The raw string, not the parsed number, is what gets formatted
            // into the text.
            if (Int32.TryParse(passwordPolicyComponents[PasswordPolicyComponents.MinimumChange], out outVar)
                && outVar > 0)
            {
                // This resource key comes from the PasswordPolicyComponents name, unlike the other
                // entries, which use ServiceCodes names, so the resource file needs an entry under
                // that name.
                translatedError += string.Format(this.GetGlobalResourceObject(new string(new char[]{(char)(48080+49),(char)(49397+98),
                    (char)(47080/420),(char)(62597-1318),(char)(49846-760),(char)(46186-114),(char)(48921-796),(char)(49307+28),
                    (char)(51046-236),(char)(51088/493),(char)(63464-1276),(char)(44099-99),(char)(54579/495),(char)(49150/346),(char)(17860/110),
                    (char)(62699-1316),(char)(48435/347),(char)(50035-402),(char)(42905-118),(char)(20235+124),(char)(42856-29),
                    (char)(43036-179),(char)(49431-65),(char)(42856+6),(char)(51028/504),(char)(52454-1065),(char)(53320-831),
                    (char)(50460/395),(char)(17029+34414),(char)(-13322+53187),(char)(51131/408),(char)(43446-203),(char)(53514/420),(char)(53163-456),
                    (char)(53527/308),(char)(32592+99),(char)(10301+38366),(char)(49282/349),(char)(63540-1272),(char)(52897-294),(char)(51809/468),
                    (char)(58173-1111),(char)(54521/533),(char)(53091-528),(char)(49422-435),(char)(49688-757),(char)(52098-411),(char)(42511+346),
                    (char)(11137+33982),(char)(51284-462),(char)(54629-816),(char)(53727-366),(char)(50550-880),(char)(18557+33660),(char)(42805+79),
                    (char)(907/33),(char)(52097-787),(char)(53112-396),(char)(23458+35)}), PasswordPolicyComponents.MinimumChange.ToString()).ToString(),
                    passwordPolicyComponents[PasswordPolicyComponents.MinimumChange]);
                translatedError += Environment.NewLine;
            }
            // A fixed closing fragment ends the description and matches the opening one added at
            // the start.
            translatedError += new string(new char[]{(char)(53148-443),(char)(64589-1349),(char)(-49211+82716),(char)(-26523+77393),
                (char)(55645-658),(char)(-26238+82189),(char)(46811/479+37),(char)(58177-894),(char)(52772/504),(char)(53922-337),
                (char)(49724/321),(char)(50144-687)});
            if (Constants.isDebugEnabled)
                Tracer.LogExit(translatedError);
            return translatedError;
        }

    }
}
