/*
 * The long-running tasks of the administrator's enrolment pages, run in the service's background:
 * auto-enrolment of a policy's users with answers read from the directory attributes mapped to the
 * questions (Admin/AutoEnrollUsers1.aspx), un-enrolment of a scope's users (Admin/AutoEnroll.aspx),
 * the resolve of a policy's or of picked objects' users and the invitations mailed to them
 * (Admin/InviteUnenrolledUsers.aspx). A task is known by its number until it is stopped; its
 * progress text and result lines are read with GetStatus. Also the user lists those pages filter.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Threading;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement
    {
        private sealed class LongRunningTask
        {
            public readonly LongRunningTaskStatus Status = new LongRunningTaskStatus();
            public volatile bool Stopped;
            public Thread Worker;

            public void Report(string progress, string result)
            {
                lock (Status)
                {
                    Status.ProgressText = progress;
                    if (result != null)
                        Status.Result.Add(result);
                }
            }
        }

        private static readonly Dictionary<int, LongRunningTask> tasks = new Dictionary<int, LongRunningTask>();
        private static int lastTaskId;

        /// <summary>
        /// Starts the task that the name gives, with the arguments its page passes, and returns its
        /// number.
        /// </summary>
        public int StartTask(string taskName, string operation, object[] args)
        {
            Action<LongRunningTask> work;
            switch (taskName)
            {
                case "SaveSelfServicePolicySettings":
                    work = task => AutoEnrollUsers(task, (string)args[0], (string)args[1], (string)args[2], (bool)args[5], (string)args[6]);
                    break;
                case "AutoCertificateEnrollment":
                    work = task => UnenrollUsers(task, (string)args[0], (string)args[2]);
                    break;
                case "ResolveSelfServicePolicy":
                case "GetViewUsersList":
                    work = task => ResolveUsers(task, SelfServicePolicySettings.GetClassFromXElement((string)args[1]).utilizers);
                    break;
                case "ResolveADObjects":
                    Policy picked = new Policy();
                    picked.dicPolicy[ScopeType.Domain] = (List<string>)args[0];
                    picked.dicPolicy[ScopeType.OU] = (List<string>)args[1];
                    picked.dicPolicy[ScopeType.Group] = (List<string>)args[2];
                    picked.dicPolicy[ScopeType.User] = (List<string>)args[4];
                    work = task => ResolveUsers(task, picked.GetXElementFromClass());
                    break;
                case "SendUnEnrolledNotifications":
                    work = task => SendInvitations(task, (List<string>)args[1], (string)args[2]);
                    break;
                default:
                    throw new NotSupportedException("No task " + taskName + " " + operation);
            }
            LongRunningTask started = new LongRunningTask();
            int id;
            lock (tasks)
            {
                id = ++lastTaskId;
                tasks[id] = started;
            }
            started.Worker = new Thread(() =>
            {
                try
                {
                    work(started);
                }
                catch (Exception ex)
                {
                    started.Report(ex.Message, null);
                }
                lock (started.Status)
                    started.Status.IsFinished = true;
            }) { IsBackground = true };
            started.Worker.Start();
            return id;
        }

        private static LongRunningTask GetTask(int taskId)
        {
            lock (tasks)
            {
                LongRunningTask task;
                if (!tasks.TryGetValue(taskId, out task))
                    throw new ArgumentException("No task " + taskId);
                return task;
            }
        }

        /// <summary>
        /// A copy of the task's progress: finished or not, its progress text and its result lines so far.
        /// </summary>
        public LongRunningTaskStatus GetStatus(int taskId)
        {
            LongRunningTaskStatus status = GetTask(taskId).Status;
            lock (status)
                return new LongRunningTaskStatus { IsFinished = status.IsFinished, ProgressText = status.ProgressText, Result = new List<string>(status.Result) };
        }

        /// <summary>
        /// Ends the task after the user it is working on, and forgets it.
        /// </summary>
        public void StopTask(int taskId)
        {
            LongRunningTask task = GetTask(taskId);
            task.Stopped = true;
            task.Worker.Join();
            lock (tasks)
                tasks.Remove(taskId);
        }

        /// <summary>
        /// The account names of the scope's users that the utilizers (a Policy string) hold,
        /// without the excluded ones unless withExcluded.
        /// </summary>
        private List<string> GetUsersInScope(string utilizers, bool withExcluded)
        {
            string excluded = withExcluded ? null : ExcludedScope();
            return Search(string.Empty, "(&(objectCategory=person)(objectClass=user))")
                .Select(result => First(result, "sAMAccountName"))
                .Where(name => { UserScope user = GetUserScope(name); return IsInScope(utilizers, user) && (excluded == null || !IsInScope(excluded, user)); })
                .ToList();
        }

        private bool IsEnrolled(string userName)
        {
            string userDn = GetUserDNFromUserName(userName, null);
            return userDn.Length > 0 && QuestionsAndAnswers.LoadQuestionsAndAnswers(LoadEnrollment(userDn)).questionsAndAnswers.Count > 0;
        }

        /// <summary>
        /// Saves the policy, then enrols each of its users, as the enrolment page does, with the
        /// values of the attributes mapped to the questions; a user already enrolled is skipped
        /// unless reenroll. Result lines: the account name and the code, joined by AutoEnrollDataJoiner.
        /// </summary>
        private void AutoEnrollUsers(LongRunningTask task, string policyXml, string policyName, string answersXml, bool reenroll, string domain)
        {
            SaveSelfServiceSettings(policyName, policyXml, GetScopeDistinguishedName(), null, null, null);
            Dictionary<string, string> attributes = QuestionsAndAnswers.LoadQuestionsAndAnswers(answersXml).questionsAndAnswers
                .ToDictionary(pair => pair.Key, pair => pair.Value[AnswerType.CaseSensitive].Replace(Constants.EnrollmentAnswerAttirbuteEncloseStart, string.Empty).Replace(Constants.EnrollmentAnswerAttirbuteEncloseEnd, string.Empty));
            List<string> users = GetUsersInScope(SelfServicePolicySettings.GetClassFromXElement(policyXml).utilizers, false);
            for (int i = 0; i < users.Count && !task.Stopped; i++)
            {
                ServiceCodes code = ServiceCodes.EnrollmentSkipped;
                if (reenroll || !IsEnrolled(users[i]))
                {
                    Dictionary<string, string> answers = new Dictionary<string, string>();
                    using (DirectoryEntry user = FindBySamAccountName(users[i]).GetDirectoryEntry())
                        foreach (KeyValuePair<string, string> pair in attributes)
                            answers[pair.Key] = GetValue(user, pair.Value);
                    object message = null;
                    EnrollUser(policyXml, answers, domain, users[i], null, string.Empty, GetScopeDistinguishedName(), string.Empty, string.Empty, ref code, ref message);
                }
                task.Report(string.Format("{0} of {1} users", i + 1, users.Count), users[i] + Constants.AutoEnrollDataJoiner + code);
            }
        }

        /// <summary>
        /// Removes the enrolment of each enrolled user of the scope that the policy names.
        /// </summary>
        private void UnenrollUsers(LongRunningTask task, string policyXml, string domain)
        {
            List<string> users = GetUsersInScope(SelfServicePolicySettings.GetClassFromXElement(policyXml).utilizers, true);
            for (int i = 0; i < users.Count && !task.Stopped; i++)
            {
                object message;
                ServiceCodes code = ServiceCodes.EnrollmentDataNotFound;
                if (IsEnrolled(users[i]))
                    DataManagement.CleanUpUserEnrollmentData(users[i], domain, out message, out code);
                task.Report(string.Format("{0} of {1} users", i + 1, users.Count), users[i] + Constants.AutoEnrollDataJoiner + code);
            }
        }

        private void ResolveUsers(LongRunningTask task, string utilizers)
        {
            List<string> users = GetUsersInScope(utilizers, false);
            for (int i = 0; i < users.Count && !task.Stopped; i++)
                task.Report(string.Format("{0} users found", i + 1), users[i]);
        }

        /// <summary>
        /// Mails each user with an address the invitation of the general settings in the language;
        /// result lines are the account name and Invited or NoMailAddress, joined by "|-|".
        /// </summary>
        private void SendInvitations(LongRunningTask task, List<string> users, string language)
        {
            string subject, text;
            MailConfigurationSettings.GetMailContent(GetGeneralSettings().InviteSettings, language ?? string.Empty, out subject, out text);
            for (int i = 0; i < users.Count && !task.Stopped; i++)
            {
                string mail = GetMailAddress(users[i]);
                ServiceCodes code = ServiceCodes.MailIdNotConfigured;
                string message;
                if (mail.Length > 0 && SendMail(null, mail, subject, text, out code, out message))
                    AuditLog.Write(AuditType.SelfService, Activity.EnrollmentNotification, users[i], GetDomainName(), string.Empty, string.Empty, string.Empty);
                task.Report(string.Format("{0} of {1} users", i + 1, users.Count), users[i] + "|-|" + (mail.Length == 0 ? "NoMailAddress" : code == ServiceCodes.MailSent ? "Invited" : code.ToString()));
            }
        }

        private string GetMailAddress(string userName)
        {
            SearchResult result = FindBySamAccountName(userName);
            return result == null ? string.Empty : First(result, "mail");
        }

        /// <summary>
        /// The attributes that the directory's users carry, by name.
        /// </summary>
        public List<string> GetUserSchemaAttributes()
        {
            return Search(string.Empty, "(&(objectCategory=person)(objectClass=user))")
                .SelectMany(result => result.Properties.PropertyNames.Cast<string>())
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(name => name, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>
        /// The users of the list that are enrolled (or, with enrolled false, not enrolled).
        /// </summary>
        public List<string> GetEnrolledOrUnenrolledUsersFormUsersList(List<string> users, string domain, bool enrolled)
        {
            return (users ?? new List<string>()).Where(user => IsEnrolled(user) == enrolled).ToList();
        }

        /// <summary>
        /// The users of the list that have no mail address.
        /// </summary>
        public List<string> GetUsersWithoutMailList(List<string> users, string gal1Path, string gal2Path)
        {
            return users.Where(user => GetMailAddress(user).Length == 0).ToList();
        }
    }
}
