/*
 * Distinguishes a normal setup install from an evaluation install.
 */
namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Installation Modes of Product
    /// </summary>
    public enum InstallationMode
    {
        Setup = 0,
        EvaluationMode = 1,
    }
}
