/*
 * Checks the service's self-service policy members: adding, ranking, swapping ranks, saving and
 * reading back. Every test shares one service process through the fixture, and policies persist
 * between tests, so each test uses its own names and checks ranks relative to one another rather
 * than as fixed numbers. Policies are added and saved with the administrator credentials, passed
 * as XML built by SelfServicePolicySettings, and read back the same way.
 */
using System.Collections.Generic;
using System.Linq;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>
    /// The rules of the service's self-service policy members: ranks, names that exist, one policy.
    /// </summary>
    public class PolicyTests : IClassFixture<ServiceProcess>
    {
        /// <summary>
        /// Both come from the fixture; calls pass an empty string in the domain position beside
        /// them.
        /// </summary>
        private const string Admin = ServiceProcess.Administrator, Password = ServiceProcess.AdministratorPassword;
        private readonly IUserManagement service;
        /// <summary>
        /// Read once in the constructor; every call of the class uses this one scope.
        /// </summary>
        private readonly string scope;

        public PolicyTests(ServiceProcess started)
        {
            service = started.Service;
            scope = service.GetScopeDistinguishedName();
        }

        /// <summary>
        /// A policy with default settings, for tests where only the name or rank matters.
        /// </summary>
        private static string NewPolicy()
        {
            return SelfServicePolicySettings.GetXElementFromClass(new SelfServicePolicySettings());
        }

        /// <summary>
        /// Loads every stored policy's XML, splits it into a dictionary and arranges it into a
        /// name-to-rank map; called again after each change so it reflects the store at that
        /// moment.
        /// </summary>
        private Dictionary<string, int> Ranks()
        {
            return SelfServicePolicySettings.ArrangePolicyByRank(SelfServicePolicySettings.DictionaryOfResetPolicy(
                service.GetAllSelfServicePoliciesSettingXML(scope, Admin, "", Password)));
        }

        [Fact]
        public void AddSelfServiceSettings_RanksBelowOthers_ExchangeSwapsRanks()
        {
            Assert.True(service.AddSelfServiceSettings("RankFirst", NewPolicy(), scope, Admin, "", Password));
            Assert.True(service.AddSelfServiceSettings("RankSecond", NewPolicy(), scope, Admin, "", Password));
            // Taken as read, since other tests of the class may already have added policies with
            // lower ranks.
            int first = Ranks()["RankFirst"];
            // A newly added policy goes one below the last: RankSecond gets first + 1.
            Assert.Equal(first + 1, Ranks()["RankSecond"]);

            // Swaps the two ranks; the order of the names here does not matter to the expected
            // result.
            service.ExchangeRankOfSelfServicePolicies(scope, "RankSecond", "RankFirst", Admin, Password, "");

            // For example, with RankFirst at 3 and RankSecond at 4, afterwards RankSecond holds 3
            // and RankFirst 4.
            Assert.Equal(new[] { first, first + 1 }, new[] { Ranks()["RankSecond"], Ranks()["RankFirst"] });
        }

        [Fact]
        public void AddSelfServiceSettings_NameExistsInOtherCase_RefusedAndStoredPolicyKept()
        {
            // Four questions set the stored policy apart from a default one.
            SelfServicePolicySettings sales = new SelfServicePolicySettings { noOfQuestions = 4 };
            Assert.True(service.AddSelfServiceSettings("Sales", SelfServicePolicySettings.GetXElementFromClass(sales), scope, Admin, "", Password));

            // Names are compared without case, so "sales" counts as the existing "Sales" and is
            // refused.
            Assert.False(service.AddSelfServiceSettings("sales", NewPolicy(), scope, Admin, "", Password));
            // Reading under "SALES" finds the policy stored first, still with its 4 questions, so
            // the refused add did not overwrite it.
            Assert.Equal(4, SelfServicePolicySettings.GetClassFromXElement(service.GetSelfServiceSettingsXML("SALES", scope)).noOfQuestions);
        }

        // A saved policy carries the name it is stored under, which the end-user pages read, and keeps its rank.
        [Fact]
        public void SaveSelfServiceSettings_ReplacesInPlaceAndNamesPolicy()
        {
            Assert.True(service.AddSelfServiceSettings("Named", NewPolicy(), scope, Admin, "", Password));
            SelfServicePolicySettings named = SelfServicePolicySettings.GetClassFromXElement(service.GetSelfServiceSettingsXML("Named", scope));
            named.ResetLockoutThreshold = 7;
            int rank = named.Rank;
            // The rank is changed as well, to show that saving does not take the rank from the
            // posted XML.
            named.Rank = rank + 50;
            service.SaveSelfServiceSettings("Named", SelfServicePolicySettings.GetXElementFromClass(named), scope, Admin, Password, "");

            SelfServicePolicySettings read = SelfServicePolicySettings.GetClassFromXElement(service.GetSelfServiceSettingsXML("Named", scope));
            // The read policy carries the stored name, the new threshold of 7 and the rank it had
            // before the save.
            Assert.Equal(new object[] { "Named", 7, rank }, new object[] { read.policyName, read.ResetLockoutThreshold, read.Rank });
        }

        // The question editor writes each question's languages, then MinAnswerLength, then Mandatory.
        [Fact]
        public void AddSelfServiceSettings_EditorQuestions_ReadBackInTheirLanguagesOnly()
        {
            // One question in two languages, followed by its MinAnswerLength and Mandatory
            // attributes.
            SelfServicePolicySettings policy = new SelfServicePolicySettings { Questions = "<Questions><Question en-US=\"Which colour was your first bicycle?\" " +
                "fr-FR=\"Quelle etait la couleur de votre premier velo ?\" MinAnswerLength=\"4\" Mandatory=\"false\" /></Questions>" };
            Assert.True(service.AddSelfServiceSettings("EditorQuestions", SelfServicePolicySettings.GetXElementFromClass(policy), scope, Admin, "", Password));

            Questions questions = Questions.GetClassFromXmlString(SelfServicePolicySettings.GetClassFromXElement(service.GetSelfServiceSettingsXML("EditorQuestions", scope)).Questions);
            // Only the two language codes become keys; MinAnswerLength and Mandatory are not read
            // as languages.
            Assert.Equal(new[] { "en-US", "fr-FR" }, questions.questionDic.Keys);
            // The French list holds exactly one question, and it keeps the minimum answer length
            // of 4.
            Assert.Equal(4, questions.questionDic["fr-FR"].Single().minAnswerLength);
        }

        [Fact]
        public void AddSelfServiceSettings_KeepsReenrolmentAndSelfUpdateElement()
        {
            SelfServicePolicySettings policy = new SelfServicePolicySettings { EnableReenroll = true, SelfUpdateElement = "<SelfUpdate><Field name=\"mobile\" /></SelfUpdate>" };
            Assert.True(service.AddSelfServiceSettings("Reenrol", SelfServicePolicySettings.GetXElementFromClass(policy), scope, Admin, "", Password));

            SelfServicePolicySettings read = SelfServicePolicySettings.GetClassFromXElement(service.GetSelfServiceSettingsXML("Reenrol", scope));
            // Both values must survive the add and the read back unchanged.
            Assert.Equal(new object[] { true, policy.SelfUpdateElement }, new object[] { read.EnableReenroll, read.SelfUpdateElement });
        }

        [Fact]
        public void GetSelfServiceSettingsXML_NameNotStored_NewPolicySettings()
        {
            // An unknown name yields new settings: that name, empty questions, rank 1 and "None"
            // for the three captcha settings.
            SelfServicePolicySettings read = SelfServicePolicySettings.GetClassFromXElement(service.GetSelfServiceSettingsXML("NotStored", scope));
            Assert.Equal(new object[] { "NotStored", string.Empty, 1, "None", "None", "None" },
                new object[] { read.policyName, read.Questions, read.Rank, read.BackNoiseCaptcha, read.LinenoiseCaptcha, read.WarphingLevel });
            // Reading the unknown name does not store it.
            Assert.DoesNotContain("NotStored", Ranks().Keys.ToList());
        }
    }
}
