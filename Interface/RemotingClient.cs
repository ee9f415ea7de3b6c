/*
 * Gives the pages a proxy to the service. Without scope details it reaches the local
 * single-scope (evaluation-mode) service on this machine; with them, the URL that the scope
 * names. One service object implements both interfaces.
 */
using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using UserPasswordSelfServiceCommon;

namespace UserPasswordSelfServiceInterface
{
    public static class RemotingClient
    {
        /// <summary>
        /// The URI under which the service publishes its object.
        /// </summary>
        public const string ObjectUri = "UserPasswordSelfService.rem";

        private const string ChannelName = "UserPasswordSelfServiceClient";
        private static readonly object channelLock = new object();

        public static string LocalUrl
        {
            get { return string.Format("tcp://127.0.0.1:{0}/{1}", Constants.EvaluationModeTCPPort, ObjectUri); }
        }

        public static IUserManagement GetUserManagementInterface()
        {
            return (IUserManagement)GetObject(typeof(IUserManagement), LocalUrl);
        }

        public static IUserManagement GetUserManagementInterface(RemotingScopeDetails details)
        {
            return (IUserManagement)GetObject(typeof(IUserManagement), details.url);
        }

        public static IHelpDeskManagement GetHelpDeskManagementInterface()
        {
            return (IHelpDeskManagement)GetObject(typeof(IHelpDeskManagement), LocalUrl);
        }

        public static IHelpDeskManagement GetHelpDeskManagementInterface(RemotingScopeDetails details)
        {
            return (IHelpDeskManagement)GetObject(typeof(IHelpDeskManagement), details.url);
        }

        private static object GetObject(Type type, string url)
        {
            lock (channelLock)
            {
                if (ChannelServices.GetChannel(ChannelName) == null)
                    ChannelServices.RegisterChannel(new TcpClientChannel(ChannelName, null), false);
            }
            return Activator.GetObject(type, url);
        }
    }
}
