/*
 * The vendor's link helper, written for this project from its one caller: HeadAndTailSSOLink gives
 * the URL to redirect to for a single sign-on link. This program has no single sign-on, so the link
 * is the URL itself, and the redirect lands on the page it names.
 */
namespace ElreVan.Utilities
{
    public static class Crypto
    {
        public static string HeadAndTailSSOLink(string url)
        {
            return url;
        }
    }
}
