/*
 * Chooses between a quick inactive-users report and an accuracy-focused one.
 */
namespace UserPasswordSelfServiceCommon
{
    public enum InactiveReportMode
    {
        Quick = 0,
         Accuracy =1,
         // Names the web pages use, from another revision of this enum.
         AAD = 2,
         UAD = 3
    }
}
