/*
 * Covers licensing from two sides. LicensePagesTests walks the administrator's licence pages: it
 * reads the evaluation status, builds a request from two of the three listed features, and uploads
 * that request where a licence is expected, so registration is refused. LicenseRuleTests writes an
 * evaluation's general settings into the state folder before a new service process starts, then
 * asks that process whether a user is licensed once the trial has passed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using JiJi.Utilities;
using UserPasswordSelfServiceCommon;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>The licence pages walked as an administrator: view, request, register.</summary>
    [Collection(RunningProgram.Collection)]
    public class LicensePagesTests
    {
        private readonly RunningProgram program;

        public LicensePagesTests(RunningProgram program)
        {
            this.program = program;
        }

        private static string Text(string page)
        {
            // Tags become spaces and runs of whitespace collapse to one space, so assertions can
            // match visible text that the markup splits across elements.
            return Regex.Replace(Regex.Replace(page, "<[^>]+>", " "), "\\s+", " ");
        }

        [Fact]
        public void Administrator_SeesTheTrial_RequestsTwoFeatures_AndRegisteringIsRefused()
        {
            using (Browser browser = program.SignInAsAdministrator())
            {
                string license = Text(browser.Open("Admin/License.aspx"));
                Assert.EndsWith("/Admin/License.aspx", browser.Address.AbsolutePath);
                Assert.Matches("Evaluation: \\d+ days left\\.", license);
                Assert.Contains("Installed domain: example.local", license);

                // The request starts with three features; one is deleted, the other two are asked for.
                browser.Open("Admin/RequestLicense.aspx");
                // Takes the first Delete link whose postback argument is empty. Posting it removes
                // one of the three features from the request.
                string delete = Regex.Match(browser.Page, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\"[^>]*>Delete</a>").Groups[1].Value;
                browser.PostBack(delete);
                // The click answers with the request XML itself. A leading byte-order mark is
                // trimmed because XElement.Parse would reject it.
                XElement request = XElement.Parse(browser.Click("btnRequest").TrimStart('\uFEFF'));
                Assert.Equal("example.local", request.Element("DomainName").Value);
                Assert.False(string.IsNullOrEmpty(request.Element("MachineName").Value));
                // Assert.Equal compares the sequences in order, so the remaining features must
                // appear in this order.
                Assert.Equal(new[] { "User_Self_Service", "UserSelfServiceAdmin" },
                    request.Element("LicenseDetails").Elements().Select(e => e.Attribute("LicenseFeature").Value));

                browser.Open("Admin/RegisterLicense.aspx");
                // The request is uploaded as though it were a licence. The preview lists its
                // features, but registering it is refused.
                string preview = Text(browser.Upload("rauLicenseFile", "request.xml", Encoding.UTF8.GetBytes(request.ToString()), "RadAjaxManager1", "UploadLicenseFile"));
                Assert.Contains("User_Self_Service", preview);
                Assert.Contains("UserSelfServiceAdmin", preview);
                Assert.Contains("Invalid license.", Text(browser.Click("btnRegister")));

                // A freshly opened page holds no upload, so registering straight away reports the
                // missing file.
                browser.Open("Admin/RegisterLicense.aspx");
                Assert.Contains("File not uploaded.", Text(browser.Click("btnRegister")));
            }
        }
    }

    /// <summary>The service's licence rules against a state folder written before it starts.</summary>
    public class LicenseRuleTests
    {
        /// <summary>General settings of an evaluation installed the given number of days ago.</summary>
        private static Action<string> InstalledDaysAgo(int days)
        {
            // The returned action writes files into the folder it is given, and the ServiceProcess
            // constructor takes it to prepare the state before the service starts.
            return stateFolder =>
            {
                // Starts from an empty element so every field not set below keeps its default.
                GeneralSettings gs = GeneralSettings.GetClassFromXElement("<generalsettings/>");
                gs.installationMode = InstallationMode.EvaluationMode;
                gs.InstalledFeaturesCode = 7;
                // The install date is written in the invariant culture and stored encrypted with
                // the program's own key.
                gs.InstalledDate = new EncryptDecrypt().Encrypt("S-1-5-21-1;" + DateTime.Now.AddDays(-days).ToString(CultureInfo.InvariantCulture), DataManagement.EncryptDecryptKey);
                XElement general = XElement.Parse(GeneralSettings.GetXElemetFromClass(gs));
                // Renamed to the element name the settings store reads under its savesettings
                // root.
                general.Name = SettingsElements.generalsettings.ToString();
                string store = Path.Combine(stateFolder, Constants.GeneralSettingClassStoreName);
                Directory.CreateDirectory(store);
                // Written to the general-settings store folder under the class-store file name.
                new XElement("savesettings", general).Save(Path.Combine(store, Constants.ClassStoreAttribute + ".xml"));
            };
        }

        // Past its days the trial licenses no one, even for a feature that is installed.
        [Fact]
        public void IsLicensedUser_TrialInstalled31DaysAgo_NoOneLicensed()
        {
            // Disposing the process ends that separate service when the test is done.
            using (ServiceProcess expired = new ServiceProcess(InstalledDaysAgo(31)))
            {
                ServiceCodes code;
                Assert.False(expired.Service.IsLicensedUser("jdoe", "", "", LicenseFeatureTypes.SelfService, out code));
                Assert.Equal(ServiceCodes.TrialSessionExpired, code);
            }
        }
    }
}
