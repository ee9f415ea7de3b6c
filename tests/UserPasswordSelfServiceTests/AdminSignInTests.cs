using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>
    /// The program as the README starts it (start.sh: the service, fastcgi-mono-server4 and nginx)
    /// on a free port of 127.0.0.1 with its own state folder.
    /// </summary>
    public sealed class RunningProgram : IDisposable
    {
        public const string Collection = "Running program";
        private readonly string root, stateFolder;
        public readonly string Site;
        /// <summary>The state folder (the service's settings are in its folder "service").</summary>
        public string StateFolder { get { return stateFolder; } }

        public RunningProgram()
        {
            root = ServiceProcess.RepositoryRoot(AppDomain.CurrentDomain.BaseDirectory);
            stateFolder = Path.Combine(Path.GetTempPath(), "upss-site-" + Guid.NewGuid().ToString("N"));
            int port = ServiceProcess.FreePort();
            Site = string.Format("http://127.0.0.1:{0}/UserPasswordResetSuite/", port);
            string output = StartScript("--background", port);
            if (!output.Contains("running:"))
                throw new InvalidOperationException("The program did not start: " + output);
        }

        private string StartScript(string argument, int port)
        {
            var info = new ProcessStartInfo("bash", "start.sh " + argument)
            { WorkingDirectory = root, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            info.EnvironmentVariables["STATE_DIR"] = stateFolder;
            info.EnvironmentVariables["PORT"] = port.ToString();
            info.EnvironmentVariables["NO_BUILD"] = "1";
            using (Process process = Process.Start(info))
            {
                string error = process.StandardError.ReadToEndAsync().Result;
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output + error;
            }
        }

        /// <summary>
        /// Runs the test while the policy (added, or saved over the stored one of its name) holds
        /// its users, then empties that policy's scope, so that it holds nobody for the other
        /// jobs' tests.
        /// </summary>
        internal static void WithPolicy(SelfServicePolicySettings policy, Action test)
        {
            IUserManagement service = RemotingClient.GetUserManagementInterface();
            string scope = service.GetScopeDistinguishedName(), xml = SelfServicePolicySettings.GetXElementFromClass(policy);
            if (!service.AddSelfServiceSettings(policy.policyName, xml, scope, null, null, null))
                service.SaveSelfServiceSettings(policy.policyName, xml, scope, null, null, null);
            try
            {
                test();
            }
            finally
            {
                SelfServicePolicySettings stored = SelfServicePolicySettings.GetClassFromXElement(service.GetSelfServiceSettingsXML(policy.policyName, scope));
                stored.utilizers = string.Empty;
                service.SaveSelfServiceSettings(policy.policyName, SelfServicePolicySettings.GetXElementFromClass(stored), scope, null, null, null);
            }
        }

        /// <summary>Runs the test with the mail server settings pointed at a sink of its own, then puts them back.</summary>
        internal static void WithMailSink(Action<MailSink> test)
        {
            IUserManagement service = RemotingClient.GetUserManagementInterface();
            string scope = service.GetScopeDistinguishedName(), mailServer = service.GetMailServerSettingsXML(scope);
            using (MailSink sink = new MailSink())
            {
                MailServerSettings mail = new MailServerSettings { mailServer = "127.0.0.1", portAddress = sink.Port, isSSLEnabled = false };
                service.SaveMailServerSettingsXml(MailServerSettings.GetMailServerSettingXElement(mail), scope, null, null, null);
                try
                {
                    test(sink);
                }
                finally
                {
                    if (!string.IsNullOrEmpty(mailServer))
                        service.SaveMailServerSettingsXml(mailServer, scope, null, null, null);
                }
            }
        }

        /// <summary>A browser signed in to the admin portal as the seed administrator.</summary>
        public Browser SignInAsAdministrator()
        {
            var browser = new Browser(Site);
            browser.Open("Admin/Login.aspx");
            browser.Click("btLogin", new Dictionary<string, string> { { "tbUserName", ServiceProcess.Administrator }, { "tbPassword", ServiceProcess.AdministratorPassword } });
            return browser;
        }

        public void Dispose()
        {
            StartScript("stop", 0);
            Directory.Delete(stateFolder, true);
        }
    }

    /// <summary>The tests that walk the running program share one copy of it (the service's port is fixed).</summary>
    [CollectionDefinition(RunningProgram.Collection)]
    public class RunningProgramCollection : ICollectionFixture<RunningProgram> { }

    [Collection(RunningProgram.Collection)]
    public class AdminSignInTests
    {
        private readonly RunningProgram program;

        public AdminSignInTests(RunningProgram program)
        {
            this.program = program;
        }

        /// <summary>
        /// Opens the admin login page and posts it back as a browser does, with the first scope;
        /// returns the address and the text of the page that comes back.
        /// </summary>
        private KeyValuePair<Uri, string> SignIn(string user, string password)
        {
            using (var browser = new Browser(program.Site))
            {
                browser.Open("Admin/Login.aspx");
                browser.Click("btLogin", new Dictionary<string, string> { { "tbUserName", user }, { "tbPassword", password } });
                return new KeyValuePair<Uri, string>(browser.Address, browser.Page);
            }
        }

        [Fact]
        public void SeedAdministrator_SignsIn_AndSeesTheAdminHomePage()
        {
            KeyValuePair<Uri, string> home = SignIn("administrator", "Admin@12345");
            Assert.EndsWith("/Admin/Default.aspx", home.Key.AbsolutePath);
            Assert.Matches("Signed in as:\\s*(<[^>]+>\\s*)*administrator", home.Value);
            // The master shows the trial's days and the menu of the installed features.
            Assert.Matches("Evaluation: 30 days left\\.", home.Value);
            // Its links to the other portals name their home pages.
            Assert.Matches("<a[^>]*href=\"[^\"]*/UserPasswordResetSuite/HelpDesk/Default\\.aspx\"[^>]*>Help desk</a>", home.Value);
            Assert.Matches("<a[^>]*href=\"[^\"]*/UserPasswordResetSuite/Home\\.aspx\"[^>]*>End-user site</a>", home.Value);
        }

        [Fact]
        public void WrongPassword_AndUserOutsideTheAdministrators_AreRefusedOnTheLoginPage()
        {
            KeyValuePair<Uri, string> wrong = SignIn("administrator", "not-the-password");
            Assert.EndsWith("/Admin/Login.aspx", wrong.Key.AbsolutePath);
            Assert.Contains("Bad password.", wrong.Value);
            KeyValuePair<Uri, string> plainUser = SignIn("jdoe", "Sunrise#2024");
            Assert.EndsWith("/Admin/Login.aspx", plainUser.Key.AbsolutePath);
            Assert.Contains("Not authorized user.", plainUser.Value);
        }

        // The login form posted from a browser whose session is gone (a fresh browser) shows the
        // form again, from which the administrator signs in.
        [Fact]
        public void LoginFormPostedWithoutASession_ShowsTheFormAgain()
        {
            using (var first = new Browser(program.Site))
            using (var fresh = new Browser(program.Site))
            {
                first.Open("Admin/Login.aspx");
                fresh.Return(first.Current);
                var credentials = new Dictionary<string, string> { { "tbUserName", "administrator" }, { "tbPassword", "Admin@12345" } };
                fresh.Click("btLogin", credentials);
                Assert.Matches("<input[^>]*name=\"[^\"]*btLogin\"", fresh.Page);
                fresh.Click("btLogin", credentials);
                Assert.EndsWith("/Admin/Default.aspx", fresh.Address.AbsolutePath);
            }
        }
    }
}
