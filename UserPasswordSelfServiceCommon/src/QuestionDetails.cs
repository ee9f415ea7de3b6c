/*
 * Holds one security question's text, mandatory flag and shortest allowed answer length.
 */
namespace UserPasswordSelfServiceCommon
{
    public class QuestionDetails
    {

        public bool isManadatory;

        public string question = string.Empty;

        public int minAnswerLength = 1;
    }
}
