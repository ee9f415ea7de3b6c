using System;
using System.Configuration;
using System.Web.Configuration;
using System.Web.Hosting;
using System.Windows.Forms;
using UserPasswordSelfServiceCommon;

namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Class used to store details of RemotingScope
    /// </summary>
    public class RemotingScopeDetails
    {
        /// <summary>
        /// property to store scope dn
        /// </summary>
        public string scopeDn = string.Empty;

        /// <summary>
        /// property to store scope display name
        /// </summary>
        public string scopeDisplayName = string.Empty;

        /// <summary>
        /// property used to store userName
        /// </summary>
        public string userName = string.Empty;

        /// <summary>
        /// property to store password
        /// </summary>
        public System.Security.SecureString password = new System.Security.SecureString();

        /// <summary>
        /// property used to store domain
        /// </summary>
        public string domain = string.Empty;

        /// <summary>
        /// property used to store url of remoting service
        /// </summary>
        public string url = string.Empty;

        /// <summary>
        /// property used to store object Guid in case of searchroot
        /// </summary>
        public string objectGuid = string.Empty;

        /// <summary>
        /// using this method getting remoting setting from connectionstring for scope
        /// </summary>
        /// <param name="scopeDN">Scope DN</param>
        /// <returns>RemotingScopeDetails</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static RemotingScopeDetails  GetRemotingScopeDetail(string scopeDN)
        {
            //reading web.config of current application
            System.Configuration.Configuration rootWebConfig = WebConfigurationManager.OpenWebConfiguration(HostingEnvironment.ApplicationVirtualPath);
            //reading connection strings
            ConnectionStringsSection section = rootWebConfig.ConnectionStrings;

            //getting remote connection string
            string remotingScopeConnectionStr = section.ConnectionStrings[UserPasswordSelfServiceCommon.Constants.RemotingScopeConnectionStringName].ConnectionString;

            //pass current connection string and scopdn and get RemotingScopeDetails of passed scopeDn
            return RemotingScope.GetRemotingScopeDetailsFromScope(scopeDN, remotingScopeConnectionStr);
        }

        /// <summary>
        /// using this method getting remoting setting from connectionstring for scope display name
        /// </summary>
        /// <param name="scopeDispName">Scope display name</param>
        /// <param name="webSiteName">Web site name</param>
        /// <param name="vDirName">Virtual directory name</param>
        /// <returns>RemotingScopeDetails</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static RemotingScopeDetails  GetRemotingScopeDetailFromScopeDisplayName(string scopeDispName, string webSiteName,string vDirName)
        {
            //reading web.config of website
            System.Configuration.Configuration rootWebConfig = WebConfigurationManager.OpenWebConfiguration("/" + vDirName, webSiteName);
            //reading connection strings
            ConnectionStringsSection section = rootWebConfig.ConnectionStrings;

            //getting remote connection string
            string remotingScopeConnectionStr = section.ConnectionStrings[UserPasswordSelfServiceCommon.Constants.RemotingScopeConnectionStringName].ConnectionString;

            //pass current connection string and scope display name and get RemotingScopeDetails of passed scope
            return RemotingScope.GetRemotingScopeDetailsFromScopeDisplayName(scopeDispName, remotingScopeConnectionStr);
        }
    }
}
