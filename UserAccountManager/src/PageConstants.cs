/*
 * Page addresses and small constant holders of the web pages: redirect targets, query and
 * attribute names, grid column names, AJAX argument prefixes, CSS values and trace messages. A
 * constant naming a page names the existing page that does that job: administrators sign in at
 * Admin/Login.aspx, help-desk agents at HelpDesk/Default.aspx, end users at Login.aspx.
 */
namespace UserAccountManager
{
    /// <summary>Pages the help-desk settings page sends the operator to.</summary>
    public static class FileLocations
    {
        public const string SelectScopePage = "~/SelectScopePage.aspx";
    }

    /// <summary>Pages of the help-desk and search pages.</summary>
    public static class PagePaths
    {
        public const string LOGIN_PAGE = "~/HelpDesk/Default.aspx";
        /// <summary>Compared with the lower-cased base address the search result returns to.</summary>
        public const string FORGOT_PASSWORD_FIRST_TIME_REGISTRATION_VERIFICATION = "resetpassword.aspx";
    }

    /// <summary>Where the user search sends a visitor that is not signed in.</summary>
    public static class MessageConstants
    {
        public const string HELP_DESK_AGENT_REDIRECTION_PAGE = "~/HelpDesk/Default.aspx";
        public const string LOGIN_PAGE = "~/Login.aspx";
    }

    /// <summary>Grid column names of the user search result (SearchUserResult.aspx).</summary>
    public static class DataFields
    {
        public const string ACTION = "ACTION";
        /// <summary>The column of IUserManagement.GetUserDetailsBySearch that holds the user's GUID.</summary>
        public const string OBJECTGUID = "objectGUID";
    }
}

namespace UserAccountManager.Admin
{
    /// <summary>Pages of the licence page (Admin/License.aspx).</summary>
    public static class HelpLinks
    {
        public const string LINK_LOGIN = "~/Admin/Login.aspx";
    }

    /// <summary>Chart postback values and pages of the dashboard (Admin/WebForm1.aspx); the values
    /// are parsed with int.Parse, and 0 opens the report with the licence view.</summary>
    public static class ReportPages
    {
        public const string DefaultDetails = "0";
        public const string DefaultPWDExpDetails = "1";
        public const string DefaultDisabledDetails = "2";
        public const string DefaultLockedDetails = "3";
        public const string Login = "~/Admin/Login.aspx";
        public const string ADUserManagement = "~/Admin/Report/Reports.aspx";
    }

    /// <summary>Control attribute names of the policy list (Admin/Default.aspx).</summary>
    public static class AttributeKeys
    {
        public const string policyName = "policyName";
    }

    /// <summary>Prefixes of the AJAX arguments the policy list's menu sends (Admin/Default.aspx).</summary>
    public static class AjaxMenu
    {
        public const string Argument_Export = "Export:";
        public const string Argument_History = "History:";
        public const string Argument_Import = "Import:";
    }

    /// <summary>Markup formats of the help-desk objects on the licence page (Admin/License.aspx):
    /// {0} of imageFormat is the object kind; {0} and {1} of spanHideTextFormat are the image and name.</summary>
    public static class HelpDeskPickerHelper
    {
        public const string imageFormat = "<img border=\"0\" src=\"../App_Themes/CollapsibleTile/images/{0}.png\" alt=\"\" style=\"vertical-align: middle\"/>";
        public const string spanHideTextFormat = "{0} <span>{1}</span>";
        public const string separatorAdminsManaged = "<br/>";
    }
}

namespace UserAccountManager.Admin.usercontrols
{
    /// <summary>CSS property and values of the mail server control.</summary>
    public static class HTMLStyle
    {
        public const string display = "display";
        public const string inlineDisplay = "inline";
        public const string noneDisplay = "none";
    }
}

namespace UserAccountManager.User.Mobile
{
    /// <summary>Trace messages of the mobile reset page.</summary>
    public static class LogFlags
    {
        public const string QuestionAndAnswerFound = "Question and answer found";
        public const string RegistrationState = "Registration state";
        public const string RegistrationExit = "Registration exit";
        public const string ResetPasswordCall = "Reset password call";
        public const string ResetPasswordExit = "Reset password exit: scope {0}, user {1}";
        public const string ChangedPasswordStatus = "Changed password status: {0}";
        public const string PasswordNotMacting = "Passwords do not match";
    }
}

namespace ElreVanUserPasswordSelfServiceInterface
{
    /// <summary>Addresses shown on the pass-through authentication page (Admin/PassThroughAuthentication.aspx).
    /// Only that page imports this namespace, so it does not hide System.Configuration.ConfigurationManager.</summary>
    public static class ConfigurationManager
    {
        public const string PresentationWebSiteUrl = "/UserPasswordResetSuite/";
        public const string PresentationWebSiteAdminSiliImageLicense = "/UserPasswordResetSuite/Admin/License.aspx";
    }
}
