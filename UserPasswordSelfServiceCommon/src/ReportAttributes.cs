/*
 * Keeps, for each directory user report, the list of extra columns to show, and fills in a fixed
 * default set whenever a list is empty. Callers read and replace lists by ReportType through
 * GetAttributes and SetAttributes, which route to the per-report properties. SaveSettings joins
 * every list into a comma-separated string, writing one XML element per report under a title root.
 * LoadSettings splits those strings back on commas, and uses an empty list when an element is
 * missing or blank, so the defaults come back on the next read. Static properties hand out fresh
 * lists and dictionaries that pair each report type with its display label.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ElreVan.Utilities;

namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Binary serialization of this class carries the nine private lists as they are, not the
    /// filled-in defaults that the getters would produce.
    /// </summary>
    [Serializable]
    public class ReportAttributes
    {
        #region Public Members

        /// <summary>
        /// Builds a new three-item list on every access, so a caller that changes the returned list
        /// changes only its own copy.
        /// </summary>
        public static List<string> OuParents 
        {
            get
            {
                // The same three placeholders open the default column lists of most per-report
                // properties below.
                return new List<string>() { Reportplaceholders.PWD_TO_EXPIRE, Reportplaceholders.PWD_SELF_SERVICE_USER, Reportplaceholders.PWD_SELF_SERVICE_ADMIN };
            }
        }

        /// <summary>
        /// Maps each self-service report type to its display label from the resource class; a new
        /// dictionary is built on every read. Two keys share one label string, so the labels are
        /// not unique and can't be used to look a report type back up.
        /// </summary>
        public static Dictionary<ReportType, string> SelfServiceReports
        {
            get
            {
                return new Dictionary<ReportType, string>()
               {
                   { ReportType.SelfServiceUnlockAccount    , WspValueRes.UnlockAccountSelfService  } , 
                   { ReportType.SelfServiceResetPassword    , WspValueRes.ResetPasswordSelfService  } ,
                   { ReportType.SelfServiceChangePassword    , WspValueRes.ChangePasswordSelfService  },
                   { ReportType.EnrolledUsers               , WspValueRes.User_account_profiles_enrolled },
                   { ReportType.UnEnrolledUsers             , WspValueRes.User_account_profiles_unenrolled } ,
                   { ReportType.ResetPasswordFailedAttempt  , WspValueRes.Failed_password_reset_attempts } ,
                   { ReportType.UnlockAccountFailedAttempt  , WspValueRes.ActiveDirectoryParameters_FailedAccUnlockAttempts } ,
                   { ReportType.SelfUpdate                  , WspValueRes.ActiveDirectoryParameters_FailedAccUnlockAttempts } , 
                   { ReportType.SelfServiceAll              , WspValueRes.Self_Service } 
               };
            }
        }

        /// <summary>
        /// Help desk report types with their labels; the All entry sits next to the two
        /// single-action reports in the same map.
        /// </summary>
        public static Dictionary<ReportType, string> HelpDeskReports
        {
            get
            {
                return new Dictionary<ReportType, string>()
               {
                   { ReportType.HelpDeskUnlockAccount    , WspValueRes.UnlockAccountHelpDesk  } , 
                   { ReportType.HelpDeskResetPassword    , WspValueRes.ResetPasswordHelpDesk  } , 
                   { ReportType.HelpDeskAll              , WspValueRes.Help_Desk_Menu_Name } , 
               };
            }
        }

        /// <summary>
        /// The seven general report types listed here are the same ones that have their own column
        /// list in this class, apart from the enrolled and unenrolled lists.
        /// </summary>
        public static Dictionary<ReportType, string> GeneralReports
        {
            get
            {
                return new Dictionary<ReportType, string>()
               {
                   { ReportType.EnabledUsers            , WspValueRes.Enabled_users } , 
                   { ReportType.DisabledUsers            , WspValueRes.Disabled_users} , 
                   { ReportType.UnlockedUsers            , WspValueRes.Unlocked_users   } , 
                   { ReportType.LockedOutUsers           , WspValueRes.Locked_users }, 
                   { ReportType.PasswordExpiredUsers     , WspValueRes.PasswordChange_ExpiredPasswordAccountsOnly } , 
                   { ReportType.PasswordSoonToExpire     , WspValueRes.Soon_toexpire_password  } , 
                   { ReportType.InactiveUsers            , WspValueRes.Inactive_users } , 
               };
            }
        }

        /// <summary>
        /// Audit and top-level report entries; none of these types is handled by GetAttributes or
        /// SetAttributes, so they have no stored column list.
        /// </summary>
        public static Dictionary<ReportType, string> Reports
        {
            get
            {
                return new Dictionary<ReportType, string>()
               {
                   { ReportType.Reports              , WspValueRes.Reports_Menu_Name } , 
                   { ReportType.SelfServiceAudit     , WspValueRes.SelfServiceAudit } ,
                   { ReportType.HelpDeskAudit        , WspValueRes.HelpDeskAudit }
               };
            }
        }


        /// <summary>
        /// Like every per-report getter, this one fills the backing list in place when it is empty
        /// and returns that same list object. Later edits by the caller therefore change the stored
        /// settings directly.
        /// </summary>
        public List<string> EnabledUsers
        {
            get
            {
                // An empty list is never handed out. For example, after LoadSettings stores an
                // empty list, the first read adds PWD_TO_EXPIRE and PWD_SELF_SERVICE_USER, so this
                // report's columns can't stay empty.
                if (this.enabledUsers.Count == 0)
                {
                    this.enabledUsers.Add(Reportplaceholders.PWD_TO_EXPIRE);
                    this.enabledUsers.Add(Reportplaceholders.PWD_SELF_SERVICE_USER);
                }
                return this.enabledUsers;
            }
            set
            {
                // The setter stores the reference without copying, so the caller and this object
                // share one list.
                this.enabledUsers = value;
            }
        }

        public List<string> UnLockedUsers
        {
            get
            {
                // Same two-column default as the enabled, locked, disabled and unenrolled reports.
                if (this.unLockedUsers.Count == 0)
                {
                    this.unLockedUsers.Add(Reportplaceholders.PWD_TO_EXPIRE);
                    this.unLockedUsers.Add(Reportplaceholders.PWD_SELF_SERVICE_USER);
                }
                return this.unLockedUsers;
            }
            set
            {
                this.unLockedUsers = value;
            }
        }

        public List<string> EnrolledUsers
        {
            get
            {
                // This report has the largest fixed default: the three shared placeholders plus
                // two resource labels, Users_Groups and OUs, stored as column entries.
                if (this.enrolledUsers.Count == 0)
                {
                    this.enrolledUsers.Add(Reportplaceholders.PWD_TO_EXPIRE);
                    this.enrolledUsers.Add(Reportplaceholders.PWD_SELF_SERVICE_USER);
                    this.enrolledUsers.Add(Reportplaceholders.PWD_SELF_SERVICE_ADMIN);
                    this.enrolledUsers.Add(WspValueRes.Users_Groups);
                    this.enrolledUsers.Add(WspValueRes.OUs);
                }
                return this.enrolledUsers;
            }
            set
            {
                this.enrolledUsers = value;
            }
        }

        public List<string> UnEnrolledUsers
        {
            get
            {
                // Two-column default, the same as the enabled users report.
                if (this.unEnrolledUsers.Count == 0)
                {
                    this.unEnrolledUsers.Add(Reportplaceholders.PWD_TO_EXPIRE);
                    this.unEnrolledUsers.Add(Reportplaceholders.PWD_SELF_SERVICE_USER);
                }
                return this.unEnrolledUsers;
            }
            set
            {
                this.unEnrolledUsers = value;
            }
        }

        public List<string> PasswordExpiredUSers
        {
            get
            {
                // Four defaults: the three shared placeholders plus the OUs label.
                if (this.passwordExpiredUSers.Count == 0)
                {
                    this.passwordExpiredUSers.Add(Reportplaceholders.PWD_TO_EXPIRE);
                    this.passwordExpiredUSers.Add(Reportplaceholders.PWD_SELF_SERVICE_USER);
                    this.passwordExpiredUSers.Add(Reportplaceholders.PWD_SELF_SERVICE_ADMIN);
                    this.passwordExpiredUSers.Add(WspValueRes.OUs);
                }
                return this.passwordExpiredUSers;
            }
            set
            {
                this.passwordExpiredUSers = value;
            }
        }

        public List<string> InactiveUsers
        {
            get
            {
                // Three defaults: exactly the entries of OuParents, in the same order.
                if (this.inactiveUsers.Count == 0)
                {
                    this.inactiveUsers.Add(Reportplaceholders.PWD_TO_EXPIRE);
                    this.inactiveUsers.Add(Reportplaceholders.PWD_SELF_SERVICE_USER );
                    this.inactiveUsers.Add(Reportplaceholders.PWD_SELF_SERVICE_ADMIN);
                }
                return this.inactiveUsers;
            }
            set
            {
                this.inactiveUsers = value;
            }
        }

        public List<string> PaswordSoonToExpire
        {
            get
            {
                // Six defaults, including PASSWORD_TO_EXPIRE_SELFSERVICE_USER and
                // NON_DOMAIN_USERS, which no other report uses.
                if (this.paswordSoonToExpire.Count == 0)
                {
                    this.paswordSoonToExpire.Add(Reportplaceholders.PWD_TO_EXPIRE);
                    this.paswordSoonToExpire.Add(Reportplaceholders.PWD_SELF_SERVICE_USER);
                    this.paswordSoonToExpire.Add(Reportplaceholders.PWD_SELF_SERVICE_ADMIN);
                    this.paswordSoonToExpire.Add(Reportplaceholders.PASSWORD_TO_EXPIRE_SELFSERVICE_USER);
                    this.paswordSoonToExpire.Add(Reportplaceholders.NON_DOMAIN_USERS);
                    this.paswordSoonToExpire.Add(WspValueRes.OUs);
                }
                else
                {
                    // On every read of a non-empty list, the two PASSWORD_TO_EXPIRE_SELFSERVICE
                    // entries are swapped for the matching PWD_SELF_SERVICE entries. The user
                    // entry is replaced in place, or only dropped when the PWD entry is already
                    // there. For the admin entry, Remove drops only the first match, and Add
                    // appends at the end without checking whether the entry is already there.
                    if (this.paswordSoonToExpire.Contains(Reportplaceholders.PASSWORD_TO_EXPIRE_SELFSERVICE_USER))
                    {
                        if (this.paswordSoonToExpire.Contains(Reportplaceholders.PWD_SELF_SERVICE_USER))
                            this.paswordSoonToExpire.Remove(Reportplaceholders.PASSWORD_TO_EXPIRE_SELFSERVICE_USER);
                        else
                            this.paswordSoonToExpire[this.paswordSoonToExpire.IndexOf(Reportplaceholders.PASSWORD_TO_EXPIRE_SELFSERVICE_USER)] = Reportplaceholders.PWD_SELF_SERVICE_USER;
                    }
                    // The admin entry is swapped the same way as the user entry above, and the two
                    // checks are independent of each other.
                    if (this.paswordSoonToExpire.Contains(Reportplaceholders.PASSWORD_TO_EXPIRE_SELFSERVICE_ADMIN))
                    {
                        this.paswordSoonToExpire.Remove(Reportplaceholders.PASSWORD_TO_EXPIRE_SELFSERVICE_ADMIN);
                        this.paswordSoonToExpire.Add(Reportplaceholders.PWD_SELF_SERVICE_ADMIN);
                    }
                }
                return this.paswordSoonToExpire;
            }
            set
            {
                this.paswordSoonToExpire = value;
            }
        }

        public List<string> LockedUsers
        {
            get
            {
                // Two-column default, the same as the unlocked users report.
                if (this.lockedUsers.Count == 0)
                {
                    this.lockedUsers.Add(Reportplaceholders.PWD_TO_EXPIRE);
                    this.lockedUsers.Add(Reportplaceholders.PWD_SELF_SERVICE_USER);
                }
                return this.lockedUsers;
            }
            set
            {
                this.lockedUsers = value;
            }
        }

        public List<string> DisabledUsers
        {
            get
            {
                // Two-column default, the same as the other account-state reports.
                if (this.disabledUsers.Count == 0)
                {
                    this.disabledUsers.Add(Reportplaceholders.PWD_TO_EXPIRE);
                    this.disabledUsers.Add(Reportplaceholders.PWD_SELF_SERVICE_USER);
                }
                return this.disabledUsers;
            }
            set
            {
                this.disabledUsers = value;
            }
        }

        /// <summary>
        /// Reads the private fields rather than the properties, so no defaults are filled in and no
        /// entries are swapped here. A list that was never read, or is empty, is written as an
        /// empty element. The element order differs from the order LoadSettings reads in, which is
        /// harmless because each element is found by name.
        /// </summary>
        public static string SaveSettings(ReportAttributes report)
        {
            if (Constants.isDebugEnabled) { Tracer.LogEntrace(); }
            // Each list becomes one comma-joined string; entries that contain a comma will be
            // split into several entries when the settings are loaded again.
            String lockedUsers = CollapseAllAttributes(report.lockedUsers);
            String pwdExpired = CollapseAllAttributes(report.passwordExpiredUSers);
            String pwdToExpire = CollapseAllAttributes(report.paswordSoonToExpire);
            String disabledUsers = CollapseAllAttributes(report.disabledUsers);
            String enabledUsers = CollapseAllAttributes(report.enabledUsers);
            String enrolled = CollapseAllAttributes(report.enrolledUsers);
            String unenrolled = CollapseAllAttributes(report.unEnrolledUsers);
            String unlockedUsers = CollapseAllAttributes(report.unLockedUsers);
            String inactiveUsers = CollapseAllAttributes(report.inactiveUsers);

            // The root element is titleElt, and one child per report is added under it.
            XElement source = new XElement(titleElt);
            source.Add(new XElement(pwdExpiredUsersElt, pwdExpired));
            source.Add(new XElement(pwdSoonToExpireElt, pwdToExpire));
            source.Add(new XElement(disabledUsersElt, disabledUsers));
            source.Add(new XElement(lockedUsersElt, lockedUsers));
            source.Add(new XElement(enableUsersElt, enabledUsers));
            source.Add(new XElement(enrolledUsersElt, enrolled));
            source.Add(new XElement(unenrolledUsersElt, unenrolled ));
            source.Add(new XElement(unlockedUsersElt, unlockedUsers ));
            source.Add(new XElement(inactiveUsersElt, inactiveUsers ));
            if (Constants.isDebugEnabled) { Tracer.LogExit(); }
            // Returns the XML text rather than writing it anywhere; storing it is left to the
            // caller.
            return source.ToString();
        }


        /// <summary>
        /// Joins the non-empty items with commas and no spaces, for example A, empty, B gives
        /// "A,B". A null list, or one holding only null or empty items, gives an empty string.
        /// </summary>
        private static string CollapseAllAttributes(List<string> items)
        {
            if (Constants.isDebugEnabled) { Tracer.LogEntrace(); }
            string s = string.Empty;
            if (items == null)
            {
                return s;
            }
            foreach (string item in items)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    // Checking the text built so far, rather than the loop index, keeps skipped
                    // leading items from producing a leading comma.
                    if (!string.IsNullOrEmpty(s))
                    {
                        s += "," + item;
                    }
                    else
                    {
                        s = item;
                    }
                }
            }
            if (Constants.isDebugEnabled) { Tracer.LogExit(s); }
            return s;
        }

        /// <summary>
        /// Returns null when the file at Constants.ReportAttributesXmlPath doesn't exist. A file
        /// that exists but holds malformed XML makes XElement.Load throw, and that exception is not
        /// caught here.
        /// </summary>
        public static XElement LoadXml()
        {
            if (Constants.isDebugEnabled) { Tracer.LogEntrace(); }
            XElement element = null;
            if (File.Exists(Constants.ReportAttributesXmlPath))
            {
                element = XElement.Load(Constants.ReportAttributesXmlPath);
            }
            if (Constants.isDebugEnabled) { Tracer.LogExit(); }
            return element;
        }

        /// <summary>
        /// Replaces one report's list by reference. Report types without a case, such as the
        /// self-service, help desk and audit types, are silently ignored.
        /// </summary>
        public void SetAttributes(ReportType reportType, List<string> attributes)
        {
            if (Constants.isDebugEnabled) { Tracer.LogEntrace(); }
            switch (reportType)
            {
                // Assigning through the properties rather than the fields gives the same result
                // here, because the setters only store the value.
                case ReportType.PasswordSoonToExpire:
                    PaswordSoonToExpire = attributes;
                    break;
                case ReportType.PasswordExpiredUsers:
                    PasswordExpiredUSers = attributes;
                    break;
                case ReportType.UnlockedUsers:
                    UnLockedUsers = attributes;
                    break;
                case ReportType.LockedOutUsers:
                    LockedUsers = attributes;
                    break;
                case ReportType.InactiveUsers:
                    InactiveUsers = attributes;
                    break;
                case ReportType.EnabledUsers:
                    EnabledUsers = attributes;
                    break;
                case ReportType.DisabledUsers:
                    DisabledUsers = attributes;
                    break;
                case ReportType.EnrolledUsers:
                    EnrolledUsers = attributes;
                    break;
                case ReportType.UnEnrolledUsers:
                    UnEnrolledUsers = attributes;
                    break;
            }
            if (Constants.isDebugEnabled) { Tracer.LogExit(); }
        }

        /// <summary>
        /// Returns the live stored list for the nine handled report types, with defaults filled in
        /// by the getter, so changes to it persist. Any other type gets a new empty list that is
        /// not stored anywhere.
        /// </summary>
        public List<string> GetAttributes(ReportType reportType)
        {
            if (Constants.isDebugEnabled) { Tracer.LogEntrace(); }
            List<string> list = new List<string>();
            switch (reportType)
            {
                case ReportType.PasswordSoonToExpire:
                    // For this report, reading through the property also runs the entry swap in
                    // the getter, so the stored list can change during this read.
                    list = PaswordSoonToExpire;
                    break;
                case ReportType.PasswordExpiredUsers:
                    list = PasswordExpiredUSers;
                    break;
                case ReportType.UnlockedUsers:
                    list = UnLockedUsers;
                    break;
                case ReportType.LockedOutUsers:
                    list = LockedUsers;
                    break;
                case ReportType.InactiveUsers:
                    list = InactiveUsers;
                    break;
                case ReportType.EnabledUsers:
                    list = EnabledUsers;
                    break;
                case ReportType.DisabledUsers:
                    list = DisabledUsers;
                    break;
                case ReportType.EnrolledUsers:
                    list = EnrolledUsers;
                    break;
                case ReportType.UnEnrolledUsers:
                    list = UnEnrolledUsers;
                    break;
            }
            // The trace records only the number of entries, not the entries themselves.
            if (Constants.isDebugEnabled) { Tracer.LogExit(list.Count); }
            return list;
        }

        /// <summary>
        /// A null or empty string gives a fresh instance whose getters return defaults. Parse sits
        /// outside every try block, so malformed XML throws to the caller. Each report is then read
        /// on its own, and a missing element fails only that report.
        /// </summary>
        public static ReportAttributes LoadSettings(string xmlString)
        {
            if (Constants.isDebugEnabled) { Tracer.LogEntrace(); }
            ReportAttributes report = new ReportAttributes();
            if (!string.IsNullOrEmpty(xmlString))
            {
                // The root name is not checked; only the child elements are looked up, by name.
                XElement element = XElement.Parse(xmlString);
                
                #region Disabled User

                try
                {
                    // A missing child makes Element return null, so reading Value throws
                    // NullReferenceException; the catch below turns that into an empty list. Value
                    // joins all text inside the element, and Split keeps empty pieces, so "A,,B"
                    // gives A, an empty entry, and B.
                    if (!string.IsNullOrEmpty(element.Element(disabledUsersElt).Value.ToString()))
                        report.DisabledUsers = element.Element(disabledUsersElt).Value.Split(',').ToList();
                    else
                        report.DisabledUsers = new List<string>();
                }
                catch (Exception error)
                {
                    if (Constants.isDebugEnabled) { Tracer.LogException(error); }
                    // An empty list here isn't final, because the getter replaces it with the
                    // defaults on the next read.
                    report.DisabledUsers = new List<string>();
                }
                #endregion

                #region Enabled User

                try
                {
                    // The element name is "enableUsers", which must match the name SaveSettings
                    // writes; renaming either one would make older saved settings load as
                    // defaults.
                    if (!string.IsNullOrEmpty(element.Element(enableUsersElt).Value.ToString()))
                        report.EnabledUsers = element.Element(enableUsersElt).Value.Split(',').ToList();
                    else
                        report.EnabledUsers = new List<string>();
                }
                catch (Exception error)
                {
                    if (Constants.isDebugEnabled) { Tracer.LogException(error); }
                    report.EnabledUsers = new List<string>();
                }
                #endregion

                #region Enrolled User

                try
                {
                    // A saved list is taken as it stands. The getter does not merge it with the
                    // five defaults, so columns missing from the saved text stay missing.
                    if (!string.IsNullOrEmpty(element.Element(enrolledUsersElt).Value.ToString()))
                        report.EnrolledUsers = element.Element(enrolledUsersElt).Value.Split(',').ToList();
                    else
                        report.EnrolledUsers = new List<string>();
                }
                catch (Exception error)
                {
                    if (Constants.isDebugEnabled) { Tracer.LogException(error); }
                    report.EnrolledUsers = new List<string>();
                }
                #endregion

                #region Unenrolled User

                try
                {
                    if (!string.IsNullOrEmpty(element.Element(unenrolledUsersElt).Value.ToString()))
                        report.UnEnrolledUsers = element.Element(unenrolledUsersElt).Value.Split(',').ToList();
                    else
                        report.UnEnrolledUsers = new List<string>();
                }
                catch (Exception error)
                {
                    if (Constants.isDebugEnabled) { Tracer.LogException(error); }
                    report.UnEnrolledUsers = new List<string>();
                }
                #endregion

                #region Locked User

                try
                {
                    if (!string.IsNullOrEmpty(element.Element(lockedUsersElt).Value.ToString()))
                        report.LockedUsers = element.Element(lockedUsersElt).Value.Split(',').ToList();
                    else
                        report.LockedUsers = new List<string>();
                }
                catch (Exception error)
                {
                    if (Constants.isDebugEnabled) { Tracer.LogException(error); }
                    report.LockedUsers = new List<string>();
                }
                #endregion

                #region Unlocked User

                try
                {
                    if (!string.IsNullOrEmpty(element.Element(unlockedUsersElt).Value.ToString()))
                        report.UnLockedUsers = element.Element(unlockedUsersElt).Value.Split(',').ToList();
                    else
                        report.UnLockedUsers = new List<string>();
                }
                catch (Exception error)
                {
                    if (Constants.isDebugEnabled) { Tracer.LogException(error); }
                    report.UnLockedUsers = new List<string>();
                }
                #endregion

                #region PasswordExpired User

                try
                {
                    if (!string.IsNullOrEmpty(element.Element(pwdExpiredUsersElt).Value.ToString()))
                        report.PasswordExpiredUSers = element.Element(pwdExpiredUsersElt).Value.Split(',').ToList();
                    else
                        report.PasswordExpiredUSers = new List<string>();
                }
                catch (Exception error)
                {
                    if (Constants.isDebugEnabled) { Tracer.LogException(error); }
                    report.PasswordExpiredUSers = new List<string>();
                }
                #endregion

                #region Soon to Expire User

                try
                {
                    // Any PASSWORD_TO_EXPIRE_SELFSERVICE entries loaded here are swapped for the
                    // PWD_SELF_SERVICE entries the first time the property is read.
                    if (!string.IsNullOrEmpty(element.Element(pwdSoonToExpireElt).Value.ToString()))
                        report.PaswordSoonToExpire = element.Element(pwdSoonToExpireElt).Value.Split(',').ToList();
                    else
                        report.PaswordSoonToExpire = new List<string>();
                }
                catch (Exception error)
                {
                    if (Constants.isDebugEnabled) { Tracer.LogException(error); }
                    report.PaswordSoonToExpire = new List<string>();
                }
                #endregion

                #region Inactive Users
                try
                {
                    // Inactive users is the last element SaveSettings writes, so it is read last
                    // here as well.
                    if (!string.IsNullOrEmpty(element.Element(inactiveUsersElt).Value.ToString()))
                        report.InactiveUsers = element.Element(inactiveUsersElt).Value.Split(',').ToList();
                    else
                        report.InactiveUsers = new List<string>();
                }
                catch (Exception error)
                {
                    if (Constants.isDebugEnabled) { Tracer.LogException(error); }
                    report.InactiveUsers = new List<string>();
                }
                #endregion
            }
            if (Constants.isDebugEnabled) { Tracer.LogExit(); }
            // Report types with no element in the XML keep their empty fields, so their getters
            // produce defaults.
            return report;
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Each backing list starts empty rather than null, so the getters' Count checks work on a
        /// fresh instance. Emptiness is the only signal that triggers the defaults.
        /// </summary>
        private List<string> passwordExpiredUSers = new List<string>();
        private List<string> paswordSoonToExpire = new List<string>();
        private List<string> lockedUsers = new List<string>();
        private List<string> disabledUsers = new List<string>();
        private List<string> enrolledUsers = new List<string>();
        private List<string> unEnrolledUsers = new List<string>();
        private List<string> unLockedUsers = new List<string>();
        private List<string> enabledUsers = new List<string>();
        private List<string> inactiveUsers = new List<string>();


        #endregion

        #region Serializer Tags

        /// <summary>
        /// These names are the contract between SaveSettings and LoadSettings. Changing one makes
        /// the matching report load as an empty list, and so as defaults, for XML saved with the
        /// old name.
        /// </summary>
        private static readonly string titleElt = "title";
        private static readonly string pwdExpiredUsersElt = "passwordExpiredUsers";
        private static readonly string pwdSoonToExpireElt = "passwordSoonToExpireUsers";
        private static readonly string disabledUsersElt = "disabledUsers";
        private static readonly string lockedUsersElt = "lockedUsers";
        private static readonly string enableUsersElt = "enableUsers";
        private static readonly string enrolledUsersElt = "enrolledUsers";
        private static readonly string unenrolledUsersElt = "unenrolledUsers";
        private static readonly string unlockedUsersElt = "unlockedUsers";
        private static readonly string inactiveUsersElt = "inactiveUsers";
        #endregion

    }
}
