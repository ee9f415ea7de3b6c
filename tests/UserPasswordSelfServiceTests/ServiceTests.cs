/*
 * Runs end-to-end tests against a real service process. ServiceProcess copies the test output's
 * binaries and the seed directory file into a fresh temp folder, starts the service executable
 * under mono on a loopback port, waits for its "Listening" line and then opens a remoting proxy.
 * ServiceTests shares one such process across all its tests through an xUnit class fixture, so
 * settings saved by one test stay visible to the others. Tests that need a different starting
 * state, such as an expired trial, start their own process with a callback that writes into the
 * state folder before launch, and dispose it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using JiJi.Utilities;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>
    /// A copy of the service program, started as a child process on a free port of 127.0.0.1 with
    /// its own state folder and a copy of the seed directory.
    /// </summary>
    public sealed class ServiceProcess : IDisposable
    {
        /// <summary>
        /// The tests use these credentials as the administrator, and they expect the directory
        /// copied below to accept them.
        /// </summary>
        public const string Administrator = "administrator", AdministratorPassword = "Admin@12345";
        /// <summary>
        /// The child service process. Dispose waits for it to exit before it deletes the folder
        /// tree.
        /// </summary>
        private readonly Process process;
        /// <summary>
        /// The root temp folder holds the program copy, the state folder and directory.xml, and
        /// Dispose deletes it recursively.
        /// </summary>
        private readonly string folder;
        /// <summary>
        /// This path is passed to the service as its StateFolder argument, so prepared state and
        /// saved settings land here.
        /// </summary>
        public readonly string StateFolder;
        /// <summary>
        /// The remoting proxy through which every test call reaches the child process.
        /// </summary>
        public readonly IUserManagement Service;

        /// <summary>
        /// xUnit uses this constructor to build the class fixture, which starts the service with no
        /// prepared state.
        /// </summary>
        public ServiceProcess() : this(null) { }

        /// <param name="prepareState">Writes into the state folder before the service starts.</param>
        internal ServiceProcess(Action<string> prepareState)
        {
            // A GUID in "N" format gives each instance its own folder, so fixtures running at the
            // same time never share program copies or state.
            folder = Path.Combine(Path.GetTempPath(), "upss-service-" + Guid.NewGuid().ToString("N"));
            string program = Path.Combine(folder, "program");
            StateFolder = Path.Combine(folder, "state");
            Directory.CreateDirectory(program);
            Directory.CreateDirectory(StateFolder);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // Every .dll and .exe next to the test assembly is copied.
            // UserPasswordSelfServiceService.exe, which is started below, must be among them.
            foreach (string file in Directory.GetFiles(bin, "*.dll").Concat(Directory.GetFiles(bin, "*.exe")))
                File.Copy(file, Path.Combine(program, Path.GetFileName(file)));
            string directory = Path.Combine(folder, "directory.xml");
            // The seed file is copied rather than used in place, so each process works on its own
            // copy and the repository file stays as it is.
            File.Copy(Path.Combine(RepositoryRoot(bin), "stubs", "DirectoryServices", "seed", "directory.xml"), directory);
            // The callback runs before the process starts, so whatever it writes is already
            // present when the service first looks at its state.
            if (prepareState != null)
                prepareState(StateFolder);

            // The free port is released before the service binds it, so another process may take it
            // in between: then the service exits with the address in use, and starts on another port.
            int port;
            string line, error = null;
            do
            {
                port = FreePort();
                // Arguments are passed as Key=Value pairs. The state and directory paths are
                // quoted because the temp path may contain spaces.
                process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" Port={1} \"StateFolder={2}\" \"DirectoryStandInFile={3}\"",
                    Path.Combine(program, "UserPasswordSelfServiceService.exe"), port, StateFolder, directory))
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                // Output lines are discarded until one starts with "Listening". A null line means
                // standard output closed, so the process ended without reporting that it listens.
                while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("Listening"))
                { }
                // Standard error is read to the end only on failure. This call blocks until the
                // exited process's stream closes.
                if (line == null)
                    error = process.StandardError.ReadToEnd();
            }
            while (line == null && error.Contains("Address already in use"));
            if (line == null)
                throw new InvalidOperationException("The service did not start: " + error);
            // The URL uses the port that the loop ended on, together with
            // RemotingClient.ObjectUri.
            Service = RemotingClient.GetUserManagementInterface(new RemotingScopeDetails { url = string.Format("tcp://127.0.0.1:{0}/{1}", port, RemotingClient.ObjectUri) });
        }

        /// <summary>
        /// Walks up from the given folder, itself included, to the first folder that contains a
        /// "stubs" subfolder. If no such folder exists, dir becomes null once it passes the root,
        /// and the next FullName access throws.
        /// </summary>
        internal static string RepositoryRoot(string from)
        {
            DirectoryInfo dir = new DirectoryInfo(from);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs")))
                dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>
        /// Binding to port 0 lets the operating system pick an unused loopback port. The listener
        /// is stopped at once so that the service can bind that port.
        /// </summary>
        internal static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Kill runs only while the process is still running. WaitForExit makes sure the process is
        /// gone before its program folder is deleted.
        /// </summary>
        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// IClassFixture makes xUnit create one ServiceProcess for all tests in this class and dispose
    /// it after them, so the tests share service state.
    /// </summary>
    public class ServiceTests : IClassFixture<ServiceProcess>
    {
        private readonly ServiceProcess started;
        private IUserManagement Service { get { return started.Service; } }

        public ServiceTests(ServiceProcess started)
        {
            this.started = started;
        }

        /// <summary>
        /// The scope is fetched from the service on each use rather than cached, so each access is
        /// a remote call.
        /// </summary>
        private string Scope { get { return Service.GetScopeDistinguishedName(); } }

        /// <summary>
        /// Supplies the current scope and domain to the remote check. The status and error ref
        /// outputs are discarded, and only the boolean result is used.
        /// </summary>
        private bool IsValidAdmin(string user, string password)
        {
            ServiceCodes status = ServiceCodes.Unknown;
            object error = null;
            return Service.IsValidAdmin(user, Scope, Service.GetDomainName(), password, ref status, ref error);
        }

        [Fact]
        public void GeneralSettings_SavedThroughService_ReadBack()
        {
            // The value is raised by 3 from whatever is stored now, and the check compares against
            // gs rather than a constant. The test therefore holds whatever earlier tests in the
            // shared process left behind.
            GeneralSettings gs = GeneralSettings.GetClassFromXElement(Service.GetGeneralSettingsXML(Scope));
            gs.SoonToExpireDays = gs.SoonToExpireDays + 3;
            Service.SaveGeneralSettingsXml(GeneralSettings.GetXElemetFromClass(gs), Scope, ServiceProcess.Administrator, ServiceProcess.AdministratorPassword, Service.GetDomainName());

            Assert.Equal(gs.SoonToExpireDays, GeneralSettings.GetClassFromXElement(Service.GetGeneralSettingsXML(Scope)).SoonToExpireDays);
        }

        // The installation date is recorded once, on the first start; a saved setting cannot move it.
        [Fact]
        public void GeneralSettings_SavedWithOtherInstalledDate_KeepRecordedDate()
        {
            GeneralSettings gs = GeneralSettings.GetClassFromXElement(Service.GetGeneralSettingsXML(Scope));
            string recorded = gs.InstalledDate;
            // The replacement is encrypted in the same "S-1-5-21-1;date" form that
            // WriteSettingsInstalledBeforeTrial writes, so it is a well-formed date that the test
            // expects the service to ignore.
            gs.InstalledDate = new EncryptDecrypt().Encrypt("S-1-5-21-1;" + DateTime.Now.ToString(CultureInfo.InvariantCulture), DataManagement.EncryptDecryptKey);
            Service.SaveGeneralSettingsXml(GeneralSettings.GetXElemetFromClass(gs), Scope, ServiceProcess.Administrator, ServiceProcess.AdministratorPassword, Service.GetDomainName());

            Assert.Equal(recorded, GeneralSettings.GetClassFromXElement(Service.GetGeneralSettingsXML(Scope)).InstalledDate);
        }

        [Fact]
        public void MailServerSettings_SavedThroughService_ReadBack()
        {
            MailServerSettings mail = new MailServerSettings { mailServer = "127.0.0.1", portAddress = 2525, userName = "mailer" };
            // SaveMailServerSettingsXml takes the domain before the password, which is the reverse
            // of the argument order of SaveGeneralSettingsXml.
            Service.SaveMailServerSettingsXml(MailServerSettings.GetMailServerSettingXElement(mail), Scope, ServiceProcess.Administrator, Service.GetDomainName(), ServiceProcess.AdministratorPassword);

            MailServerSettings read = MailServerSettings.GetClassFromXML(Service.GetMailServerSettingsXML(Scope));
            // The three fields go into object arrays, so a single assertion compares them
            // together.
            Assert.Equal(new object[] { "127.0.0.1", 2525, "mailer" }, new object[] { read.mailServer, read.portAddress, read.userName });
        }

        [Fact]
        public void IsValidAdmin_SeedAdministrator_True()
        {
            Assert.True(IsValidAdmin(ServiceProcess.Administrator, ServiceProcess.AdministratorPassword));
        }

        [Fact]
        public void IsValidAdmin_WrongPassword_False()
        {
            Assert.False(IsValidAdmin(ServiceProcess.Administrator, ServiceProcess.AdministratorPassword + "x"));
        }

        [Fact]
        public void IsValidAdmin_UserOutsideAdministratorsGroup_False()
        {
            Assert.False(IsValidAdmin("jdoe", "Sunrise#2024"));
        }

        // During the trial no licence is registered: the installed features apply.
        [Fact]
        public void CheckLicense_DuringTrial_NoLicenceAndInvalidLicenseCode()
        {
            ServiceCodes code;
            // During the trial the result is null, not an empty dictionary. The after-trial test
            // below gets an empty one instead.
            Assert.Null(Service.CheckLicense(out code));
            Assert.Equal(ServiceCodes.InvalidLicense, code);
        }

        [Fact]
        public void CheckLicense_AfterTrial_NoFeatureLicensed()
        {
            // Starts a second, private service whose state already holds an installation date one
            // full trial period in the past. The using block removes its temp folder even when an
            // assertion fails.
            using (ServiceProcess expired = new ServiceProcess(WriteSettingsInstalledBeforeTrial))
            {
                ServiceCodes code;
                Dictionary<LicenseFeatureTypes, LicenseStatus> licensed = expired.Service.CheckLicense(out code);
                Assert.Empty(licensed);
                Assert.Equal(ServiceCodes.TrialSessionExpired, code);
            }
        }

        /// <summary>
        /// Writes general settings in the on-disk layout the service reads at startup: a folder
        /// named GeneralSettingClassStoreName holding ClassStoreAttribute.xml, with a savesettings
        /// root that wraps one generalsettings element.
        /// </summary>
        private static void WriteSettingsInstalledBeforeTrial(string stateFolder)
        {
            // Starts from the reader's defaults for an empty element, then marks evaluation mode.
            GeneralSettings gs = GeneralSettings.GetClassFromXElement("<generalsettings/>");
            gs.installationMode = InstallationMode.EvaluationMode;
            // The installation date is exactly trialLicenseValidationDaysCount days before now.
            // For example, a count of 30 gives a date 30 days back. It is formatted with
            // InvariantCulture, in the same way as the replacement date in the test above.
            string installed = DateTime.Now.AddDays(-Constants.trialLicenseValidationDaysCount).ToString(CultureInfo.InvariantCulture);
            gs.InstalledDate = new EncryptDecrypt().Encrypt("S-1-5-21-1;" + installed, DataManagement.EncryptDecryptKey);
            XElement general = XElement.Parse(GeneralSettings.GetXElemetFromClass(gs));
            // The element is renamed to the generalsettings enum name, whatever name the writer
            // gave it.
            general.Name = SettingsElements.generalsettings.ToString();
            string store = Path.Combine(stateFolder, Constants.GeneralSettingClassStoreName);
            Directory.CreateDirectory(store);
            new XElement("savesettings", general).Save(Path.Combine(store, Constants.ClassStoreAttribute + ".xml"));
        }

        [Fact]
        public void RegisterLicense_Refused()
        {
            // Domain and machine come from the service itself, so the licence names the
            // installation it is sent to. The test expects registration to be refused with
            // InvalidLicense.
            LicenseSettings license = new LicenseSettings(Service.GetInstalledDomain(), Service.GetInstalledMachine(), "1",
                new List<LicenseFeatureParameters> { new LicenseFeatureParameters { LicFeatureType = LicenseFeatureTypes.SelfService, NoOfLics = "10", LicenseKey = "key" } });
            ServiceCodes code;
            Assert.False(Service.RegisterLicense(license.GetStringFromClass(), out code));
            Assert.Equal(ServiceCodes.InvalidLicense, code);
        }
    }
}
