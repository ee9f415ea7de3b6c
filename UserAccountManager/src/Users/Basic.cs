/*
 * The page base class under the two other names the pages use: UserAccountManager.Users.Basic and
 * ElreVan.Utilities.Common.Page.Basic are UserAccountManager.Basic (Basic.cs), with nothing added.
 * The second derives from the first, so a page of either kind passes a cast to
 * UserAccountManager.Users.Basic.
 */
namespace UserAccountManager.Users
{
    public class Basic : UserAccountManager.Basic
    {
    }
}

namespace ElreVan.Utilities.Common.Page
{
    public class Basic : UserAccountManager.Users.Basic
    {
    }
}
