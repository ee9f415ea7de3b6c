/*
 * The vendor's attribute names of user and group objects, written for this project from their
 * callers.
 */
namespace JiJi.JiJiSystem.DirectoryServices
{
    public static class UserObjectProperties
    {
        /// <summary>
        /// The attribute that SecurityOperation reads as a user's SID (bytes, turned into text), the
        /// same one that it reads from each group member.
        /// </summary>
        public const string sid = "objectSid";
    }

    public static class GroupObjectProperties
    {
        public const string members = "member";
    }
}
