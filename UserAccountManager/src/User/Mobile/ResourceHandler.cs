/*
 * The texts and keys of the mobile enrolment page (User/Mobile/Enroll.aspx): CR holds resource
 * keys, CSS classes and small texts, SV session keys, BF button and trace markers, QS query keys and
 * G the image address prefix. ResourceHandler gives the text of a key; the keys of this build are
 * their own texts. Session keys of a slot that User/Mobile/Home.aspx fills hold the key it writes.
 */
namespace UserPasswordSelfServiceCommon.Resources
{
    /// <summary>Gives the text of a key of CR, SV, BF, QS or G.</summary>
    public static class ResourceHandler
    {
        /// <summary>
        /// Performs no lookup: a null key comes back as null, so callers that concatenate the
        /// result or call methods on it must handle that case themselves.
        /// </summary>
        public static string GetTextByKey(string key)
        {
            return key;
        }

        /// <summary>
        /// Works like GetTextByKey, except that it never returns null. A null key gives
        /// string.Empty, and any other key, the empty string included, is returned unchanged.
        /// </summary>
        public static string GetNullorEmptyTextByKey(string key)
        {
            return key ?? string.Empty;
        }
    }

    /// <summary>Resource keys, CSS classes and texts.</summary>
    public static class CR
    {
        /// <summary>Global resource class (App_GlobalResources/ErrorMessages.resx).</summary>
        public const string ExResource = "ErrorMessages";
        /// <summary>
        /// Has the same text "ForceReset" as SV.ForceReset. Because these are const fields, their
        /// values are copied into calling code at compile time, so changing one means rebuilding
        /// its callers.
        /// </summary>
        public const string AppSettingsForceReset = "ForceReset";
        public const string QSReq = "user";
        public const string UserPage = "UserPage";
        /// <summary>
        /// The leading "~" makes this path relative to the application root rather than to the
        /// current page.
        /// </summary>
        public const string ByPassPage = "~/User/Mobile/Home.aspx";
        public const string UseeEnrollMode = "Enroll";
        public const string Captcha = "RadCaptcha1";
        /// <summary>
        /// DefaultLang and EnDefaultLang hold the same text, so comparing a language name against
        /// either gives the same result.
        /// </summary>
        public const string DefaultLang = "English";
        public const string EnDefaultLang = "English";
        /// <summary>
        /// The four error classes share one CSS class name, and so do the three label classes, so
        /// swapping one for another changes no styling while their values stay equal.
        /// </summary>
        public const string ErrorCss = "ErrorLabel";
        public const string ErrorCss1 = "ErrorLabel";
        public const string ErrorCss2 = "ErrorLabel";
        public const string ErrorCss3 = "ErrorLabel";
        public const string LabelCss = "Label";
        public const string LabelCss1 = "Label";
        public const string LabelCss2 = "Label";
        public const string AlignCenter = "center";
        public const string LeftJustified = "left";
        public const string BorderBrown = "Brown";
        /// <summary>
        /// AutoComplete and Off together make the HTML attribute autocomplete="off".
        /// </summary>
        public const string AutoComplete = "autocomplete";
        public const string Off = "off";
        /// <summary>
        /// The trailing space lets a number follow directly, for example "Minimum length: 8".
        /// </summary>
        public const string Minlength = "Minimum length: ";
        public const string Pwdconf = "The passwords do not match.";
        /// <summary>
        /// A composite format string. string.Format(CR.LblAnsLenth, "Answer 2", 4) gives "Answer 2
        /// needs at least 4 characters.", and leaving out the second argument makes Format throw
        /// FormatException.
        /// </summary>
        public const string LblAnsLenth = "{0} needs at least {1} characters.";
        public const string SumHide = "SumHide";
        /// <summary>
        /// From here on, each text is the same as its constant's name, so LblShow is "LblShow".
        /// </summary>
        public const string LblExPolicyS1 = "LblExPolicyS1";
        public const string LblExAUTH1 = "LblExAUTH1";
        public const string LblExAUTH6 = "LblExAUTH6";
        public const string LblExpwdnull = "LblExpwdnull";
        public const string LblFeatureErr = "LblFeatureErr";
        public const string LblPolicyChanged = "LblPolicyChanged";
        public const string LblConnect = "LblConnect";
        public const string LblPwdRequest = "LblPwdRequest";
        public const string LblAsmodifyDone = "LblAsmodifyDone";
        public const string LblNoOfQsnText = "LblNoOfQsnText";
        public const string LblAnswer = "LblAnswer";
        public const string LblQuesInvalid = "LblQuesInvalid";
        public const string LblResultQuestion = "LblResultQuestion";
        public const string LblShow = "LblShow";
        public const string LblHide = "LblHide";
        public const string LblError = "LblError";
        public const string LblAccountExists = "LblAccountExists";
        public const string LblClose = "LblClose";
        public const string LblUserFunctInval = "LblUserFunctInval";
        public const string LblExMssg = "LblExMssg";
        public const string LblExMssgBaseL = "LblExMssgBaseL";
        public const string LblExMssgLicPwd = "LblExMssgLicPwd";
        public const string LblExMssgLicPwdNot = "LblExMssgLicPwdNot";
        public const string CustQsn = "CustQsn";
        public const string UserQsnSelectDefault = "UserQsnSelectDefault";
        public const string MininCharLabel = "MininCharLabel";
        public const string MandatoryQsnLabel = "MandatoryQsnLabel";
        public const string WmsgUserQsn = "WmsgUserQsn";
        public const string WmsgQsnUnique = "WmsgQsnUnique";
        public const string WmsgQuestion = "WmsgQuestion";
        public const string ServiceErrMsg = "ServiceErrMsg";
        public const string ErrorEmpty = "ErrorEmpty";
    }

