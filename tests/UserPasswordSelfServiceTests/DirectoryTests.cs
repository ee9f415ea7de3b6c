/*
 * Exercises DataManagement, ClassStoreManagement and SecurityOperation from
 * UserPasswordSelfServiceCommon against a directory read from an XML file. The constructor walks
 * up from the test binaries to the stubs folder and copies its seed directory.xml into a new temp
 * folder. It points the DIRECTORY_STANDIN_FILE environment variable at that copy and makes sure
 * DataStoreSettings.GetClass returns an instance. Mode then switches that one process-wide
 * instance between keeping data in the directory and keeping it in files under the temp folder;
 * the theories run each case once per StorageMode. xUnit builds a new instance for each test, and
 * Dispose deletes its folder.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Security.Principal;
using System.Xml.Linq;
using UserPasswordSelfServiceCommon;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>
    /// Common's data store, class stores and permission checks on the directory stand-in. Each test
    /// gets its own copy of the seed directory and its own store folders.
    /// </summary>
    public class DirectoryTests : IDisposable
    {
        /// <summary>
        /// Distinguished names of seeded entries; the tests use jdoe and asmith as the account
        /// names of John Doe and Alice Smith.
        /// </summary>
        private const string Domain = "DC=example,DC=local";
        private const string JohnDoe = "CN=John Doe,OU=Sales," + Domain, AliceSmith = "CN=Alice Smith,OU=Sales," + Domain;
        private const string Administrator = "CN=Administrator,CN=Users," + Domain;
        /// <summary>
        /// A GUID in "N" format (32 hex digits, no dashes) makes each test's folder name unique.
        /// </summary>
        private readonly string folder;
        /// <summary>
        /// The instance GetClass returns for the whole process; Mode changes it in place, so a mode
        /// set by one test is what later tests see until they set their own.
        /// </summary>
        private readonly DataStoreSettings store;

        public DirectoryTests()
        {
            folder = Path.Combine(Path.GetTempPath(), "upss-directory-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // If no ancestor holds a stubs folder, root becomes null and the loop throws
            // NullReferenceException.
            DirectoryInfo root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(root.FullName, "stubs")))
                root = root.Parent;
            string directory = Path.Combine(folder, "directory.xml");
            File.Copy(Path.Combine(root.FullName, "stubs", "DirectoryServices", "seed", "directory.xml"), directory);
            // Set before any directory or settings call, so everything below reads this test's
            // copy.
            Environment.SetEnvironmentVariable("DIRECTORY_STANDIN_FILE", directory);
            store = DataStoreSettings.GetClass();
            if (store == null)
            {
                // GetClass keeps the first settings it reads for the whole process; the tests then
                // point that one instance at their own folders and mode.
                new DataStoreSettings { storageMode = StorageMode.FileSystem, settingsLocation = folder, enrollmentDataLocation = folder }.SaveXml(Constants.DataStoreSettingsXmlPath);
                // The file written just above exists only for this read; it is deleted once the
                // instance is held.
                store = DataStoreSettings.GetClass();
                File.Delete(Constants.DataStoreSettingsXmlPath);
            }
        }

        public void Dispose()
        {
            // Recursive, so the directory copy and the settings and enrollment folders go with it.
            Directory.Delete(folder, true);
        }

        private void Mode(StorageMode mode)
        {
            store.storageMode = mode;
            // Directory mode keeps settings under the domain's DN, and file mode keeps them in a
            // settings subfolder; enrollment data gets its own subfolder in both modes.
            store.settingsLocation = mode == StorageMode.ActiveDirectory ? Domain : Path.Combine(folder, "settings");
            store.enrollmentDataLocation = Path.Combine(folder, "enrollment");
        }

        private static string Sid(string dn)
        {
            // Reads the binary objectSid of the entry and turns it into its string form ("S-1-…")
            // so it can be compared with the store's lists.
            return new SecurityIdentifier((byte[])new DirectoryEntry("LDAP://" + dn).Properties["objectSid"].Value, 0).Value;
        }

        private static string Enrolment(string answer)
        {
            // The tests compare this exact text, so a store must give back the same formatting it
            // was handed.
            return new XElement("questions", new XElement("question", new XAttribute("q", "Pet?"), new XAttribute("a", answer))).ToString();
        }

        private static string Load(string userDn)
        {
            return (string)DataManagement.LoadUserEnrollmentData(userDn, Constants.UserEnrollDataID, Constants.ClassStoreAttribute);
        }

        private static bool Save(string userDn, string value)
        {
            string message;
            return DataManagement.SaveToActiveDirectory(userDn, value, Constants.UserEnrollDataID, Constants.ClassStoreAttribute, Constants.UserEnrollmentStoreClass, out message);
        }

        private static ServiceCodes CleanUp(string samAccountName, out object message)
        {
            ServiceCodes code;
            DataManagement.CleanUpUserEnrollmentData(samAccountName, "example.local", out message, out code);
            return code;
        }

        // --- User enrolment data (enrol, then reset or unlock read it back; the admin cleans it up) ---

        [Theory]
        [InlineData(StorageMode.ActiveDirectory)]
        [InlineData(StorageMode.FileSystem)]
        public void EnrolmentData_SavedIsLoaded_ResavedReplaces_CleanUpRemoves(StorageMode mode)
        {
            Mode(mode);
            Assert.True(Save(JohnDoe, Enrolment("cat")));
            Assert.Equal(Enrolment("cat"), Load(JohnDoe));
            Assert.True(DataManagement.CheckEnrolledUser(new DirectoryEntry("LDAP://" + JohnDoe)));

            Assert.True(Save(JohnDoe, Enrolment("dog")));
            Assert.Equal(Enrolment("dog"), Load(JohnDoe));

            object message;
            // The clean-up finds the data by account name, jdoe, while the save used the
            // distinguished name.
            Assert.Equal(ServiceCodes.CleanedUpEnrollmentData, CleanUp("jdoe", out message));
            Assert.Null(Load(JohnDoe));
            Assert.False(DataManagement.CheckEnrolledUser(new DirectoryEntry("LDAP://" + JohnDoe)));
        }

        [Theory]
        [InlineData(StorageMode.ActiveDirectory)]
        [InlineData(StorageMode.FileSystem)]
        public void EnrolmentData_OfAnotherUser_IsNotFound(StorageMode mode)
        {
            Mode(mode);
            // The save's result is not checked; this test needs only that some other user has
            // data.
            Save(JohnDoe, Enrolment("cat"));
            Assert.Null(Load(AliceSmith));
            Assert.False(DataManagement.CheckEnrolledUser(new DirectoryEntry("LDAP://" + AliceSmith)));
            object message;
            Assert.Equal(ServiceCodes.EnrollmentDataNotFound, CleanUp("asmith", out message));
            Assert.Equal("No enrollment data exists", message);
            // Cleaning up a user with no data leaves John Doe's data in place.
            Assert.Equal(Enrolment("cat"), Load(JohnDoe));
        }

        [Fact]
        public void EnrolmentData_OfAMissingUser_IsNeitherSavedNorFound()
        {
            Mode(StorageMode.ActiveDirectory);
            string nobody = "CN=Nobody,OU=Sales," + Domain;
            // A DN with no entry cannot be saved to; clean-up by that account name then reports
            // Exception with the message checked below.
            Assert.False(Save(nobody, Enrolment("cat")));
            Assert.Null(Load(nobody));
            object message;
            Assert.Equal(ServiceCodes.Exception, CleanUp("nobody", out message));
            Assert.Equal("Specified user does not exist", message);
        }

        [Fact]
        public void EnrolmentData_InFiles_CleanUpOfAMissingUser_ReportsIt()
        {
            Mode(StorageMode.FileSystem);
            object message;
            Assert.Equal(ServiceCodes.Exception, CleanUp("nobody", out message));
            Assert.Equal("Specified user does not exist", message);
        }

        // --- Settings stores (admin pages save, the service and the pages load) ---

        [Theory]
        [InlineData(StorageMode.ActiveDirectory)]
        [InlineData(StorageMode.FileSystem)]
        public void SettingsStore_SavedIsLoaded_ResavedReplaces_DeleteRemoves(StorageMode mode)
        {
            Mode(mode);
            string name = Constants.HelpDeskClassStoreName, attribute = Constants.ClassStoreAttribute;
            // The save takes no location and goes where the mode points, while the load is given
            // the domain DN; the second save must replace the first.
            DataManagement.SaveDataToActiveDirectory(name, attribute, "<helpdesk a=\"1\" />");
            Assert.Equal("<helpdesk a=\"1\" />", DataManagement.LoadDataFromActiveDirectory(Domain, name, attribute));

            DataManagement.SaveDataToActiveDirectory(name, attribute, "<helpdesk a=\"2\" />");
            Assert.Equal("<helpdesk a=\"2\" />", DataManagement.LoadDataFromActiveDirectory(Domain, name, attribute));

            string message;
            Assert.True(DataManagement.DeleteDataFromActiveDirectory(name, out message));
            Assert.True(string.IsNullOrEmpty(DataManagement.LoadDataFromActiveDirectory(Domain, name, attribute)));
        }

        [Fact]
        public void PolicyStore_InFiles_KeepsTextThatIsNotOneElement()
        {
            Mode(StorageMode.FileSystem);
            // Two sibling elements with no single root are kept as text by the file store and come
            // back unchanged.
            string policies = "<policy id=\"1\" /><policy id=\"2\" />";
            DataManagement.SaveDataToActiveDirectory(Constants.SelfServicePolicyClassStoreName, Constants.SelfServicePolicySettingsAttribute, policies);
            Assert.Equal(policies, DataManagement.LoadDataFromActiveDirectory(Domain, Constants.SelfServicePolicyClassStoreName, Constants.SelfServicePolicySettingsAttribute));
        }

        [Theory]
        [InlineData(StorageMode.ActiveDirectory)]
        [InlineData(StorageMode.FileSystem)]
        public void AdministratorsGroup_SavedInGeneralSettings_IsReadBack(StorageMode mode)
        {
            Mode(mode);
            // The GUID returned must match the Guid of the Domain Admins entry in its default
            // string form.
            string guid = SecurityOperation.GetDomainAdminsGroupGuid();
            Assert.Equal(new DirectoryEntry("LDAP://CN=Domain Admins,CN=Users," + Domain).Guid.ToString(), guid);
            DataManagement.SaveGroupNameInAD("Domain Admins", guid);
            string groupName, groupGuid;
            // Reads back, from the shared settings instance, the name and GUID saved just above.
            DataManagement.GetAlreadyManagedGroup(store, out groupName, out groupGuid);
            Assert.Equal(new[] { "Domain Admins", guid }, new[] { groupName, groupGuid });
        }

        // --- Enrolment class stores in the directory ---

        [Fact]
        public void ClassStore_SavedIsLoadedAndListed_RemoveTakesItAway()
        {
            string sid = Sid(JohnDoe);
            XElement data = XElement.Parse(Enrolment("cat"));
            ClassStoreManagement.SetDataAsClassStoreInAD(data, sid);
            Assert.Equal(data.ToString(), ClassStoreManagement.GetClassStoreDataFromAD(sid).ToString());
            // The list must hold exactly John Doe's SID after one save.
            Assert.Equal(new List<string> { sid }, ClassStoreManagement.GetEnrolledUserList());

            ClassStoreManagement.SetDataAsClassStoreInAD(XElement.Parse(Enrolment("dog")), sid);
            Assert.Equal(Enrolment("dog"), ClassStoreManagement.GetClassStoreDataFromAD(sid).ToString());

            ClassStoreManagement.RemoveClassStore(sid);
            // After removal the store gives null and the list is empty.
            Assert.Null(ClassStoreManagement.GetClassStoreDataFromAD(sid));
            Assert.Empty(ClassStoreManagement.GetEnrolledUserList());
        }

        [Fact]
        public void ClassStore_OfAUserEnrolledThroughTheDataStore_IsListedAndRemoved()
        {
            Mode(StorageMode.ActiveDirectory);
            // Data saved through DataManagement in directory mode shows up in
            // ClassStoreManagement's list, and removing it there makes Load return null, so both
            // reach the same data.
            Save(JohnDoe, Enrolment("cat"));
            Assert.Equal(new List<string> { Sid(JohnDoe) }, ClassStoreManagement.GetEnrolledUserList());
            ClassStoreManagement.RemoveClassStore(Sid(JohnDoe));
            Assert.Null(Load(JohnDoe));
        }

        // Deleting a name that the directory does not hold reports it instead of throwing.
        [Fact]
        public void DeleteCreatedUser_NotInTheDirectory_IsRefusedWithAMessage()
        {
            string message;
            Assert.False(SecurityOperation.DeleteCreatedUser("nosuchuser", "LDAP://" + Domain, out message));
            Assert.Contains("nosuchuser", message);
        }

        // --- Permission checks of the service account ---

        [Fact]
        public void InstallPermission_DomainAdminHasIt_PlainUserMissesAll()
        {
            List<string> missed;
            // The administrator misses none of the checked permissions; a plain user misses six.
            Assert.True(SecurityOperation.IsUserHaveRequiredPermissionToInstall("LDAP://" + Domain, "LDAP://" + Administrator, out missed));
            Assert.Empty(missed);
            Assert.False(SecurityOperation.IsUserHaveRequiredPermissionToInstall("LDAP://" + Domain, "LDAP://" + JohnDoe, out missed));
            Assert.Equal(6, missed.Count);
        }

        [Fact]
        public void UnInstallPermission_InTheDirectory_DomainAdminHasIt_PlainUserNot()
        {
            Mode(StorageMode.ActiveDirectory);
            // Checked with the mode set to the directory.
            Assert.True(SecurityOperation.IsUserHaveRequiredPermissionToUnInstall("LDAP://" + Domain, "LDAP://" + Administrator));
            Assert.False(SecurityOperation.IsUserHaveRequiredPermissionToUnInstall("LDAP://" + Domain, "LDAP://" + JohnDoe));
        }

        [Fact]
        public void PermissionGrantedToAUser_CountsForThatUserOnly()
        {
            string sales = "LDAP://OU=Sales," + Domain;
            Exception exception;
            // Grants six rights on OU=Sales to John Doe in this test's directory copy; success
            // must come with no exception.
            Assert.True(SecurityOperation.SetADPermissionToUser("LDAP://" + JohnDoe, sales,
                new List<string> { "ExtendedRight", "ReadProperty", "WriteProperty", "ListChildren", "CreateChild", "DeleteChild" }, out exception));
            Assert.Null(exception);
            List<string> missed;
            Assert.True(SecurityOperation.IsUserHaveRequiredPermissionToInstall(sales, "LDAP://" + JohnDoe, out missed));
            // Alice Smith received no grant, so the same check on the same OU fails for her.
            Assert.False(SecurityOperation.IsUserHaveRequiredPermissionToInstall(sales, "LDAP://" + AliceSmith, out missed));
        }
    }
}
