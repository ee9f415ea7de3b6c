using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>
    /// The reset policies as an administrator keeps them: Admin/Default.aspx lists them, and
    /// Admin/SelfServicePolicy.aspx makes and edits one. The policies apply to a group that holds
    /// no test account, so the end-user tests are not affected.
    /// </summary>
    [Collection(RunningProgram.Collection)]
    public class PolicyPagesTests
    {
        private const string Group = "Domain Computers";
        private readonly RunningProgram program;

        public PolicyPagesTests(RunningProgram program)
        {
            this.program = program;
        }

        private Browser SignIn()
        {
            var browser = new Browser(program.Site);
            browser.Open("Admin/Login.aspx");
            browser.Click("btLogin", new Dictionary<string, string> { { "tbUserName", "administrator" }, { "tbPassword", "Admin@12345" } });
            return browser;
        }

        private static string Posted(Browser browser, string suffix)
        {
            return browser.Fields().Keys.First(k => k.EndsWith(suffix));
        }

        /// <summary>The page's ajax manager, as its client ajaxRequest posts it.</summary>
        private static void AjaxRequest(Browser browser, string argument)
        {
            browser.PostBack(Regex.Match(browser.Page, "__rs\\.post\\('([^']*RadAjaxManager1)'").Groups[1].Value, argument);
        }

        private static void ClickImage(Browser browser, string name)
        {
            browser.Submit(new Dictionary<string, string> { { name + ".x", "1" }, { name + ".y", "1" } });
        }

        /// <summary>On the policy page: finds the group with the picker, adds it to the scope, ticks it and saves.</summary>
        private static void SavePolicy(Browser browser, string name)
        {
            browser.Click("btnAllGroups");
            string state = Posted(browser, "lbUsers$state");
            string lines = string.Join("\n", browser.Fields()[state].Split('\n').Select(line =>
            {
                string[] parts = line.Split('|');
                if (WebUtility.UrlDecode(parts[0]) == Group)
                    parts[3] = "1";
                return string.Join("|", parts);
            }));
            browser.Click("btnUserOK", new Dictionary<string, string> { { state, lines } });
            AjaxRequest(browser, "SelectScope_AddToObjectGrid");
            browser.Click("btSave", new Dictionary<string, string> { { "tbPolicyName", name }, { Posted(browser, "gridObjects$sel"), "0" } });
        }

        /// <summary>Follows the policy list's link whose address matches the pattern.</summary>
        private static void OpenLink(Browser browser, string pattern)
        {
            browser.Open("Admin/" + WebUtility.HtmlDecode(Regex.Match(browser.Page, "href=\"([^\"]*" + pattern + "[^\"]*)\"").Groups[1].Value));
        }

        private static List<string> Listed(Browser browser)
        {
            return Regex.Matches(browser.Page, "<a [^>]*lbPolicyName[^>]*>([^<]*)</a>").Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();
        }

        /// <summary>The posted name of a button of the grid row that shows the policy.</summary>
        private static string RowButton(Browser browser, string policy, string button)
        {
            string row = Regex.Match(browser.Page, "_(ctl\\d+)_lbPolicyName[^\"]*\"[^>]*>" + Regex.Escape(policy) + "<").Groups[1].Value;
            return Regex.Match(browser.Page, "name=\"([^\"]*\\$" + row + "\\$" + button + ")\"").Groups[1].Value;
        }

        [Fact]
        public void NewPolicies_ListedMovedEditedAndDeleted_SameNameRefused()
        {
            using (Browser browser = SignIn())
            {
                browser.Open("Admin/Default.aspx");
                OpenLink(browser, "SelfServicePolicy\\.aspx\\?new=");
                SavePolicy(browser, "PolicyJobFirst");
                Assert.Contains("The policy is saved.", browser.Page);
                browser.Open("Admin/SelfServicePolicy.aspx?new=true&from=ResetPolicy&parameter=Group");
                SavePolicy(browser, "PolicyJobSecond");
                browser.Open("Admin/SelfServicePolicy.aspx?new=true&from=ResetPolicy&parameter=Group");
                SavePolicy(browser, "policyjobfirst");
                Assert.Contains("A policy with this name already exists.", browser.Page);

                browser.Open("Admin/Default.aspx");
                List<string> listed = Listed(browser);
                Assert.Equal(listed.IndexOf("PolicyJobFirst") + 1, listed.IndexOf("PolicyJobSecond"));
                Assert.Contains(Group, browser.Page);
                ClickImage(browser, RowButton(browser, "PolicyJobSecond", "imgMoveUp"));
                listed = Listed(browser);
                Assert.Equal(listed.IndexOf("PolicyJobSecond") + 1, listed.IndexOf("PolicyJobFirst"));

                // Edited: the name changes, the scope and the rank stay.
                OpenLink(browser, "policy=PolicyJobFirst&");
                Assert.Contains(Group, browser.Page);
                browser.Click("btSave", new Dictionary<string, string> { { "tbPolicyName", "PolicyJobRenamed" } });
                Assert.Contains("The policy is saved.", browser.Page);
                browser.Open("Admin/Default.aspx");
                listed = Listed(browser);
                Assert.Equal(listed.IndexOf("PolicyJobSecond") + 1, listed.IndexOf("PolicyJobRenamed"));

                ClickImage(browser, RowButton(browser, "PolicyJobSecond", "imgDelete"));
                Assert.DoesNotContain("PolicyJobSecond", Listed(browser));
                Assert.Contains("PolicyJobRenamed", Listed(browser));
            }
        }
    }
}
