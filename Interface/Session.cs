/*
 * Names of the session slots that the mobile-code verification and pass-through pages share.
 */
namespace ElreVanUserPasswordSelfServiceInterface
{
    public enum Session
    {
        Management,
        Password,
        Language
    }
}
