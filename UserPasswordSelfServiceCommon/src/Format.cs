/*
 * Chooses whether saved answers follow formatting rules or a regular expression.
 */
namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Format of the Answer saving
    /// </summary>
    public enum Format
    {
        Formatting = 0,
        RegExp = 1,
    }
}
