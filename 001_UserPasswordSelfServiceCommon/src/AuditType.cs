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
    }
}
