/*
 * Identifies each page of the site by a fixed number, from Home at 0 to SearchResult at 7.
 */
namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Pages in the site
    /// </summary>
    public enum AvailablePages
    {
        Home = 0,
        LogIn = 1,
        Enroll = 2,
        SelfUpdate = 3,
        ChangePassword = 4,
        UnlockAccount = 5,
        ResetPassword = 6,
        SearchResult = 7,
        // Names the web pages use, from another revision of this enum.
        AboutMe = 8
    }
}
