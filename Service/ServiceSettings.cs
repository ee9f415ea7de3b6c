/*
 * The service's settings: appSettings of its config file, each overridable on the command line
 * as Key=Value (for example Port=9000 StateFolder=/tmp/state).
 */
using System;
using System.Configuration;
using System.IO;
using UserPasswordSelfServiceCommon;

namespace UserPasswordSelfServiceService
{
    /// <summary>
    /// Loaded once by Program at start. Port sets the TCP channel the service listens on, and
    /// StateFolder holds the data store settings and the Enrollment folder.
    /// </summary>
    public class ServiceSettings
    {
        public int Port;
        public string ScopeDN;
        public string DomainName;
        public string StateFolder;
        public string DirectoryStandInFile;
        public string AdminGroup;
        public string ServiceAccount;

        public static ServiceSettings Load(string[] args)
        {
            ServiceSettings settings = new ServiceSettings();
            // Without a Port setting the service takes the evaluation-mode port that
            // RemotingClient.LocalUrl dials, so parameterless proxies reach it only then. A
            // non-numeric or empty value makes int.Parse throw before anything listens.
            settings.Port = int.Parse(Get("Port", args) ?? Constants.EvaluationModeTCPPort.ToString());
            settings.ScopeDN = Get("ScopeDN", args) ?? string.Empty;
            settings.DomainName = Get("DomainName", args) ?? string.Empty;
            // Relative paths resolve against the application's base directory, not the working
            // directory, so the default "State" becomes a State folder under that directory.
            settings.StateFolder = FullPath(Get("StateFolder", args) ?? "State");
            string directoryFile = Get("DirectoryStandInFile", args);
            // An absent or empty value stays empty, and Program then sets no
            // DIRECTORY_STANDIN_FILE variable.
            settings.DirectoryStandInFile = string.IsNullOrEmpty(directoryFile) ? string.Empty : FullPath(directoryFile);
            settings.AdminGroup = Get("AdminGroup", args) ?? "Domain Admins";
            settings.ServiceAccount = Get("ServiceAccount", args) ?? string.Empty;
            return settings;
        }

        private static string Get(string key, string[] args)
        {
            // The first command-line argument whose key matches, ignoring case, wins over the
            // config file: "port=9000" yields "9000". "Port=" yields an empty string, which is not
            // null, so the caller's default does not apply.
            foreach (string arg in args)
                if (arg.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase))
                    return arg.Substring(key.Length + 1);
            // A key missing from appSettings gives null, which lets the caller's ?? default apply.
            return ConfigurationManager.AppSettings[key];
        }

        private static string FullPath(string path)
        {
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path));
        }
    }
}
