/*
 * Small enums and names of the web pages, written from their callers: master-page menu indexes
 * (Header.master's links run 0 Home, 1 Admin, 2 SelfService, 3 HelpDesk, 4 SelfUpdate, 5 Reports,
 * 6 License), the end-user pages UserMaster colours by name, self-update layout values, and the
 * names whose ToString() the pages use as resource keys, resource classes or callback prefixes.
 */
namespace UserAccountManager
{
    /// <summary>
    /// Header.master menu index of an admin page.
    /// </summary>
    public enum AdminPages
    {
        ExcludeObject = 10
    }

    /// <summary>
    /// Header.master menu index of a self-update page.
    /// </summary>
    public enum PAGE
    {
        LAYOUTS = 4
    }

    /// <summary>
    /// UserMaster menu entry of an end-user page.
    /// </summary>
    public enum ManagerConnectionTabs
    {
        SelfUpdate
    }

    /// <summary>
    /// The end-user pages under UserMaster, named as their .aspx files.
    /// </summary>
    public enum CurrentPage
    {
        SelfUpdate,
        ChangePassword,
        Enroll,
        AboutMe,
        ResetPassword
    }

    /// <summary>
    /// The positionY of an attribute in the left column of a self-update layout (the layout
    /// editor puts positionY 0 on the left).
    /// </summary>
    public enum ColumnTypes
    {
        FirstColumn = 0
    }

    /// <summary>
    /// Row count of a multi-line self-update box, as the layout editor shows it.
    /// </summary>
    public enum MultiLineTextBox
    {
        MultiLine = 4
    }

    /// <summary>
    /// A local resource key (Ddl_SelUnEnrPl) and a global resource class (strEnrollStatus).
    /// </summary>
    public enum ErrorString
    {
        Ddl_SelUnEnrPl,
        strEnrollStatus
    }

    /// <summary>
    /// Prefixes of the AJAX request arguments of the auto-enrolment page.
    /// </summary>
    public enum StringValue
    {
        AddDomains,
        AddObjects
    }

    /// <summary>
    /// Prefixes of the AJAX request arguments of the licence scope help.
    /// </summary>
    public enum HelpType
    {
        Admins,
        Managed
    }

    /// <summary>
    /// The process name passed to SelectScope.SetDefaultControlsSettings.
    /// </summary>
    public static class UIText
    {
        public const string All = "All";
    }
}
