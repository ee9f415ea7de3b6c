/*
 * Strongly typed access to the global resource class SelfUpdateMessages
 * (App_GlobalResources/SelfUpdateMessages.resx), which the self-update pages also read by name.
 */
using System.Web;

namespace UserAccountManager.Resources
{
    public static class SelfUpdateMessages
    {
        public static string SU_023
        {
            get { return (string)HttpContext.GetGlobalResourceObject("SelfUpdateMessages", "SU_023"); }
        }
    }
}
