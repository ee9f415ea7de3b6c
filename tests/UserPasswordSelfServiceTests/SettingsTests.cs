/*
 * Tests the settings classes' XML readers and writers in-process, without the service. Each group
 * builds a settings object, writes it with the class's writer, reads it back with the matching
 * reader and compares the results, often by rewriting the parsed object and requiring identical
 * XML. The group then feeds the reader empty, partial or malformed input to fix which cases give
 * defaults, which give null and which exception type each bad value raises. Passwords pass through
 * SecureString helpers, so the tests can compare plain text and also check that the plain password
 * never appears in written XML. Readers that work on files run inside a fresh temp folder that is
 * deleted afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ElreVan.ElreVanSystem.Security;
using UserPasswordSelfServiceCommon;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    public class SettingsTests
    {
        /// <summary>
        /// Converts between plain strings and SecureString through SecureStringUtil, so assertions
        /// can compare password text.
        /// </summary>
        private static string Plain(System.Security.SecureString s) { return SecureStringUtil.GetPasswordStringFromSecureString(s); }
        private static System.Security.SecureString Secure(string s) { return SecureStringUtil.GetSecureStringFromPasswordString(s); }

        /// <summary>
        /// Gives the test its own new folder and deletes the folder with its contents in finally,
        /// so it is removed even when an assertion throws.
        /// </summary>
        private static void InTempDir(Action<string> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "upss-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try { test(dir); }
            finally { Directory.Delete(dir, true); }
        }

        // --- Random password settings (admin page writes, service reads) ---

        [Fact]
        public void RandomPasswordSettings_ReadBackWhatIsSaved()
        {
            // The six counts are all different and the two start flags are set opposite ways, so a
            // reader that swapped two fields would fail the explicit checks below.
            var s = new RandomGeneratorSettings
            {
                passwordMaxLength = 14, passwordMinLength = 9, noOfNumerals = 3, noOfLowerCaseAlphabets = 4,
                noOfUpperCaseAlphabets = 2, noOfSpecialCharacters = 0, startUpperCase = false, startNumeral = true,
            };
            RandomGeneratorSettings r = RandomGeneratorSettings.GetClassFromXElementString(s.GetXElementfromClass());
            // Comparing the rewritten XML covers every written field at once, while the array
            // below checks the parsed values themselves.
            Assert.Equal(s.GetXElementfromClass(), r.GetXElementfromClass());
            Assert.Equal(new[] { 14, 9, 3, 4, 2, 0 }, new[] { r.passwordMaxLength, r.passwordMinLength, r.noOfNumerals, r.noOfLowerCaseAlphabets, r.noOfUpperCaseAlphabets, r.noOfSpecialCharacters });
            Assert.True(r.startNumeral && !r.startUpperCase);
        }

        [Fact]
        public void RandomPasswordSettings_NothingStoredGivesDefaults_IncompleteThrows()
        {
            // Null input gives the same settings as a new default object, judged by comparing
            // their XML.
            Assert.Equal(new RandomGeneratorSettings().GetXElementfromClass(), RandomGeneratorSettings.GetClassFromXElementString(null).GetXElementfromClass());
            // A partial element is not completed with defaults. With only passwordMaxLength
            // present, the reader throws NullReferenceException. Unclosed markup fails earlier
            // with XmlException.
            Assert.Throws<NullReferenceException>(() => RandomGeneratorSettings.GetClassFromXElementString("<RandomGeneratorSettings><passwordMaxLength>8</passwordMaxLength></RandomGeneratorSettings>"));
            Assert.Throws<XmlException>(() => RandomGeneratorSettings.GetClassFromXElementString("<RandomGeneratorSettings>"));
        }

        // --- Reset policies ---

        private static SelfServicePolicySettings Policy(string name, int rank)
        {
            // Nearly every policy field gets a distinct value, and text values are tied to the
            // policy name, so Policy_ReadsBackWhatItWrites can cover them all through one XML
            // comparison.
            var p = new SelfServicePolicySettings
            {
                policyId = "id-" + name, policyName = name, Rank = rank, enableSecurityQuestions = false, ResetLockoutThreshold = 5,
                ResetLockoutDuration = 20, SuccessfulResetLockTime = 7, UnlockWithoutQuestions = true,
                changePwdAtNextLogon = UserMustChangePasswordAtNextLogon.Disable, EnabledOnPasswordReset = true, UnlockOnPasswordReset = true,
                BackNoiseCaptcha = "1-2", LinenoiseCaptcha = "3-4", WarphingLevel = "5-6", CharLengthCaptcha = 6, noOfQnsToAnswerOnReset = 2,
                noOfQnsToAnswerOnUnlock = 1, EnableCaptcha = false, EnableAudioCaptcha = true, Questions = "q1;q2", utilizers = "OU=Sales,DC=x",
                layout = "L1", noOfQuestions = 3, allowSameAnswers = false, showPassword = false, isCaseInSensitive = false, noOfCustomQuestions = 2,
                customQuestionMinAnsLength = 5, EnablePasswordResetNotification = true, EnablePasswordChangeNotification = true,
                EnableExpireUserNotification = true, EnableSoonToExpireUserNotification = true, EnableSoonToExpireManagerNotification = true,
                EnableEnrollmentNotification = true, SoonToExpireDays = 9, SoonToExpireManagerDays = 2, NoOfResetMethods = 2,
                EnableSelectedPasswordResetMethods = false,
            };
            // The mobile-code SMTP details are set explicitly with useDefaultSMTPSettings false.
            // The bare-policy test shows that with UseDefaultSMTPSettings="true" the reader
            // returns no SMTP settings, so the password would not come back.
            p.mobileCodeSettings.to = "mobile"; p.mobileCodeSettings.subject = "code"; p.mobileCodeSettings.body = "is {0}";
            p.mobileCodeSettings.useDefaultSMTPSettings = false;
            p.mobileCodeSettings.smtpSettings = new MailServerSettings { mailServer = "smtp.test", portAddress = 2525, userName = "u", password = Secure("pw"), isSSLEnabled = false };
            // Entries are added in the order EmailVerification, SecurityQuestions, MobileCode. The
            // round trip expects keys in the same order, so order is part of the stored form.
            p.OrderedResetFeatures[PasswordResetMethods.EmailVerification] = true;
            p.OrderedResetFeatures[PasswordResetMethods.SecurityQuestions] = false;
            p.OrderedResetFeatures[PasswordResetMethods.MobileCode] = true;
            // One notification entry is keyed by a language code and holds a two-element subject
            // and text array. The round trip reads element 1 back.
            p.ConfigSettings.DicResetPwdNotification["fr"] = new[] { "sujet", "texte" };
            p.EmailVerifySettings.UrlValidTime = 45;
            p.EmailVerifySettings.PrimaryMailId = "mail";
            p.EmailVerifySettings.UseDefaultSMTPForSecondaryMail = false;
            return p;
        }

        [Fact]
        public void Policy_ReadsBackWhatItWrites()
        {
            // Rewriting the parsed policy must give the same XML. Selected nested values are then
            // checked directly, including that the SMTP password survives through SecureString.
            string xml = SelfServicePolicySettings.GetXElementFromClass(Policy("Sales", 4));
            SelfServicePolicySettings r = SelfServicePolicySettings.GetClassFromXElement(xml);
            Assert.Equal(xml, SelfServicePolicySettings.GetXElementFromClass(r));
            Assert.Equal(new List<PasswordResetMethods> { PasswordResetMethods.EmailVerification, PasswordResetMethods.SecurityQuestions, PasswordResetMethods.MobileCode }, r.OrderedResetFeatures.Keys);
            Assert.Equal(new[] { true, false, true }, r.OrderedResetFeatures.Values);
            Assert.Equal("pw", Plain(r.mobileCodeSettings.smtpSettings.password));
            Assert.Equal(45, r.EmailVerifySettings.UrlValidTime);
            Assert.Equal("texte", r.ConfigSettings.DicResetPwdNotification["fr"][1]);
        }

        [Fact]
        public void Policy_EmptyGivesNull_MissingAttributesGiveDefaults_BadValuesThrow()
        {
            // Empty text gives a null policy, and a null policy gives empty text.
            Assert.Null(SelfServicePolicySettings.GetClassFromXElement(""));
            Assert.Equal(string.Empty, SelfServicePolicySettings.GetXElementFromClass(null));
            // A non-numeric NoOfResetMethods quietly becomes 0, while a non-boolean EnableCaptcha
            // throws FormatException further down. Number and flag attributes are therefore
            // handled differently.
            SelfServicePolicySettings bare = SelfServicePolicySettings.GetClassFromXElement("<Policy NoOfResetMethods=\"abc\" />");
            Assert.Equal(0, bare.Rank);
            // A missing question count reads as -1, a missing Rank as 0, and a missing
            // reset-method list as an empty one.
            Assert.Equal(-1, bare.noOfQnsToAnswerOnReset);
            Assert.Equal(0, bare.NoOfResetMethods);
            Assert.Empty(bare.OrderedResetFeatures);
            // A bare policy still gets mobile-code SMTP settings with smtp.live.com as the server.
            // With UseDefaultSMTPSettings="true", the next line gets null even though a server is
            // given.
            Assert.Equal("smtp.live.com", bare.mobileCodeSettings.smtpSettings.mailServer);
            Assert.Null(SelfServicePolicySettings.GetClassFromXElement("<Policy UseDefaultSMTPSettings=\"true\" MobileCodeSmtpServer=\"s\" />").mobileCodeSettings.smtpSettings);
            Assert.Throws<FormatException>(() => SelfServicePolicySettings.GetClassFromXElement("<Policy EnableCaptcha=\"yes\" />"));
            // changePwdAtNextLogon is read as an enum name, and the test expects the lowercase
            // "enable" to be rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => SelfServicePolicySettings.GetClassFromXElement("<Policy changePwdAtNextLogon=\"enable\" />"));
        }

        // Several policies are kept as one "[name]xml[name]xml" string.
        [Fact]
        public void Policies_StoredTogether_SplitRankedAndFoundByName()
        {
            // The ranks 3, 1 and 2 differ from the insertion order, so the result of
            // ArrangePolicyByRank shows the sort.
            var dict = new Dictionary<string, string>
            {
                { "Sales", SelfServicePolicySettings.GetXElementFromClass(Policy("Sales", 3)) },
                { "Staff", SelfServicePolicySettings.GetXElementFromClass(Policy("Staff", 1)) },
                { "Admins", SelfServicePolicySettings.GetXElementFromClass(Policy("Admins", 2)) },
            };
            string stored = SelfServicePolicySettings.GetStringFromDictOfResetPolicy(dict);
            // Packing and splitting must be inverses: the parsed dictionary must equal the
            // original by key and value.
            Dictionary<string, string> back = SelfServicePolicySettings.DictionaryOfResetPolicy(stored);
            Assert.Equal(dict, back);
            // Ranks sort ascending (Staff 1, Admins 2, Sales 3), and GetMaximumRank returns 3, the
            // highest. A null stored string gives an empty dictionary, not null.
            Assert.Equal(new[] { "Staff", "Admins", "Sales" }, SelfServicePolicySettings.ArrangePolicyByRank(back).Keys);
            Assert.Equal(3, SelfServicePolicySettings.GetMaximumRank(back));
            Assert.Empty(SelfServicePolicySettings.DictionaryOfResetPolicy(null));

            // Builds the "[name]xml" pieces as separate array elements, which is the form
            // GetRequiredPolicyElement searches.
            object[] values = dict.Select(p => (object)("[" + p.Key + "]" + p.Value)).ToArray();
            // Lookup by name ignores case, so "STAFF" finds Staff. It accepts the whole array or a
            // single element; values[0] is Sales, the first inserted entry. It returns null when
            // no name matches.
            Assert.Equal("Staff", SelfServicePolicySettings.GetRequiredPolicyElement(values, "STAFF").Attribute("policyName").Value);
            Assert.Equal("Sales", SelfServicePolicySettings.GetRequiredPolicyElement(values[0], "sales").Attribute("policyName").Value);
            Assert.Null(SelfServicePolicySettings.GetRequiredPolicyElement(values, "Nobody"));
        }

        // --- General settings ---

        [Fact]
        public void GeneralSettings_ReadBackWhatTheyWrite()
        {
            // The settings are filled with non-default values, including nested excluded objects,
            // special instructions and header display, so the XML comparison below covers them.
            var g = new GeneralSettings
            {
                installationMode = InstallationMode.EvaluationMode, adminGroup = "Admins", adminGroupGuid = "g-1",
                EnablePasswordResetNotification = true, EnablePasswordChangeNotification = true, EnableExpireUserNotification = true,
                EnableSoonToExpireUserNotification = true, EnableSoonToExpireManagerNotification = true, EnableEnrollmentNotification = true,
                EnableReenroll = true, SoonToExpireDays = 21, SoonToExpireManagerDays = 3, InstalledFeaturesCode = 5,
                InstalledDate = "12/01/2025 10:00:00", PasswordResetFeature = false, ChangePasswordFeature = false, UnlockAccountFeature = false,
                EnrollementFeature = false, SelfUpdatePolicyFeature = false, supportedLanguages = "en;fr", selectedAttributes = "mail;mobile",
                AllowSearchForSelfService = false, AllowSearchForHelpDesk = false, AllowSearchForSelfUpdate = false,
                EnablePasswordComplexityInstruction = true,
                excludedObjects = new ExcludedObjects { ous = { "OU=A", "OU=B" }, groups = { "G" }, users = { "U" } },
                specialInstructions = new SpecialInstructionSettings { EnableUnlockInstruction = true, UnlockSpecialInstruction = "call", UnlockStep = SpecialInstructionStep.First },
                HeaderText = "Self-service", HeaderImage = "header.png", HeaderType = HeaderDisplayType.WholeHeaderImage,
            };
            g.DictAdminLanguagePref["admin"] = "fr";
            g.InviteSettings["en"] = new[] { "Join", "Please enrol" };
            string xml = GeneralSettings.GetXElemetFromClass(g);

            GeneralSettings r = GeneralSettings.GetClassFromXElement(xml);
            r.AlternateMailServerSettings = null; // the reader always fills it; the writer leaves a null one out
            Assert.Equal(new object[] { "Self-service", "header.png", HeaderDisplayType.WholeHeaderImage }, new object[] { r.HeaderText, r.HeaderImage, r.HeaderType });
            Assert.Equal(xml, GeneralSettings.GetXElemetFromClass(r));
            Assert.Equal(InstallationMode.EvaluationMode, r.installationMode);
            Assert.Equal(5, r.InstalledFeaturesCode);
            Assert.Equal(new[] { "OU=A", "OU=B" }, r.excludedObjects.ous);
            Assert.Equal("Please enrol", r.InviteSettings["en"][1]);
            // A second round trip with an alternate mail server set checks that its server and
            // port come back.
            g.AlternateMailServerSettings = new MailServerSettings { mailServer = "smtp2.example.local", portAddress = 2525 };
            r = GeneralSettings.GetClassFromXElement(GeneralSettings.GetXElemetFromClass(g));
            Assert.Equal("smtp2.example.local", r.AlternateMailServerSettings.mailServer);
            Assert.Equal(2525, r.AlternateMailServerSettings.portAddress);
            // Two administrators whose logon names differ only in case each chose a language.
            g.DictAdminLanguagePref["Admin"] = "de";
            r = GeneralSettings.GetClassFromXElement(GeneralSettings.GetXElemetFromClass(g));
            // After "Admin" is added beside "admin", one key comes back, so names that differ only
            // in case collapse to one entry on the way through XML.
            Assert.Equal(new[] { "admin" }, r.DictAdminLanguagePref.Keys);
        }

        [Fact]
        public void GeneralSettings_EmptyGivesDefaults_MissingOrBadAttributes()
        {
            // Null input gives InstalledFeaturesCode 1 and no excluded objects, while an empty
            // element gives 7 and Setup mode. The two empty forms therefore get different
            // defaults.
            GeneralSettings none = GeneralSettings.GetClassFromXElement(null);
            Assert.Equal(1, none.InstalledFeaturesCode);
            Assert.Null(none.excludedObjects);
            GeneralSettings bare = GeneralSettings.GetClassFromXElement("<GeneralSetting />");
            Assert.Equal(7, bare.InstalledFeaturesCode);
            Assert.Equal(InstallationMode.Setup, bare.installationMode);
            Assert.Equal(string.Empty, bare.supportedLanguages);
            // When the attribute is missing, the reader supplies an installation date of its own.
            Assert.False(string.IsNullOrEmpty(bare.InstalledDate));
            // The word "All" is accepted as a feature code and becomes the ImportFeatures value.
            // Non-numeric text throws FormatException, an unknown install mode throws
            // ArgumentException, and truncated XML throws XmlException.
            Assert.Equal((int)FunctionalMode.ImportFeatures, GeneralSettings.GetClassFromXElement("<GeneralSetting InstalledFeatureCode=\"All\" />").InstalledFeaturesCode);
            Assert.Throws<FormatException>(() => GeneralSettings.GetClassFromXElement("<GeneralSetting InstalledFeatureCode=\"abc\" />"));
            Assert.Throws<ArgumentException>(() => GeneralSettings.GetClassFromXElement("<GeneralSetting InstallMode=\"Trial\" />"));
            Assert.Throws<XmlException>(() => GeneralSettings.GetClassFromXElement("<GeneralSetting"));
        }

        [Fact]
        public void LicenseFeatureType_DecodesSetBitsOnly()
        {
            // 13 is 1 + 4 + 8, three set bits, and gives three modes in the expected order. 18 is
            // 2 + 16 but gives only HelpDesk, so a set bit with no matching mode adds nothing. 0
            // gives an empty list.
            Assert.Equal(new List<FunctionalMode> { FunctionalMode.SelfService, FunctionalMode.SelfUpdate, FunctionalMode.All }, GeneralSettings.GetLicenseFeatureType(13));
            Assert.Equal(new List<FunctionalMode> { FunctionalMode.HelpDesk }, GeneralSettings.GetLicenseFeatureType(2 | 16));
            Assert.Empty(GeneralSettings.GetLicenseFeatureType(0));
        }

        // --- Mail server ---

        [Fact]
        public void MailServer_ReadsBackWhatItWrites_PasswordNotStoredPlain()
        {
            // The plain password must be absent from the written XML yet restored on reading, so
            // the XML holds it in a form the reader can reverse.
            var m = new MailServerSettings { mailServer = "smtp.test", portAddress = 2525, userName = "mailer", password = Secure("s3cret!"), isSSLEnabled = false };
            string xml = MailServerSettings.GetMailServerSettingXElement(m);
            Assert.DoesNotContain("s3cret!", xml);
            MailServerSettings r = MailServerSettings.GetClassFromXML(xml);
            Assert.Equal(new object[] { "smtp.test", 2525, "mailer", "s3cret!", false }, new object[] { r.mailServer, r.portAddress, r.userName, Plain(r.password), r.isSSLEnabled });
        }

        [Fact]
        public void MailServer_EmptyGivesNull_MissingAttributesGiveDefaults_BadPortThrows()
        {
            // A null object gives empty text, and empty text gives null.
            Assert.Equal(string.Empty, MailServerSettings.GetMailServerSettingXElement(null));
            Assert.Null(MailServerSettings.GetClassFromXML(""));
            // Any element name is accepted. Missing attributes give an empty server, port 0, an
            // empty password and SSL off.
            MailServerSettings bare = MailServerSettings.GetClassFromXML("<x />");
            Assert.Equal(new object[] { "", 0, "", false }, new object[] { bare.mailServer, bare.portAddress, Plain(bare.password), bare.isSSLEnabled });
            XElement badPort = XElement.Parse(MailServerSettings.GetMailServerSettingXElement(new MailServerSettings { portAddress = 2525 }));
            // The port attribute is found by its value 2525 rather than by name. The test expects
            // a non-numeric port to throw FormatException.
            badPort.Attributes().Single(a => a.Value == "2525").Value = "abc";
            Assert.Throws<FormatException>(() => MailServerSettings.GetClassFromXML(badPort.ToString()));
        }

        // --- Remoting scopes (connection string of the web application) ---

        private static RemotingScopeDetails Scope(string dn, string name)
        {
            // Every field except domain is derived from the display name, so two scopes built here
            // differ wherever a mix-up could hide.
            return new RemotingScopeDetails { scopeDn = dn, scopeDisplayName = name, userName = "svc-" + name, password = Secure("pw-" + name), domain = "x.test", url = "tcp://127.0.0.1:9000/" + name, objectGuid = "guid-" + name };
        }

        private static void AssertSameScope(RemotingScopeDetails e, RemotingScopeDetails a)
        {
            // Passwords are compared as plain text because two SecureString objects do not compare
            // equal by content.
            Assert.Equal(new[] { e.scopeDn, e.scopeDisplayName, e.userName, Plain(e.password), e.domain, e.url, e.objectGuid },
                         new[] { a.scopeDn, a.scopeDisplayName, a.userName, Plain(a.password), a.domain, a.url, a.objectGuid });
        }

        [Fact]
        public void RemotingScope_ReadsBackWhatItWrites_AndFindsScopes()
        {
            var scope = new RemotingScope();
            scope.remotingScopeDetails.Add(Scope("OU=Sales,DC=x,DC=test", "Sales"));
            scope.remotingScopeDetails.Add(Scope("OU=Staff,DC=x,DC=test", "Staff"));
            string xml = scope.GetXElementFromClass();
            // The written XML must not contain the plain password.
            Assert.DoesNotContain("pw-Sales", xml);

            // Lookups by DN and by display name ignore case: a lowercase DN finds Staff and
            // "SALES" finds Sales. An unknown DN gives null.
            AssertSameScope(scope.remotingScopeDetails[1], RemotingScope.GetRemotingScopeDetailsFromScope("ou=staff,dc=x,dc=test", xml));
            AssertSameScope(scope.remotingScopeDetails[0], RemotingScope.GetRemotingScopeDetailsFromScopeDisplayName("SALES", xml));
            Assert.Null(RemotingScope.GetRemotingScopeDetailsFromScope("OU=None", xml));
            // A single scope also round trips through its own one-element string form.
            AssertSameScope(scope.remotingScopeDetails[0], RemotingScope.GetRemotingScopeDetailsFromXElement(RemotingScope.GetRemotingScopeStringFromClass(scope.remotingScopeDetails[0])));
            InTempDir(dir =>
            {
                string file = Path.Combine(dir, "scopes.xml");
                // A missing file gives an empty scope list rather than an exception. Once the XML
                // is written, both scopes load.
                Assert.Empty(RemotingScope.GetClassFromXml(file).remotingScopeDetails);
                File.WriteAllText(file, xml);
                Assert.Equal(2, RemotingScope.GetClassFromXml(file).remotingScopeDetails.Count);
            });
        }

        [Fact]
        public void RemotingScope_OldScopesWithoutAccountRead_MissingUrlThrows()
        {
            // Null input gives an empty list.
            Assert.Empty(RemotingScope.GetClassFromXElement(null).remotingScopeDetails);
            // A scope without userName, password or objectGuid attributes still reads, with those
            // three as empty strings.
            RemotingScopeDetails old = RemotingScope.GetClassFromXElement("<remotingScope><scope value=\"OU=A\" displayName=\"A\" domain=\"x\" url=\"tcp://127.0.0.1:1/a\" /></remotingScope>").remotingScopeDetails.Single();
            Assert.Equal(new[] { "", "", "" }, new[] { old.userName, Plain(old.password), old.objectGuid });
            // A missing url throws NullReferenceException in the list reader, and a missing value
            // attribute throws it in the single-scope reader.
            Assert.Throws<NullReferenceException>(() => RemotingScope.GetClassFromXElement("<remotingScope><scope value=\"OU=A\" displayName=\"A\" domain=\"x\" /></remotingScope>"));
            Assert.Throws<NullReferenceException>(() => RemotingScope.GetRemotingScopeDetailsFromXElement("<scope displayName=\"A\" domain=\"x\" url=\"u\" />"));
        }

        // --- Licence file ---

        [Fact]
        public void License_SavedFileReadsBack()
        {
            // Both dates carry non-zero seconds, so the saved form must keep the full time for the
            // equality checks below to pass.
            var detail = new LicenseFeatureParameters
            {
                LicFeatureType = LicenseFeatureTypes.HelpDesk, NoOfLics = "25", LicenseKey = "not-a-key",
                ValidFrom = new DateTime(2025, 1, 2, 3, 4, 5), ValidUntil = new DateTime(2026, 6, 7, 8, 9, 10), AppliedScopes = "OU=A", ExcludedScopes = "OU=B",
            };
            var lic = new LicenseSettings("x.test", "host1", "code", new List<LicenseFeatureParameters> { detail });
            InTempDir(dir =>
            {
                string file = Path.Combine(dir, "License.xml");
                lic.Save(file);
                ServiceCodes code;
                // The file text is parsed as written by Save, and the out code reports Success.
                LicenseSettings r = LicenseSettings.GetClassFromString(File.ReadAllText(file), out code);
                Assert.Equal(ServiceCodes.Success, code);
                Assert.Equal(new[] { "x.test", "host1" }, new[] { r.DomainName, r.MachineName });
                LicenseFeatureParameters d = r.LicDetails.Single();
                Assert.Equal(new object[] { LicenseFeatureTypes.HelpDesk, "25", "not-a-key", detail.ValidFrom, detail.ValidUntil, "OU=A", "OU=B" },
                             new object[] { d.LicFeatureType, d.NoOfLics, d.LicenseKey, d.ValidFrom, d.ValidUntil, d.AppliedScopes, d.ExcludedScopes });
            });
        }

        [Fact]
        public void License_NotThisProductGivesCode_BadDetailThrows()
        {
            ServiceCodes code;
            // A document holding only a domain gives null and LicenseNotApplicable. The next one
            // adds an empty ProductName and a machine name, and it parses.
            Assert.Null(LicenseSettings.GetClassFromString("<LicenseSettings><DomainName>x</DomainName></LicenseSettings>", out code));
            Assert.Equal(ServiceCodes.LicenseNotApplicable, code);
            string noScopes = "<LicenseSettings><ProductName /><DomainName>x</DomainName><MachineName>m</MachineName><LicenseDetails>" +
                "<LicenseDetail LicenseFeature=\"reports\" NoOfLicenses=\"1\" ValidFrom=\"2025-01-01\" ValidUntil=\"2025-02-01\" LicenseKey=\"k\" /></LicenseDetails></LicenseSettings>";
            LicenseFeatureParameters d = LicenseSettings.GetClassFromString(noScopes, out code).LicDetails.Single();
            // The lowercase "reports" feature reads as Reports, and missing AppliedScopes and
            // ExcludedScopes become empty strings.
            Assert.Equal(new object[] { LicenseFeatureTypes.Reports, "", "" }, new object[] { d.LicFeatureType, d.AppliedScopes, d.ExcludedScopes });
            // A ValidUntil that is not a date throws FormatException, and an unknown feature name
            // throws ArgumentException.
            Assert.Throws<FormatException>(() => LicenseSettings.GetClassFromString(noScopes.Replace("2025-02-01", "soon"), out code));
            Assert.Throws<ArgumentException>(() => LicenseSettings.GetClassFromString(noScopes.Replace("reports", "Everything"), out code));
        }

        // --- Install mode file ---

        [Fact]
        public void InstallMode_ReadsWhatItSaves_NoFileIsSetup_BadModeThrows()
        {
            // A folder without the install-mode file reads as Setup. Save writes
            // InstallModeSettingsXml into the folder, and GetClass reads it back. An unknown mode
            // name in that file makes GetClass throw ArgumentException.
            InTempDir(dir =>
            {
                Assert.Equal(InstallationMode.Setup, InstallModeSettings.GetClass(dir).installMode);
                new InstallModeSettings { installMode = InstallationMode.EvaluationMode }.Save(dir);
                Assert.True(File.Exists(Path.Combine(dir, Constants.InstallModeSettingsXml)));
                Assert.Equal(InstallationMode.EvaluationMode, InstallModeSettings.GetClass(dir).installMode);
                File.WriteAllText(Path.Combine(dir, Constants.InstallModeSettingsXml), "<installModeSettings installationMode=\"Trial\" />");
                Assert.Throws<ArgumentException>(() => InstallModeSettings.GetClass(dir));
            });
        }
    }
}