    /// <summary>Session keys.</summary>
    public static class SV
    {
        /// <summary>
        /// Several session key texts differ from the member names, for example Domain is
        /// "domainName" and UserCache is "Password", so code that reads the session must use the
        /// constant, not the member name.
        /// </summary>
        public const string RemotingObject = "userManagementInterface";
        public const string DomainBase = "scopeDn";
        public const string Domain = "domainName";
        public const string LicenseStatus = "isLicensed";
        /// <summary>
        /// Not the same as CR.DefaultLang: this is the session key "requiredLanguage", while
        /// CR.DefaultLang holds the value "English".
        /// </summary>
        public const string DefaultLang = "requiredLanguage";
        public const string UserName = "UserName";
        public const string UserCache = "Password";
        public const string SelfServiceSetting = "SelfServicePolicySettings";
        public const string GeneralSettings = "GeneralSettings";
        public const string ForceReset = "ForceReset";
        public const string QuesAnsDic = "QuesAnsDic";
        public const string QuesAnsList = "QuesAnsList";
        public const string UIMode = "UIMode";
        public const string CaptchaVerified = "CaptchaVerified";
        public const string CurrentQuestion = "CurrentQuestion";
        public const string ClientAddress = "ClientAddress";
        public const string ImagePath = "ImagePath";
        public const string Pageaccesspasswordchange = "Pageaccesspasswordchange";
        public const string StartIndex = "StartIndex";
        public const string LicenseStatusCode = "LicenseStatusCode";
    }

    /// <summary>Button command arguments, markup and trace texts.</summary>
    public static class BF
    {
        public const string First = "First";
        public const string Login = "Login";
        public const string Pwdchng = "Pwdchng";
        /// <summary>
        /// A self-closing HTML line break written as raw markup, so it shows as a break only where
        /// the text is not HTML-encoded.
        /// </summary>
        public const string HTMLBreak = "<br/>";
        /// <summary>
        /// A whole sentence rather than a key name, unlike the other members of this class.
        /// </summary>
        public const string QuestionLenghtFail = "Answer length check failed";
        public const string EnrollValidtn = "EnrollValidation";
    }

    /// <summary>Query-string keys; Enroll.aspx itself sends "?lang=".</summary>
    public static class QS
    {
        public const string Lang = "lang";
    }

    /// <summary>The prefix of the logo address.</summary>
    public static class G
    {
        /// <summary>
        /// An application-root prefix: "~/" followed by "images/logo.png" gives
        /// "~/images/logo.png", which ASP.NET image controls resolve against the application root.
        /// </summary>
        public const string ImageUrl = "~/";
    }
}
