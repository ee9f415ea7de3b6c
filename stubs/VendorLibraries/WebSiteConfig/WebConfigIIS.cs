/*
 * The vendor's web-site configuration helper, written for this project from its callers: tells
 * whether a TCP port is already taken by a listening site on this machine.
 */
using System.Linq;
using System.Net.NetworkInformation;

namespace WebSiteConfig
{
    public static class WebConfigIIS
    {
        public static bool IsPortInUse(int port)
        {
            return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(endPoint => endPoint.Port == port);
        }
    }
}
