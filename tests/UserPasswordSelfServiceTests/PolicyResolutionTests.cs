/*
 * Tests how the service picks the self-service policy and the self-update layout for a seeded
 * directory user, and which domain password policy it reports. The service process is shared by
 * every test of the class through the xUnit fixture. Each test writes its policies or layouts
 * straight into the file-mode store under the fixture's state folder, then asks the service to
 * resolve them for jdoe or blee. Scopes are Policy XML holding one GUID, which the service looks
 * up from a distinguished name. A store write replaces the whole store file, so each test starts
 * from only the objects it writes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>Which policy and layout the service finds for a user, written straight into its store.</summary>
    public class PolicyResolutionTests : IClassFixture<ServiceProcess>
    {
        /// <summary>
        /// The fixture gives the running service and its state folder; the same instance serves
        /// every test of this class, so anything a test saves can be seen by later tests.
        /// </summary>
        private readonly ServiceProcess started;
        /// <summary>
        /// Read through the fixture on each use rather than copied once.
        /// </summary>
        private IUserManagement Service { get { return started.Service; } }

        public PolicyResolutionTests(ServiceProcess started)
        {
            this.started = started;
        }

        /// <summary>
        /// Scopes hold object GUIDs, not DNs, so every DN in a test goes through the service's
        /// lookup first.
        /// </summary>
        private string Guid(string dn) { return Service.GetGuidFromDN(dn); }

        /// <summary>
        /// Builds a utilizer scope with exactly one object: for example, Scope(ScopeType.OU, guid
        /// of the Sales OU) serializes a Policy whose dicPolicy maps OU to a list holding only that
        /// GUID.
        /// </summary>
        private static string Scope(ScopeType type, string guid)
        {
            Policy scope = new Policy();
            scope.dicPolicy[type] = new List<string> { guid };
            return scope.GetXElementFromClass();
        }

        /// <summary>Writes name-xml pairs into the store as the file-mode store keeps them.</summary>
        private void WriteStore(string store, string attribute, IEnumerable<KeyValuePair<string, string>> items)
        {
            // One subfolder per store under the fixture's state folder; CreateDirectory does
            // nothing if the folder already exists.
            string folder = Path.Combine(started.StateFolder, store);
            Directory.CreateDirectory(folder);
            // Items are joined with no separator, each as "[name]xml", in the order given; for
            // example two policies become "[ByUser]<...>[BySalesOU]<...>".
            string all = string.Concat(items.Select(i => "[" + i.Key + "]" + i.Value));
            // The whole joined text goes into the single "policy" attribute of a "policyelt" root,
            // saved as "<attribute>.xml"; saving overwrites the file, so earlier contents of that
            // store attribute are lost.
            new XElement("policyelt", new XAttribute("policy", all)).Save(Path.Combine(folder, attribute + ".xml"));
        }

        /// <summary>
        /// Each policy is keyed by its policyName and stored as its serialized XML.
        /// </summary>
        private void WritePolicies(params SelfServicePolicySettings[] policies)
        {
            WriteStore(Constants.SelfServicePolicyClassStoreName, Constants.SelfServicePolicySettingsAttribute,
                policies.Select(p => new KeyValuePair<string, string>(p.policyName, SelfServicePolicySettings.GetXElementFromClass(p))));
        }

        private static SelfServicePolicySettings NewPolicy(string name, int rank, string utilizers)
        {
            // The id is derived from the name: "Sales" gets "Sales-id", which the layout test
            // links to.
            return new SelfServicePolicySettings { policyName = name, policyId = name + "-id", Rank = rank, utilizers = utilizers };
        }

        /// <summary>
        /// Gives the resolved policy's name, or null when the service answers with an empty string;
        /// code carries the service's status either way.
        /// </summary>
        private string Resolve(string user, out ServiceCodes code)
        {
            string xml = Service.ResolvePolicyForUser(user, Service.GetScopeDistinguishedName(), Service.GetDomainName(), out code);
            return xml.Length == 0 ? null : SelfServicePolicySettings.GetClassFromXElement(xml).policyName;
        }

        /// <summary>
        /// jdoe is covered twice: directly as a user at rank 2 and through the Sales OU at rank 1.
        /// The OU policy is expected because the lower rank wins, even over a scope that names the
        /// user.
        /// </summary>
        [Fact]
        public void UserInTwoPolicies_GetsTheOneOfLowestRank()
        {
            string jdoe = Service.GetGuidFromSamAccountName("jdoe", Service.GetDomainName());
            WritePolicies(NewPolicy("ByUser", 2, Scope(ScopeType.User, jdoe)),
                NewPolicy("BySalesOU", 1, Scope(ScopeType.OU, Guid("OU=Sales,DC=example,DC=local"))));
            ServiceCodes code;
            Assert.Equal("BySalesOU", Resolve("jdoe", out code));
            Assert.Equal(ServiceCodes.Success, code);
        }

        [Fact]
        public void GroupPolicy_HoldsItsMembers_NotAUserOutsideEveryPolicy()
        {
            // jdoe belongs to the Sales Team group and blee does not, so blee falls outside every
            // policy and gets null with NoPolicyAvailable.
            WritePolicies(NewPolicy("Sales", 1, Scope(ScopeType.Group, Guid("CN=Sales Team,OU=Sales,DC=example,DC=local"))));
            ServiceCodes code;
            Assert.Equal("Sales", Resolve("jdoe", out code));
            Assert.Null(Resolve("blee", out code));
            Assert.Equal(ServiceCodes.NoPolicyAvailable, code);
        }

        // The excluded objects of the general settings leave a user out of every policy: by the user, a group of his or an OU above him.
        [Theory]
        [InlineData(ScopeType.User, "CN=John Doe,OU=Sales,DC=example,DC=local")]
        [InlineData(ScopeType.Group, "CN=Sales Team,OU=Sales,DC=example,DC=local")]
        [InlineData(ScopeType.OU, "OU=Sales,DC=example,DC=local")]
        public void ExcludedUser_GetsNoPolicy(ScopeType type, string dn)
        {
            // A domain-wide policy covers both users, so only the exclusion can take jdoe out of
            // it.
            WritePolicies(NewPolicy("Domain", 1, Scope(ScopeType.Domain, Guid("DC=example,DC=local"))));
            // The saved general settings are kept so the finally block can put them back.
            string scope = Service.GetScopeDistinguishedName(), saved = Service.GetGeneralSettingsXML(scope);
            GeneralSettings settings = GeneralSettings.GetClassFromXElement(saved);
            // Fresh exclusions drop any already stored, so only the object under test is excluded.
            settings.excludedObjects = new ExcludedObjects();
            (type == ScopeType.User ? settings.excludedObjects.users : type == ScopeType.Group ? settings.excludedObjects.groups : settings.excludedObjects.ous).Add(Guid(dn));
            Service.SaveGeneralSettingsXml(GeneralSettings.GetXElemetFromClass(settings), scope, ServiceProcess.Administrator, ServiceProcess.AdministratorPassword, Service.GetDomainName());
            try
            {
                ServiceCodes code;
                Assert.Null(Resolve("jdoe", out code));
                Assert.Equal(ServiceCodes.NoPolicyAvailable, code);
                // blee is not excluded and still gets the domain policy, so the exclusion removes
                // only its own members.
                Assert.Equal("Domain", Resolve("blee", out code));
            }
            finally
            {
                // Restored even when an assertion fails; the fixture is shared, and otherwise
                // later tests of the class would find jdoe excluded.
                Service.SaveGeneralSettingsXml(saved, scope, ServiceProcess.Administrator, ServiceProcess.AdministratorPassword, Service.GetDomainName());
            }
        }

        // A layout linked to policies holds the users of those policies; another holds the users of its own scope.
        [Fact]
        public void Layout_LinkedToTheUsersPolicy_OrHoldingTheUser()
        {
            WritePolicies(NewPolicy("Sales", 1, Scope(ScopeType.OU, Guid("OU=Sales,DC=example,DC=local"))));
            // The linked layout has no scope of its own; it reaches users only through the policy
            // id "Sales-id".
            NewSelfUpdateManagement linked = new NewSelfUpdateManagement { layout = "Linked", rank = 1, linkedPolicyIds = "Sales-id" };
            // Rank 2 and not linked to a policy, so it applies by its own domain scope, which
            // covers every user.
            NewSelfUpdateManagement own = new NewSelfUpdateManagement { layout = "Own", rank = 2, linkToPolicy = false,
                appliesTo = Scope(ScopeType.Domain, Guid("DC=example,DC=local")) };
            // Both layouts go into one store file keyed by layout name, written with the rank-2
            // layout first.
            WriteStore(Constants.SelfUpdateClassStoreName, Constants.ClassStoreAttribute, new[] { own, linked }.Select(l =>
                new KeyValuePair<string, string>(l.layout, NewSelfUpdateManagement.GetXElementFromClass(l))));
            ServiceCodes code;
            string scope = Service.GetScopeDistinguishedName(), domain = Service.GetDomainName();
            // jdoe is in the Sales OU, so his policy is Sales and the layout linked to it comes
            // back.
            Assert.Equal("Linked", NewSelfUpdateManagement.GetClassFromXElement(Service.ResolveLayoutForUser("jdoe", scope, domain, out code)).layout);
            // blee has no policy, so only the layout with its own domain scope holds him.
            Assert.Equal("Own", NewSelfUpdateManagement.GetClassFromXElement(Service.ResolveLayoutForUser("blee", scope, domain, out code)).layout);
        }

        [Fact]
        public void PasswordPolicy_FromTheDomain_AgesInDays()
        {
            // Reads the password policy components for jdoe, passing his DN looked up by account
            // name.
            Dictionary<PasswordPolicyComponents, string> policy = Service.GetUserPasswordPolicy("jdoe", Service.GetUserDNFromUserName("jdoe", Service.GetDomainName()));
            // Values come back as strings: minimum length 7, maximum age 42 (days, per the test
            // name), complexity "True" and a history of 0 for the seeded domain.
            Assert.Equal(new[] { "7", "42", "True", "0" }, new[] { PasswordPolicyComponents.MinPwdLength, PasswordPolicyComponents.MaxPwdAge,
                PasswordPolicyComponents.ComplexityEnabled, PasswordPolicyComponents.PasswordHistory }.Select(k => policy[k]));
        }
    }
}
