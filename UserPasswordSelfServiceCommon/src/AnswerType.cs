/*
 * Tells whether a stored security answer keeps its case or is lowercased.
 */
namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Enum for the type of answer ( case sensitive or lowercase )
    /// </summary>
    public enum AnswerType
    {
        CaseSensitive = 0,
        LowerCaseAnswer = 1
    }
}
