/*
 * Lists product modes as bit values. All is its own bit 8, while combining 1, 2 and 4 gives 7,
 * which is not All.
 */
namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Functional Modes of Product
    /// </summary>
    // Need to Maintain the same order and the value should be in power of 2
    public enum FunctionalMode
    {
        SelfService = 1,
        HelpDesk = 2,
        SelfUpdate = 4,
        All = 8,
        ImportFeatures = SelfService | HelpDesk | SelfUpdate,
    }
}
