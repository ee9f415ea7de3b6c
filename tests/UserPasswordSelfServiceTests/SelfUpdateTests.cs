/*
 * Drives the self-update features end to end: an administrator's browser session through the
 * layout list and the layout editor, end users' browser sessions on their profile page, and the
 * service's own rules called directly. Field and Layout build the XML of a layout group; a layout
 * is added either through the editor's callback or straight through the service. ApplyToNoOne
 * rewrites a stored layout so that it applies to nobody, which keeps the layouts that stay in the
 * store from covering users in other tests. SelfUpdateTests shares the running program through its
 * test collection, while SelfUpdateRuleTests calls the service started by its own fixture and
 * checks layout names, ranks and what a user may write.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>
    /// Self-update: an administrator designs a layout in the layout editor, an end user updates
    /// their own directory profile with it.
    /// </summary>
    [Collection(RunningProgram.Collection)]
    public class SelfUpdateTests
    {
        /// <summary>
        /// Target of the postbacks that send the editor and list pages their commands, such as a
        /// new layout name, RenameTab, AddObjects and Import.
        /// </summary>
        private const string AjaxManager = "ctl00$ContentPlaceHolder1$RadAjaxManager1";
        private readonly RunningProgram program;

        public SelfUpdateTests(RunningProgram program)
        {
            this.program = program;
        }

        /// <summary>A field of a group as the editor's page sends it in its callback.</summary>
        internal static XElement Field(string ldap, string displayName, int position, string regExp)
        {
            // The thirteen values fill the attributes line_165 to line_177 in order, so a value's
            // place in the array decides its attribute. Layout sets line_169, filled here with
            // "True", to "False" for a field the user may not write.
            var field = new XElement(Constants.line_164, new XAttribute("ldap", ldap));
            string[] values = { ldap, "Textbox", displayName, "False", "True", "", regExp, "none", "none", "none", "none", position.ToString(), "0" };
            for (int i = 0; i < values.Length; i++)
                field.Add(new XAttribute("line_" + (165 + i), values[i]));
            return field;
        }

        private static List<string> LayoutNames(Browser browser)
        {
            // Layout names as the list page shows them, top to bottom; the tests read ranks from
            // their order.
            return Regex.Matches(browser.Page, "lbName_\\d+\"[^>]*>([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        private static void ClickImage(Browser browser, string name)
        {
            // An image button is submitted as its name with .x and .y click coordinates, the way a
            // browser posts image inputs.
            browser.Submit(new Dictionary<string, string> { { name + ".x", "1" }, { name + ".y", "1" } });
        }

        /// <summary>Leaves the layout in the store, applied to no one, so that it holds no user of the other tests.</summary>
        internal static void ApplyToNoOne(string layoutName)
        {
            IUserManagement service = RemotingClient.GetUserManagementInterface();
            string scope = service.GetScopeDistinguishedName();
            // All stored layouts, keyed by name; the indexer throws if layoutName is not among
            // them.
            Dictionary<string, string> layouts = SelfServicePolicySettings.DictionaryOfResetPolicy(service.GetAllSelfUpdateSettingXML(scope, null, null, null));
            NewSelfUpdateManagement layout = NewSelfUpdateManagement.GetClassFromXElement(layouts[layoutName]);
            // An empty appliesTo with no policy link leaves the layout stored but used by no one.
            layout.appliesTo = string.Empty;
            layout.linkToPolicy = false;
            layouts[layoutName] = NewSelfUpdateManagement.GetXElementFromClass(layout);
            // The whole set of layouts is saved back with the one layout changed.
            service.SaveAllSelfUpdateSettings(SelfServicePolicySettings.GetStringFromDictOfResetPolicy(layouts), scope, null, null, null);
        }

        [Fact]
        public void Administrator_DesignsALayoutForSales_AndRanksExportsAndImportsIt()
        {
            using (Browser browser = program.SignInAsAdministrator())
            {
                browser.Open("Admin/SelfUpdates/SelfUpdate.aspx");
                // "New layout" asks for the name and sends it to the page; the editor opens.
                browser.PostBack(AjaxManager, "Sales profile");
                Assert.EndsWith("/Admin/SelfUpdates/LayoutEditor.aspx", browser.Address.AbsolutePath);
                ClickImage(browser, browser.FieldName("imgAddTab"));
                browser.PostBack(AjaxManager, "RenameTab;TabName;Contact");
                // The editor is fetched again after the rename, and the next step works from that
                // page.
                browser.Open(browser.Address.ToString());
                browser.PostBack("btnAddGroup_Contact");
                browser.Open(browser.Address.ToString());
                // The new group's generated name is read from its label, because the callback
                // below must name the group it fills.
                string group = Regex.Match(browser.Page, "id=\"[^\"]*lblText[^\"]*\">([^<]*)<").Groups[1].Value;
                // The fields clicked into the group, the telephone number with the digits-only expression.
                var tab = new XElement("tab", new XAttribute("tabName", "Contact"), new XElement("GroupManagement", new XAttribute(Constants.line_163, group),
                    Field("telephoneNumber", "Telephone number", 0, "Digits only"), Field("title", "Title", 1, "none")));
                // The callback parameter is the tab XML without formatting, followed by "~".
                browser.Submit(new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", tab.ToString(SaveOptions.DisableFormatting) + "~" } });
                browser.Open(browser.Address.ToString());
                // The telephone field now appears in the editor's page.
                Assert.Contains("txt_telephoneNumber", browser.Page);
                // Applied to the Sales Team group, picked in the group picker.
                browser.Click("btnNext");
                // Searching the group picker for "Sales" fills its list.
                browser.Submit(new Dictionary<string, string> { { "tbSearchUser", "Sales" }, { browser.FieldName("ingBtnSearchFor") + ".x", "1" }, { browser.FieldName("ingBtnSearchFor") + ".y", "1" } });
                string state = browser.Fields().Keys.First(name => name.EndsWith("lbUsers$state"));
                // The list's state field is split on '|'; its fourth part is set to 1 and the
                // joined state is sent back with OK.
                string[] item = browser.Fields()[state].Split('|');
                item[3] = "1";
                browser.Click("btnUserOK", new Dictionary<string, string> { { state, string.Join("|", item) } });
                browser.PostBack(AjaxManager, "AddObjects");
                // rbSelectObjects saves the layout for the picked objects; the list page then
                // shows the layout with its group.
                browser.Click("btnSave", new Dictionary<string, string> { { "applyMode", "rbSelectObjects" } });
                Assert.EndsWith("/Admin/SelfUpdates/SelfUpdate.aspx", browser.Address.AbsolutePath);
                Assert.Matches("Sales profile</a>\\s*</td><td>Sales Team</td>", browser.Page);

                // btnYes exports the layout named in hidExpLayout, and the response body is the
                // layout's XML.
                browser.Click("btnYes", new Dictionary<string, string> { { "hidExpLayout", "Sales profile" } });
                string exported = browser.Page;
                Assert.Contains("telephoneNumber", exported);
                Assert.Contains("Digits only", exported);
                browser.Open("Admin/SelfUpdates/SelfUpdate.aspx");
                // The layout is imported under the file name's stem, "Sales copy".
                browser.SubmitFile("rauImportLayout", "Sales copy.xml", Encoding.UTF8.GetBytes(exported),
                    new Dictionary<string, string> { { "__EVENTTARGET", AjaxManager }, { "__EVENTARGUMENT", "Import" } });
                List<string> names = LayoutNames(browser);
                // The imported copy is listed right after the original.
                Assert.Equal(names.IndexOf("Sales profile") + 1, names.IndexOf("Sales copy"));
                // The copy keeps the original's group.
                Assert.Matches("Sales copy</a>\\s*</td><td>Sales Team</td>", browser.Page);

                // Moved up, the copy comes first; then it is deleted.
                ClickImage(browser, Regex.Matches(browser.Page, "name=\"([^\"]*imgMoveUp)\"")[names.IndexOf("Sales copy")].Groups[1].Value);
                // After the move, the copy comes directly before the original.
                names = LayoutNames(browser);
                Assert.Equal(names.IndexOf("Sales copy") + 1, names.IndexOf("Sales profile"));
                ClickImage(browser, Regex.Matches(browser.Page, "name=\"([^\"]*imgDelete)\"")[names.IndexOf("Sales copy")].Groups[1].Value);
                Assert.DoesNotContain("Sales copy", LayoutNames(browser));
            }
            ApplyToNoOne("Sales profile");
        }

        [Fact]
        public void Jdoe_SavesANewTelephoneNumberAndTitle_AndLettersInTheNumberAreRefused()
        {
            // A layout added straight through the service for this user alone, with the telephone
            // field restricted to digits.
            const string name = "Own contact details";
            IUserManagement service = RemotingClient.GetUserManagementInterface();
            string scope = service.GetScopeDistinguishedName();
            Policy jdoe = new Policy();
            jdoe.dicPolicy[ScopeType.User] = new List<string> { service.GetGuidFromSamAccountName("jdoe", service.GetDomainName()) };
            var group = new XElement("GroupManagement", new XAttribute(Constants.line_163, "Contact"),
                Field("telephoneNumber", "Telephone number", 0, "Digits only"), Field("title", "Title", 1, "none"));
            var layout = new NewSelfUpdateManagement { layout = name, linkToPolicy = false, appliesTo = jdoe.GetXElementFromClass() };
            layout.tabManagements.Add(new NewTabManagement { tabName = "Contact", groupManagement = { NewGroupManagement.GetClassFromXElement(group.ToString()) } });
            string layoutXml = NewSelfUpdateManagement.GetXElementFromClass(layout);
            ServiceCodes code;
            Assert.True(service.AddSelfUpdateLayoutSettings(name, layoutXml, scope, null, null, null, out code));
            // Reads one attribute as the service stores it for the user under this layout.
            Func<string, string> stored = attribute => service.GetUsersSelfUpdateValues("jdoe", scope, "jdoe", layoutXml)[attribute].ToString();
            try
            {
                HomeSignInTests.WithPolicyFor(() =>
                {
                    using (Browser browser = SignIn("jdoe", "Sunrise#2024"))
                    {
                        Assert.EndsWith("/SelfUpdate.aspx", browser.Address.AbsolutePath);
                        // The form opens with the stored values.
                        Assert.Equal(stored("telephoneNumber"), browser.Fields()[browser.FieldName("telephoneNumber")]);
                        Assert.Equal(stored("title"), browser.Fields()[browser.FieldName("title")]);

                        browser.Click("btnSave", new Dictionary<string, string> { { "telephoneNumber", "5550123" }, { "title", "Sales lead" } });
                        Assert.Contains("Your profile has been updated.", browser.Page);
                        Assert.Equal("5550123", stored("telephoneNumber"));
                        Assert.Equal("Sales lead", stored("title"));

                        // The letters break the telephone field's digits-only expression.
                        browser.Click("btnSave", new Dictionary<string, string> { { "telephoneNumber", "555 CALL" }, { "title", "Manager" } });
                        Assert.Contains("Your profile was not updated", browser.Page);
                        // Neither field changed, not even the valid title.
                        Assert.Equal("5550123", stored("telephoneNumber"));
                        Assert.Equal("Sales lead", stored("title"));
                    }
                }, "jdoe");
            }
            finally
            {
                // Runs even when an assertion fails, so the layout never stays applied to this
                // user.
                ApplyToNoOne(name);
            }
        }

        // The master marks the current page's link, whatever case the address is typed in.
        [Fact]
        public void Jdoe_OnTheProfilePage_SeesItsLinkSelected_AlsoAtALowerCaseAddress()
        {
            HomeSignInTests.WithPolicyFor(() =>
            {
                using (Browser browser = SignIn("jdoe", "Sunrise#2024"))
                {
                    Assert.EndsWith("/SelfUpdate.aspx", browser.Address.AbsolutePath);
                    // The selected class may come before or after the href in the link's markup.
                    Assert.Matches("<a[^>]*class=\"usrMgmt_btn_ReadPolicy_Selected\"[^>]*href=\"[^\"]*SelfUpdate\\.aspx\"|<a[^>]*href=\"[^\"]*SelfUpdate\\.aspx\"[^>]*class=\"usrMgmt_btn_ReadPolicy_Selected\"", browser.Page);
                    // The page is still served at the lower-case address, with the master's
                    // log-out link present.
                    browser.Open("selfupdate.aspx");
                    Assert.Contains("lnkbtnLogOut", browser.Page);
                }
            }, "jdoe");
        }

        // Signing out from a page of the master with a browser that sends no Referer header.
        [Fact]
        public void Jdoe_SignsOutWithoutAReferrer()
        {
            HomeSignInTests.WithPolicyFor(() =>
            {
                using (Browser browser = SignIn("jdoe", "Sunrise#2024"))
                {
                    Assert.EndsWith("/SelfUpdate.aspx", browser.Address.AbsolutePath);
                    browser.Open("ChangePassword.aspx?Username=jdoe");
                    Assert.Contains("lnkbtnLogOut", browser.Page);
                    // Turned off only for the log-out postback.
                    browser.SendsReferrer = false;
                    browser.PostBack("ctl00$lnkbtnLogOut");
                    Assert.Equal(HttpStatusCode.Redirect, browser.Status);
                    // Log-out redirects to ChangePassword.aspx, without the page's query string.
                    Assert.True(browser.Location.ToString().EndsWith("/ChangePassword.aspx"), browser.Location.ToString());
                }
            }, "jdoe");
        }

        /// <summary>Signs the user in on the end users' Login page.</summary>
        private Browser SignIn(string user, string password)
        {
            // A new browser on the site; the caller disposes it.
            var browser = new Browser(program.Site);
            browser.Open("Login.aspx");
            browser.Click("btnLogin", new Dictionary<string, string> { { "tbUserName", user }, { "tbPassword", password } });
            return browser;
        }

        [Fact]
        public void Administrator_LinksALayoutToTheEngineeringPolicy_BleeGetsItsFields_JdoeDoesNot()
        {
            const string name = "Engineering profile";
            IUserManagement service = RemotingClient.GetUserManagementInterface();
            ServiceCodes code;
            // The layout is added editable and not linked to any policy.
            service.AddSelfUpdateLayoutSettings(name, SelfUpdateRuleTests.Layout(name, true), service.GetScopeDistinguishedName(), null, null, null, out code);
            Func<string, string, SelfServicePolicySettings> policy = (policyName, group) =>
            {
                Policy utilizers = new Policy();
                // Each policy applies to the members of one group, found by its GUID.
                utilizers.dicPolicy[ScopeType.Group] = new List<string> { service.GetGuidFromSamAccountName(group, service.GetDomainName()) };
                return new SelfServicePolicySettings { policyName = policyName, utilizers = utilizers.GetXElementFromClass(),
                    EnableCaptcha = false, WarphingLevel = "Low", LinenoiseCaptcha = "Low", BackNoiseCaptcha = "Low" };
            };
            try
            {
                // Both policies are in place while the layout is linked and while the two users
                // sign in.
                RunningProgram.WithPolicy(policy("Sales self-service", "Sales Team"), () => RunningProgram.WithPolicy(policy("Engineering self-service", "Engineering Team"), () =>
                {
                    using (Browser browser = program.SignInAsAdministrator())
                    {
                        browser.Open("Admin/SelfUpdates/SelfUpdate.aspx");
                        browser.Open("Admin/SelfUpdates/LayoutEditor.aspx?ActionName=Edit&parameter=Group&layout=" + Uri.EscapeDataString(name));
                        browser.Click("btnNext");
                        // The policy's checkbox is found by the label text that follows it.
                        string engineering = Regex.Match(browser.Page, "name=\"([^\"]*chkPolicy)\"[^>]*>\\s*<label[^>]*>Engineering self-service<").Groups[1].Value;
                        // rbLinkPolicy links the layout to the checked policy rather than to
                        // chosen objects.
                        browser.Click("btnSave", new Dictionary<string, string> { { "applyMode", "rbLinkPolicy" }, { engineering, "on" } });
                        Assert.Matches(name + "</a>\\s*</td><td>Engineering self-service</td>", browser.Page);
                    }
                    // A user under the Engineering policy gets the layout's telephone field.
                    using (Browser blee = SignIn("blee", "Harbor#2024"))
                        Assert.True(blee.Fields().ContainsKey(blee.FieldName("telephoneNumber")));
                    // A user under only the Sales policy has no layout.
                    using (Browser jdoe = SignIn("jdoe", "Sunrise#2024"))
                        Assert.Contains("No profile layout applies to you.", jdoe.Page);
                }));
            }
            finally
            {
                ApplyToNoOne(name);
            }
        }
    }
}

namespace UserPasswordSelfServiceTests
{
    /// <summary>The self-update rules of the service: layouts' names and ranks, and what a user may write.</summary>
    public class SelfUpdateRuleTests : IClassFixture<ServiceProcess>
    {
        private readonly IUserManagement service;
        private readonly string scope;

        public SelfUpdateRuleTests(ServiceProcess started)
        {
            service = started.Service;
            // Scope is read once, when the test class is constructed.
            scope = service.GetScopeDistinguishedName();
        }

        internal static string Layout(string name, bool editable)
        {
            var group = new XElement("GroupManagement", new XAttribute(Constants.line_163, "Contact"),
                SelfUpdateTests.Field("telephoneNumber", "Telephone number", 0, "Digits only"), SelfUpdateTests.Field("title", "Title", 1, "none"));
            if (!editable)
                group.Elements().Last().SetAttributeValue("line_169", "False");
            var layout = new NewSelfUpdateManagement { layout = name, linkToPolicy = false };
            layout.tabManagements.Add(new NewTabManagement { tabName = "Contact", groupManagement = { NewGroupManagement.GetClassFromXElement(group.ToString()) } });
            return NewSelfUpdateManagement.GetXElementFromClass(layout);
        }

        private int Rank(string name)
        {
            // The rank of the stored layout; the tests read it through the layout XML.
            return NewSelfUpdateManagement.GetClassFromXElement(service.GetSelfUpdateXml(name, scope)).rank;
        }

        [Fact]
        public void Layouts_AddedAfterTheOthers_NamesUniqueInAnyCase_RanksExchanged()
        {
            ServiceCodes code;
            Assert.True(service.AddSelfUpdateLayoutSettings("Rank A", Layout("x", true), scope, null, null, null, out code));
            Assert.True(service.AddSelfUpdateLayoutSettings("Rank B", Layout("x", true), scope, null, null, null, out code));
            // Each added layout ranks one above the previous one.
            Assert.Equal(Rank("Rank A") + 1, Rank("Rank B"));
            // The stored layout takes the name given to the add, not the name inside its XML.
            Assert.Equal("Rank B", NewSelfUpdateManagement.GetClassFromXElement(service.GetSelfUpdateXml("Rank B", scope)).layout);

            // Names are compared without case, so "rank a" clashes with "Rank A".
            Assert.False(service.AddSelfUpdateLayoutSettings("rank a", Layout("x", true), scope, null, null, null, out code));
            Assert.Equal(ServiceCodes.LayoutNameAlreadyExists, code);
            Assert.False(service.AddSelfUpdateLayoutSettings("Rank C", "<Policy name=\"not a layout\" />", scope, null, null, null, out code));
            Assert.Equal(ServiceCodes.InvalidLayoutFormat, code);
            // A refused add stores nothing, and the lookup returns an empty string.
            Assert.Equal(string.Empty, service.GetSelfUpdateXml("Rank C", scope));

            int a = Rank("Rank A"), b = Rank("Rank B");
            service.ExchangeRankOfSelfUpdateLayouts(scope, "Rank A", "Rank B", null, null, null);
            Assert.Equal(new[] { b, a }, new[] { Rank("Rank A"), Rank("Rank B") });
            // An exchange with an unknown layout changes no rank.
            service.ExchangeRankOfSelfUpdateLayouts(scope, "Rank A", "No such layout", null, null, null);
            Assert.Equal(new[] { b, a }, new[] { Rank("Rank A"), Rank("Rank B") });
        }

        [Fact]
        public void UsersValues_RefusedByTheFieldsExpression_OrNotEditable_WriteNothing()
        {
            // The expression that the fields' "Digits only" name refers to.
            service.SetRegExpDictionary(new Dictionary<string, string> { { "Digits only", "^[0-9]+$" } });
            Assert.Equal("^[0-9]+$", service.GetRegExpDictionary()["Digits only"]);
            ServiceCodes code;
            service.AddSelfUpdateLayoutSettings("Editable", Layout("x", true), scope, null, null, null, out code);
            service.AddSelfUpdateLayoutSettings("Title fixed", Layout("x", false), scope, null, null, null, out code);
            Func<string, object> stored = attribute => service.GetUsersSelfUpdateValues("jdoe", scope, "jdoe", Layout("x", true))[attribute];
            object title = stored("title");

            // One refused value makes the whole call throw.
            Assert.Throws<UnauthorizedAccessException>(() => service.SetUsersAllData("jdoe", scope, "jdoe", "", "Editable", "127.0.0.1",
                new Dictionary<string, object> { { "telephoneNumber", "555 CALL" }, { "title", "Lead" } }));
            // title is read-only in the "Title fixed" layout.
            Assert.Throws<UnauthorizedAccessException>(() => service.SetUsersAllData("jdoe", scope, "jdoe", "", "Title fixed", "127.0.0.1",
                new Dictionary<string, object> { { "title", "Lead" } }));
            // department is not a field of the layout.
            Assert.Throws<UnauthorizedAccessException>(() => service.SetUsersAllData("jdoe", scope, "jdoe", "", "Editable", "127.0.0.1",
                new Dictionary<string, object> { { "department", "Board" } }));
            // None of the refused calls changed the title.
            Assert.Equal(title, stored("title"));

            service.SetUsersAllData("jdoe", scope, "jdoe", "", "Editable", "127.0.0.1", new Dictionary<string, object> { { "telephoneNumber", "5550199" }, { "title", "" } });
            Assert.Equal("5550199", stored("telephoneNumber"));
            // Saving an empty title removes the attribute rather than storing an empty value.
            Assert.False(service.GetUsersSelfUpdateValues("jdoe", scope, "jdoe", Layout("x", true)).ContainsKey("title"));
        }
    }
}
