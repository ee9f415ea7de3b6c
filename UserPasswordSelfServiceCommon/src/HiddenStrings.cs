/*
 * The hidden-string table that AllEndUserPagesAlignmentSettings and one web control read by
 * number. Its text is not in this code: each number gives a stable token made from the number
 * alone (a valid XML name), so what is written under a number is read back under it.
 */
namespace aQSS7fFi4R2sm6MPls
{
    public static class rmoCFk73NInM98RqPB
    {
        public static string HBd7lfG1g(int id)
        {
            return "s" + id;
        }
    }
}
