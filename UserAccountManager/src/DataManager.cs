/*
 * Looks up display texts for pages that have no resource context of their own at hand: a key of
 * the application's global resource class (Constants.GlobalRes) or of the current page's local
 * resources. A key with no text gives the key itself.
 */
using System.Web;
using UserPasswordSelfServiceCommon;

namespace UserAccountManager
{
    public sealed class DataManager
    {
        private static readonly DataManager instance = new DataManager();

        public static DataManager Instance
        {
            get { return instance; }
        }

        private DataManager()
        {
        }

        public string GetResourceString(string key, bool global)
        {
            object text = global
                ? HttpContext.GetGlobalResourceObject(Constants.GlobalRes, key)
                : HttpContext.GetLocalResourceObject(HttpContext.Current.Request.AppRelativeCurrentExecutionFilePath, key);
            return text == null ? key : text.ToString();
        }
    }
}
