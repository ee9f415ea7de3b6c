/*
 * Separates audit records into self-service, help-desk and failed-schedule kinds, and is marked
 * serializable.
 */
using System;
namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Type of Audit across involved servers
    /// </summary>
    [Serializable]
    public enum AuditType
    {
        SelfService = 0,
        HelpDesk = 1,
        ScheduleFailures = 2,
        // Names the web pages use, from another revision of this enum.
        AdvanceReportReset = 3,
        AdvanceReportUnlock = 4,
        All = 5,
        IdentityQuestionReport = 6,
        PWLogs = 7,
        UMLogs = 8
    }
}
