/*
 * Chooses between a quick inactive-users report and an accuracy-focused one.
 */
namespace UserPasswordSelfServiceCommon
{
    public enum InactiveReportMode
    {
        Quick = 0,
         Accuracy =1
    }
}
