using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    [Collection(RunningProgram.Collection)]
    public class AdminSignOutTests
    {
        private readonly RunningProgram program;

        public AdminSignOutTests(RunningProgram program)
        {
            this.program = program;
        }

        // The sign-out lands on the login page, which keeps its scope in the session again; the
        // admin home page, opened from there with the same cookies, sends the browser back to it.
        [Fact]
        public void SignedOutAdministrator_OpeningTheAdminHomePage_LandsOnTheLoginPage()
        {
            using (Browser browser = program.SignInAsAdministrator())
            {
                browser.PostBack(WebUtility.HtmlDecode(Regex.Match(browser.Page, "__doPostBack\\(&#39;([^&]*lnkbtnLogOut)&#39;").Groups[1].Value));
                Assert.EndsWith("/Admin/Login.aspx", browser.Address.AbsolutePath);

                browser.Open("Admin/Default.aspx");
                Assert.EndsWith("/Admin/Login.aspx", browser.Address.AbsolutePath);
                Assert.Contains("btLogin", browser.Page);
            }
        }
    }
}
