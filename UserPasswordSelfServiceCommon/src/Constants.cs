/*
 * Supplies shared constants for the password reset components: user-facing messages, bare file
 * names, directory storage names, installer note text and absolute paths built beside this
 * library's assembly. Almost every path member joins a file or folder name onto GetExecutingPath,
 * which is worked out again on each read rather than cached. Only a few members hold process-wide
 * state. The debug flag is read once from an XML file and then kept, the export type table is
 * filled on first use, and the current scope DN and evaluation-mode values are plain writable
 * statics. SetWebServiceDebugInfoXmlFilePath must run before the first read of isDebugEnabled,
 * because that read fixes the flag for the rest of the process.
 */
using System;
using System.Xml.Linq;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace UserPasswordSelfServiceCommon
{
    public partial class Constants
    {
        /// <summary>
        /// Caches the debug flag for isDebugEnabled: null means the XML file has not been read yet,
        /// and after the first read it always holds a value.
        /// </summary>
        private static bool? IsDebugEnabled = null;

        /// <summary>
        /// Directory of the assembly that holds this class. It is computed on every read from
        /// Assembly.Location and returns the same value as GetExecutingPath.
        /// </summary>
        public static string XmlDirPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }

        /// <summary>
        /// Environment.MachineName is read on each call, so nothing is cached here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentMachineName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// Replaces the debug XML location used by DebugInfoXMLPath. Passing null or an empty
        /// string brings back the default file beside the assembly. It has no effect on
        /// isDebugEnabled once that flag has been cached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetWebServiceDebugInfoXmlFilePath(string filePath)
        {
            webServiceDebugInfoXmlPath = filePath;
        }

        // Get the path to the file that contains agent installation result for a particular AD
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetAgentInstallationResultPath(string guid)
        {
            // The GUID text plus ".xml" gives the file name; for example "abc" gives "<assembly
            // dir>\abc.xml". A null guid concatenates as empty and yields "<assembly dir>\.xml".
            return Path.Combine(XmlDirPath, guid + ".xml");
        }	

        /// <summary>
        /// Uses local time and is computed on each read, so two reads a moment apart give slightly
        /// different values, each about 30 days ahead.
        /// </summary>
        public static DateTime CookieExpirationTime 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return DateTime.Now.AddDays(30);
            }
        }
        /// <summary>
        /// A composite format string: {0} takes the service name through String.Format. The text
        /// ends at "Error Code is :" so that the code can be appended after formatting.
        /// </summary>
        public static string ServiceStartError 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "Windows could not start the {0} on Local Computer. "
                   + "For more information, review the System Event Log. "
                   + "If this is a non-Microsoft service, contact the service vendor. "
                   + "Error Code is :";
            }
        }

        
        /// <summary>
        /// The following members return bare file names with no directory; callers must join them
        /// to a folder, for example with GetDynamicPath.
        /// </summary>
        public static string PageAlignmentSettingsXml 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "PageAlignmentSettings.xml";
            }
        }
        public static string InstallModeSettingsXml 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "InstallModeSettings.xml";
            }
        }
        /// <summary>
        /// Same literal as the default file name that DebugInfoXMLPath uses, so a change to one
        /// should be matched in the other.
        /// </summary>
        public static string DebugInfoXMLName 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "DebugInfo.xml";
            }
        }
        public static string JprsPreRequisites 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "InstallationPrerequisites.xml";
            }
        }

        /// <summary>
        /// The embedded \n splits the message onto two lines when it is shown in a message box.
        /// </summary>
        public static string dotNet3pt5NotFound 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ".NET Framework 3.5 required for IIS is not installed in this machine.\nUse Windows Features to add it and try again.";
            }
        }
        public static string ElreVanPasswordSelfServiceExe 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "ElreVanPasswordSelfService.exe";
            }
        }
        /// <summary>
        /// Phrased as a yes/no question, so it suits a prompt that offers yes and no buttons.
        /// </summary>
        public static string ServiceAlreadyInstalled 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "The service already exists." 
                        + "\nDo you want to delete the existing service?";
            }
        }
        public static string ServiceUninstalledSuccessfully 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "Service uninstalled successfully";
            }
        }
        public static string authenticationFieldEmpty 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "Please enter a user name and a password";
            }
        }
        public static string WrongUserNameFormat 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                    return "Wrong user name format.\n"
                            + "Format for using domain is domainname\\username\n"
                            + "Format for using global catalog is username\n";
            }
        }
         /// <summary>
         /// The explicit values pin the underlying integers, so reordering the members does not
         /// change what SamAccountName (0) or DisplayName (1) convert to.
         /// </summary>
         public enum SearchingOption
        {
            SamAccountName = 0,
            DisplayName = 1,
            Objects = 2
        }

        /// <summary>
        /// Shows the DN form of a domain: each dot-separated label becomes one dc= component, so
        /// myDomain.org turns into dc=myDomain,dc=org.
        /// </summary>
        public static string WrongDomainNameFormat 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                    return "Wrong domain format.\n"
                            + "For example, for myDomain.org,"
                            + " format is dc=myDomain,dc=org";
            }
        }
        public static string ServiceNotFound 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "The service name was not found. \n"
                            + "Is the service name correct ?";

            }
        }
        public static string InCorrectPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "Please choose a proper folder";
            }
        }
        /// <summary>
        /// Ends with a question, so it can drive a prompt that offers to open the event log.
        /// </summary>
        public static string ServiceInstallationFailed 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "Service installation failed ."
                            + "\nDo you want to see the event log ?";
            }
        }
        public static string cantImpersonate 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "Access denied.\n" +
                        "Check the login credentials " +
                        "and that you have permissions " +
                        "to manage services from this machine";
            }
        }
        /// <summary>
        /// Plain concatenation: a null userName gives text that starts with " do not". The trailing
        /// "\n" puts any appended text on the next line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string UnauthorizedPathAccess(string userName)
        {
            return userName + " do not have write permissions to\n";
        }
        /// <summary>
        /// There is no space between "successful." and "However", so the two sentences run together
        /// when shown.
        /// </summary>
        public static string NoActiveDirectory 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "Impersonation was successful." +
                        "However No Active Directory is found in this computer.\n" +
                        "Please check whether this computer is added to any Active Directory";
            }
        }
        public static string UnAuthorizedAccess 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "Access Denied.\n" +
                        "Check your login credentials to ensure that you have appropriate permissions to manage services";
            }
        }
        public static string ElreVanPasswordResetSuite 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "ElreVanSelfServicePasswordReset";
            }
        }
        /// <summary>
        /// Built from the ElreVanPasswordResetSuite property on every read, so changing that value
        /// changes this message too.
        /// </summary>
        public static string serviceUnInstallFailed 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ElreVanPasswordResetSuite + " Service uninstall failed";
            }
        }
        /// <summary>
        /// Uses the override set through SetWebServiceDebugInfoXmlFilePath when it is non-empty.
        /// Otherwise it falls back to DebugInfo.xml beside the assembly. An override is returned as
        /// given, whether it is relative or absolute.
        /// </summary>
        public static string DebugInfoXMLPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (String.IsNullOrEmpty(webServiceDebugInfoXmlPath))
                {
                    return Path.Combine(GetExecutingPath, "DebugInfo.xml");
                }

                return webServiceDebugInfoXmlPath;
            }
        }
        /// <summary>
        /// The members from here onward are names of directory classes, stores and attributes,
        /// returned as fixed strings for lookups in the directory.
        /// </summary>
        public static string SelfServicePolicySettingClass 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "SelfServicePolicySettingConfigurationClass";
            }
        }
        public static string UserEnrollmentStoreClass 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "UserEnrollmentStore";
            }
        }
        public static string SCPAttribute 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "PasswordResetCredentialsServiceConnectionPoint";
            }
        }
        public static string ElreVanSelfServicePasswordReset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "ElreVanSelfServicePasswordReset";
            }
        }

        /// <summary>
        /// Reads the flag at most once per process; every later call returns the cached value even
        /// if the file changes.
        /// </summary>
        public static bool isDebugEnabled 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!IsDebugEnabled.HasValue)
                {
                    // The flag is set to false before the file is touched. A missing file, a
                    // missing DebugInfo element or attribute, or a value that fails to parse
                    // therefore leaves it false. After such an exception later reads return false
                    // without trying the file again.
                    IsDebugEnabled = false;

                    // The path is taken at this moment, so an override set later through
                    // SetWebServiceDebugInfoXmlFilePath is never consulted.
                    string xmlFilePath = DebugInfoXMLPath;
                    if (File.Exists(xmlFilePath))
                    {
                        // Expects a root element with a DebugInfo child that carries a
                        // DebugEnabled attribute. If either is absent, Element or Attribute
                        // returns null and .Value throws NullReferenceException.
                        XElement elements = XElement.Load(xmlFilePath);
                        string val = elements.Element(@"DebugInfo").Attribute("DebugEnabled").Value;

                        // Boolean.Parse ignores case and surrounding white space, so "True" and "
                        // false " both parse. Any other text, such as "1" or "yes", throws
                        // FormatException.
                        IsDebugEnabled = Boolean.Parse(val);
                    }
                }

                return IsDebugEnabled.Value;
            }
        }
        public static string DomainPolicyName 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "DomainPolicy";
            }
        }
        public static string GeneralSettingClassStoreName 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "GeneralSettingConfigurationClassStore";
            }
        }
        public static string SelfServicePolicyClassStoreName 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "ADSelfServicePolicySettingClassStore";
            }
        }
        public static string ClassStoreAttribute 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "NeedProtectClassStore";
            }
        }

        public static string EnrollmentDataAttribute 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "pwdResetProperty";
            }
        }
        public static string SelfServicePolicySettingsAttribute 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "SelfServicePasswordPolicySetting";
            }
        }

        /// <summary>
        /// A bare file name with the .xml extension. DataStoreSettingsXmlPath points at
        /// DataStoreSetting.axe instead, so the two do not name the same file.
        /// </summary>
        public static string DataStoreSettingXml 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "DataStoreSetting.xml";
            }
        }

        public static string SelfServicePolicySettingsID 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "SelfServicePolicySettingsID";
            }
        }
        /// <summary>
        /// These executable names carry no directory and are resolved by whatever code launches
        /// them.
        /// </summary>
        public static string UnInstallWindowsServiceexe 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "UnInstallWindowsService.exe";
            }
        }
     
        public static string EditWindowsServiceexe 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "EditWindowsService.exe";
            }
        }
        /// <summary>
        /// Client package archive names. VistaZipFile returns the same name as this member, while
        /// Vista64ClientZip names a separate archive.
        /// </summary>
        public static string XpZipFile 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "Client32.zip";
            }
        }
        public static string Vista64ClientZip 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "Client64.zip";
            }
        }
        
        public static string WholeHeaderImage 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "SelfUpdateHeaderCommon.png";
            }
        }
        public static string LogoTitle 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "Password Reset";
            }
        }
        public static string VistaZipFile 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "Client32.zip";
            }
        }
        public static string HelpDeskClassStoreName 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "PwdChangeNotificationSettingClassStore";
            }
        }
        public static string GeneralSettingsAttribute 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                       return "PasswordResetSetting";
            }
        }
        /// <summary>
        /// A relative distinguished name with its CN= prefix, ready to be joined in front of a
        /// parent DN.
        /// </summary>
        public static string SCPName 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "CN=Password Reset Service Connection Point";
            }
        }
        public static string UserEnrollDataID 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "UserEnrollDataID";
            }
        }
        /// <summary>
        /// Folder beside the assembly; this only builds the path and does not check that the folder
        /// exists.
        /// </summary>
        public static string UserEnrollmentXmlDirPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "UserEnrollmentXml");
            }
        }
        /// <summary>
        /// A relative path with no base directory. It resolves against the process working
        /// directory unless a caller joins it to another folder first.
        /// </summary>
        public static string WebServiceFiles 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine("Resources", "WebServiceFiles");
            }
        }

        public static string WindowsServiceFiles 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine("Resources", "WindowsServiceFiles");
            }
        }

        public static string SuccessfullyUpdated 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "Password Reset has been updated successfully.";
            }
        }
        /// <summary>
        /// The base directory for nearly every path in this class, computed on every read from the
        /// location of the assembly that holds this code.
        /// </summary>
        public static string GetExecutingPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }
        public static string SchedulerXmlDirPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "SchedulerXML");
            }
        }

        /// <summary>
        /// Only the bare name; ServerSettingsXmlPath below joins the same literal onto the assembly
        /// directory.
        /// </summary>
        public static string ServerSettingsXml 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "ServerSettings.axe";
            }
        }
        /// <summary>
        /// Files with the .axe extension are opened by other code; here only their paths are built
        /// beside the assembly.
        /// </summary>
        public static string ServerSettingsXmlPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "ServerSettings.axe");
            }
        }
        public static string DataStoreSettingsXmlPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "DataStoreSetting.axe");
            }
        }
        public static string MailServerSettingsXmlPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "MailServerSettings.axe");
            }
        }
        public static string RemotingScopeXmlPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "RemotingScopeXml.axe");
            }
        }

        /// <summary>
        /// Joins any name onto the assembly directory; for example "a.xml" gives "&lt;assembly
        /// dir&gt;\a.xml". If fileName is an absolute path, Path.Combine returns it unchanged. A
        /// null name makes Path.Combine throw ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDynamicPath(string fileName)
        {
            return Path.Combine(GetExecutingPath, fileName);
        }

        public static string AgentInstallation 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "AgentInstallation.txt");
            }
        }

        /// <summary>
        /// Builds a multi-line message from a fixed header, one line per missing item and a fixed
        /// footer. An empty list gives only the header and footer; a null list throws
        /// NullReferenceException in the foreach.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetPermissionErrorMessage(List<string> missedPermissions)
        {
            string errorMessage = "Please grant permission to the following accounts " +
            "and subfolders in folder \"X:\\Program Files (x86)\\Password Reset Service\"\r\n" +
            "Need READ£¬WRITE and LIST PERMISSIONS" +
            Environment.NewLine;

            // Each pass copies the whole string again. That is fine for short lists, but the cost
            // grows with the square of the list length.
            foreach (string item in missedPermissions)
            {
                // Each item is prefixed with a single double quote and given its own line. For
                // ["A","B"] the lines read "A and "B, each starting with the quote.
                errorMessage = errorMessage + @"""" + item + Environment.NewLine;
            }

            // The blank line from the leading NewLine separates the list of items from the closing
            // instructions.
            errorMessage += Environment.NewLine +
            "If administrator got a big security problem,  please use" +
            Environment.NewLine +
            "\"Start Menu -> Granting the Permissions required for Password Reset\" " +
            "to grant permission to Password Reset Service Account " +
            "in component installation directory";

            return errorMessage;
        }
        public static string MailConfigurationSettingsXmlPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "MailConfigurationSettings.axe");
            }
        }
        public static string BuiltInQuestionsXmlPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "BuiltInQuestions.axe");
            }
        }
        public static string MobileCodeXmlPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "MobileCode.xml");
            }
        }
        public static string MailVerificationSettingsXmlPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "MailVerificationSettings.axe");
            }
        }
        public static string SelfUpdateXmlPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "SelfUpdateConfiguration.axe");
            }
        }
        /// <summary>
        /// Appends ".csv" to the given name; for example "NoMail" gives "&lt;assembly
        /// dir&gt;\NoMail.csv". A name that already ends in .csv gets a second extension.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string UsersWithoutMailCsvPath(string fileName)
        {
            return Path.Combine(GetExecutingPath, fileName + ".csv");
        }
        
        public static string AddViewQuestions 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "AddViewQuestions.axe");
            }
        }
        public static string QuestionsCsvPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "Questions.axe");
            }
        }

        /// <summary>
        /// Returns the assembly directory itself, so temporary XML files sit beside the other
        /// configuration files.
        /// </summary>
        public static string TempXMLPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return GetExecutingPath;
            }
        }

        /// <summary>
        /// The language text goes into the file name as given. For example "French" from
        /// GetAllLanguage gives "&lt;assembly dir&gt;\Questions_Xml_French.xml". A null language
        /// gives "Questions_Xml_.xml".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string QuestionsXmlPathOptionalLanguage(string language)
        {
            return Path.Combine(GetExecutingPath, "Questions_Xml_" + language + ".xml");
        }
        public static string SettingsXmlPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "Settings.xml");
            }
        }
        public static string WebServicePath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "WebService");
            }
        }
        /// <summary>
        /// Nested two levels down: "&lt;assembly dir&gt;\WebService\NewPasswordPolicyImages".
        /// </summary>
        public static string WebImagePath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(WebServicePath, "NewPasswordPolicyImages");
            }
        }
        public static string LicenseXmlPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "ElreVanSelfServicePasswordResetSuiteLicense.axe");
            }
        }
        public static string SearchAttributesXmlPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "SearchAttributes.axe");
            }
        }
        public static string FailedUsersCsvPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "FailedUsersCsv.csv");
            }
        }
        public static string ReportAttributesXmlPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "ReportAttributes.xml");
            }
        }

        public static string RemotingScopeConnectionStringName 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "RemotingScopeConnectionString";
            }
        }
        /// <summary>
        /// The dot is inserted here, so the extension must be passed without one, as in the values
        /// from GetExportContentType. ("Users", "pdf") gives "&lt;assembly dir&gt;\Users.pdf",
        /// while ".pdf" would give "Users..pdf".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetExportingReportFilePath(string reportName, string fileExtension)
        {
            return Path.Combine(GetExecutingPath, reportName + "." + fileExtension);
        }

        public static string SelfUpdateClassStoreName 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "SelfUpdateSettingConfigurationClassStore";
            }
        }
        public static string ToolBoxXmlPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "ToolBoxDefinition.xml");
            }
        }

        /// <summary>
        /// Resolves to the same file as SelfUpdateXmlPath, so both members name one file on disk.
        /// </summary>
        public static string SelfUpdateXmlPath2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "SelfUpdateConfiguration.axe");
            }
        }

        public static string RandomPasswordSettingsXmlPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "RandomPasswordSettings.xml");
            }
        }
        public static string RegExpXmlPath 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Path.Combine(GetExecutingPath, "RegExp.xml");
            }
        }

        /// <summary>
        /// The backing table for GetExportContentType. It is a public field, so other code can
        /// replace or modify it, and the getter only fills it while it is null.
        /// </summary>
        public static Dictionary<WebExportType, string> exportContentType = null;

        public static Dictionary<WebExportType, string> GetExportContentType 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The table is built on first use with three entries and then reused; later reads
                // return the same instance, including any changes callers made to it.
                if (exportContentType == null)
                {
                    exportContentType = new Dictionary<WebExportType, string>();

                    exportContentType.Add(WebExportType.CSV, "csv");
                    exportContentType.Add(WebExportType.Excel, "xlsx");
                    // Values are extensions without a leading dot, which is the form
                    // GetExportingReportFilePath expects.
                    exportContentType.Add(WebExportType.PDF, "pdf");
                }

                return exportContentType;
            }
        }
        /// <summary>
        /// A new list is built on every call, so callers may add or remove items without affecting
        /// other callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetAllLanguage()
        {
            return new List<string> { "Arabic", "English", "French", "German", "Italian", "Russian", "SimplifiedChinese", "Spanish" };
        }
        /// <summary>
        /// A fixed value returned on every read, not read from any settings file.
        /// </summary>
        public static int EvaluationModeTCPPort 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 8989;
            }
        }

        /// <summary>
        /// A wrapper over the public field currentScopeDN. Writes through either one are seen by
        /// both, and the value is shared by the whole process.
        /// </summary>
        public static string CurrentScopeDN
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return currentScopeDN;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                currentScopeDN = value;
            }
        }

        /// <summary>
        /// Relative paths to setup programs with no base folder; callers must resolve them against
        /// a folder of their own.
        /// </summary>
        public static readonly string evaluateSetup = @"FastSetup.bat";
        public static readonly string quickSetup = @"QuickSetup\Setup.exe";
        public static readonly string advancedSetup = @"AdvancedSetup\Setup.exe";

        /// <summary>
        /// Note text kept as one verbatim string. Its leading spaces and line breaks are part of
        /// the value, so reformatting the source changes the text.
        /// </summary>
        public static readonly string installIISndotnet = @"
             1. Dot NET 4.0  \ 3.5 
                RunCommand/Auto/Click Installation/Control Panel/
                Turn Windows Features On/Off /
                Microsoft.NET Framework 4 Extended/Windows Communication Foundation HTTP Activation
            <c:path>%PROGRAMFILES(X86)%\IIS_Automaton\Setup.exe'</c:path>
            2. IIS (Application Develpment Features)
                RunCommand/Auto/Click Installation/Control Panel/
                Turn Windows Features On/Off / Internet Information Services / 
               Web Management Tools/
               IIS Management Service  
               World Wide Web Services/
               Application Development Features/   
                .NET Extensibility 4.5
                Server Side Include
    
                SNMP Services
                Simple TCP/IP Services -> if port 7 is occupied add this service for it to SNMP traps.
        ";

        /// <summary>
        /// Verbatim segments joined with Environment.NewLine. Each segment already ends in a source
        /// line break, so the steps come out separated by an extra line.
        /// </summary>
        public static readonly string installDotNetSp1 = @"

            "+ Environment.NewLine + @"Step1:  Do dism /Online /Enable-Feature /FeatureName:WCF-HTTP-Activation45.          
            "+ Environment.NewLine + @"Step2:  Run C:\Tailspin\Working\Northwind Auto Platform\Dev\Server\SWIDTagCreator\FabrikamEvidenceUpdater.exe
            "+ Environment.NewLine + @"Step3: Open Task scheduler and run FabrikamEvidenceUpdater/WCF-HTTP-Activation45 evidences will be written in registry folder Fabrikam      
            "+ Environment.NewLine + @"Step4: Go to Programfiles/FabrikamCustom/20000 copy Fabrikam folder and paste it in FabrikamCustum folder where the value is 
            customer name(For northwind litware / for wingtip wingtip_es / for Z9 it is Z-9).Now the installation can also be 
            happened in new o/s .(Can now upgrde from 5.5.0_4 to Z_9)";

        public static readonly string installDotNet = @"

             1. Dot NET v4.0 / v3.5 needs to be installed before installing IIS . 
               dism /Online /Enable-Feature /FeatureName:NetFx4-AdvSrvs - For win8/ win server 2012. 
             1b. To run .NET Extended features on Windows 8, you must install the following Windows feature as well: .NET 
             Framework 4.5 Extended - client OS property in IIS install
             

             WCF-Services45 me next unchecked feature(com ports,file and printer sharing)

                Dot NET 4.0  / 3.5
                RunCommand/Auto/Click Installation/Control Panel/
                Turn Windows Features On/Off /
                Microsoft.NET Framework 4 Extended/Windows Communication Foundation HTTP Activation
            <c:path>%PROGRAMFILES(X86)%\IIS_Automaton\Setup.exe'</c:path>
        ";

        public static readonly string installIIS = @"

                IIS (Application Develpment Features)
                RunCommand/Auto/Click Installation/Control Panel/
                Turn Windows Features On/Off / Internet Information Services / 
                Web Management Tools/
                IIS Management Service  
                World Wide Web Services/
                Application Development Features/   
                 .NET Extensibility 4.5
                Server Side Include
                SNMP Services
                 Simple TCP/IP Services -> if port 7 is occupied add this service for it to SNMP traps.
        ";

        public static readonly string jprsInstalltionPrerequisites = " C:/Program Files *x86*/FabrikamCutom/20000/Fabrikam/Prerequisites/Installation Prerequisites/InstallationPrerequisites.xml                                    (or)                                  \r\n                C:/Program Files *x86*/FabrikamCutom/20000/Fabrikam/Prerequisites/Installation Prerequisites/InstallationPrerequisites.xml                                " ;

        public static readonly string installWinServiceExe = "FabrikamCustom\\20000\\Fabrikam\\InstallWindowsService7\\InstallWindowsService7.exe";
        public static readonly string webSiteConfigurationexe = "FabrikamCustom\\20000\\Fabrikam\\Prerequisites\\WebsiteConfiguration\\WebsiteConfiguration.exe";
        public static readonly string uninstallWizardExe = "FabrikamCustom\\20000\\Fabrikam\\Prerequisites\\UninstallWizard\\UninstallWizard.exe\r\nFabrikamCustom\\20000\\Fabrikam\\Prerequisites\\UninstallWizard\\UninstallWizard.exe";
        public static readonly string webCommonSettingXml = @"C:\Program Files *x86*\FabrikamCustom\Fabrikam\ESD1_0000\UserPasswordWeb\WebCommonSetting.axe ";

        public static readonly string installPath = @"C:\Program Files *x86*\IIS_Automaton\Setup.exe";
        public static readonly string path = @"C:/Program Files *x86*/IIS_Automaton/Setup.exe";
        public static readonly string isUpdation = @"C:\Program Files (x86)\IIS_Automaton\UserInformation\IsUpdation.xml";
        public static readonly string installationPathXml = @"<InstallationPath>C:/Program Files *x86*/IIS_Automaton/UserInformation/InstallPath.xml</InstallationPath>";

        public static readonly string selectInstallationPath = @"Select installation path/drive Identified by <SKB>SKB</SKB> in Setup.exe";
        public static readonly string selectSSLCertificate = @"Select folder which has SSL Certificate key identified by <SSLCertificatePath>SSLCertificatePath</SSLCertificatePath> - new SKB drive element created";

        public static readonly string descriptionNPortEmpty = @"--> variables UserPasswordWebPortNumber and UserPasswordWebPortDescription";
        public static readonly string descriptionEmpty = @"--> variables UserPasswordWebTrialPageDescription, UserPasswordWebLoginPageDescription & UserPasswordWebQuestionsPageDescription ";
        public static readonly string portEmpty = @"--> variables UserPasswordWebPortNumber and UserPasswordWebSSLPortNumber";
        public static readonly string portInUse = @"SKB - varaibles UserPasswordWebPortNumber and  UserPasswordWebSSLPortNumber
            Condition LockedPort - ""The port is being used by another website"",
            UserPasswordWebPortNumber
            OR
            Condition sLockedPort - ""The port is being used by another website"",
            UserPasswordWebSSLPortNumber        
         ";
        public static readonly string sslPortInUse = @"SKB - varaibles UserPasswordWebPortNumber and UserPasswordWebSSLPortNumber variables. 
         Condition LockedPort - ""The port is being used by another website"",
            UserPasswordWebPortNumber
            OR
            Condition sLockedPort - ""The port is being used by another website"",
            UserPasswordWebSSLPortNumber
         ";
        /// <summary>
        /// Member access binds tighter than +, so Replace runs only on the first literal and turns
        /// its single quotes into double quotes. The single quotes in the literal joined after it
        /// stay as they are.
        /// </summary>
        public static readonly string installationError = @"new SKB :           
         <SKB>List['.NET Framework 3.5 required for IIS is not installed in this machine.\nUse Windows Features to add it and try again.


         </SKB>)</Execute>
         </Error>
         </ErrorMessages>
         <WebInstallationID>Web_1_0_0_0</WebInstallationID>
         <DivisionID>Division01</DivisionID>
         <Execute UseWebClient=""Yes"">SKB(var isTemp =0;var orgNO;var setupPath;var dotnet;
            <cmd Number=""1"">''%systemroot%\Microsoft.NET\Framework\v1.1.4322\Aspnet_regiis.exe''  -s W3SVC/".Replace("'", "\"") + @"$</cmd>
         
             <cmd httpRuntimeMaxFileLength=""150000000"" Number=""3"" IsRun=""Yes""  Run=""UserPasswordWebsiteConfiguration'  
         
         ";
        /// <summary>
        /// Like the note strings around it, this is plain text; nothing in this class parses or
        /// runs the markup or script it contains.
        /// </summary>
        public static readonly string fillEmpty = @"new SKB Var/XML: 
         <EditUserPasswordWebConfig>
    <Condition TrialTitleEmpty = ""Please Enter Title for Trial Page to be displayed on Web"" UPWTrialTitle/>
    <Condition LoginTitleEmpty = ""Please Enter Title for Login Page to be displayed on Web"" UPWLoginTitle/>
    <Condition QuestionTitleEmpty = ""Please Enter Title for Question Page to be displayed on Web"" UPWQusTitle/>
    <Condition OrganizationNoEmpty = ""The string entered as organization ID contains space, pls ensure that Organization ID have no space"" SpacePresentinOrgNo/>
    <Condition OrganizationNoEmpty = ""Please ensure that Organization ID is atleast of 4 characters length"" OrgNo/>
            Execute MSG SKB(List[File.Exists(setupPath + '\IIS_Automaton\UserInformation\VirtualDirectory.xml');])
         </Execute>
         ";
        public static readonly string virtualDirectoryExist = @"new SKB Var/XML <Execute>SKB(var ddivisionId = ''; 
         var vdnamepre = ''; 

         var vdnamepost = '';

         vdnamepre = UPW_SCBusiness_v1_0_0_0.WebPath.Remove(orgNo.IndexOf('Division'));

         vdnamepost = orgNo.Substring(orgNo.IndexOf('Division'),UPW_SCBusiness_v1_0_0_0.WebPath.Length);

         ddivisionId = vdnamepre+vdnamepost; 

         if(struct.Exists(setupPath + '\Temp12.xml') == ''No'' ) {

         var ItemNode = struct.Recordset(setupPath + '\Temp12.xml','/UPWebsites/UPWebsite[VirtualDirectory=''/' + UPW_SCBusiness_v1_0_0_0.WebPath + '''] | /UPWebsites/UPWebsite[DivisionID=''' + ddivisionId + '''] /WebsiteID' ); 

         var ItemCount = struct.NodeCount(''/UPWebsites/UPWebsite[VirtualDirectory=""/"" + UPW_SCBusiness_v1_0_0_0.WebPath + ""=""] | /UPWebsites/UPWebsite[DivisionID=""="" + ddivisionId + ""=""]/WebsiteID'',ItemNode); 

         if (ItemCount > 0) { 

          var ErrorMsg=""""; 

         if(UPHTTPPortChanged != '''') 

         ErrorMsg=ErrorMsg+"":"" + UPWPortNO; 

         if(UPHTTPSPortChanged != '"" ) 

         ErrorMsg=ErrorMsg+"":""+ UPWSSLPortNO 

         var Code=""LockedPort-""+ErrorMsg; 

         struct.Show(Code,""""); 

         walk.JumpToStep(WC_115); ""0"") == 0"";}

         }} };'')
         </Execute>
         ";
        public static readonly string websiteExist = @"Home/DeleteUninstaller/XML Files/ErrorMessages
         <Error Number=""5631"" MessageRef=""VirtualDirectoryExist"">
             Execute into a new SKB Var/XML:
             <UserPasswordWebsiteConfiguration WebsiteId = '""' \"" + setupPath \""Web_1_0_0_0' DivisionID='""\"" + orgNo w='""\"" + websNO rt='""\"" + websNORoll h='""\"" + websHSSLNO di='""\"" + ddivisionId d='""\"" + ddesc IsSSLUsed='""\"" + usessl>
            </UserPasswordWebsiteConfiguration>
                 <Condition PortChanged = '""\""UPWPortNO,""\"" - ""\"" -""\"" + websNORoll + ""\"" '-Changed-""\"" + UPHTTPPortChanged /> 
             Condition SSLPortChanged = '""\""UPWSSLPortNO,""\"" - ""\"" -""\"" + websHSSLNO + ""\"" '-Changed-""\"" + UPHTTPSPortChanged />
             (Above SKB may appear in either createSite.xml)
             <Condition AlreadyExists = \""\"" + ddesc1 + ""\"" task would be disabled, Setup will resume from Create Web Site. ""\r>>"" />
         </Error>
         ";

        public static readonly string failedAttempt = @"<Error Number="" 5632 "" MessageRef="" WebsiteExist "">            
            Execute into a new SKB Var/XML:
            <DeleteUserPasswordWebSite Delete="""" VirtualDirectory="""" OrgNo="""" ddesc1="""" UPWHttpTaskID = ""RunCmd072b768d-d9f7-420b-b60e-d718be6ec20d""  />
            (Above SKB may appear in either createSite.xml and createVDirectory.xml)

            <Condition AlreadyExists = ""<<= Web site name with virtual directory [/Northwind/Division10] already exists!. Setup will now delete the Web site and start the configuration from creat web site. If you continue with pending WEB SITE, it would result in failure. Do you want to go back to web site creation? [Yes/No] (For Silent Mode, Answer will be Yes) :""""
            <<= Web site name [Northwind-Division10] with virtual directory [/Northwind/Division10] already exists!. Setup will now delete the Web site and start the configuration from creat web site. If you continue with pending WEB SITE, it would result in failure. Do you want to go back to web site creation? [Yes/No] (For Silent Mode, Answer will be Yes) :""/>
         </Error>
        ";

        /// <summary>
        /// Readonly, so the count cannot change at runtime, unlike trialLicenseValidationDaysCount
        /// below.
        /// </summary>
        public static readonly int soonToExpireDaysForServiceUser = 10;

        /// <summary>
        /// A mutable public static, so any code in the process can change the count for every later
        /// reader.
        /// </summary>
        public static int trialLicenseValidationDaysCount = 30;

        public static readonly string noActiveDirectoryInCurrentLogon = "No Active Directory";
      
        /// <summary>
        /// Empty by default, which makes DebugInfoXMLPath fall back to the file beside the assembly
        /// until SetWebServiceDebugInfoXmlFilePath supplies a path.
        /// </summary>
        private static string webServiceDebugInfoXmlPath = string.Empty;

        public static readonly string windowsAuthentication = "Use Windows Authentication (Microsoft(R) .NET Security Account)";

        public static readonly string closeWebInstall = " Close User Password Web Installation window before configuring web site";

        /// <summary>
        /// A pair meant to be used together: the end tag is the start tag with a slash after the
        /// opening angle bracket.
        /// </summary>
        public static readonly string EnrollmentAnswerAttirbuteEncloseStart = "<Enroll>";
        public static readonly string EnrollmentAnswerAttirbuteEncloseEnd = "</Enroll>";

        /// <summary>
        /// Two separators for auto-enrollment text: " : " between parts of a result, and a single
        /// space between data items.
        /// </summary>
        public static readonly string AutoEnrollResultJoiner = " : ";
        public static readonly string AutoEnrollDataJoiner = " ";

        /// <summary>
        /// The backing field for CurrentScopeDN. It starts empty and can be set from anywhere in
        /// the process, either directly or through the property.
        /// </summary>
        public static string currentScopeDN = string.Empty;

        /// <summary>
        /// The evaluation-mode credentials are mutable public statics rather than readonly, so
        /// runtime code can replace them for the whole process.
        /// </summary>
        public static string EvaluationModeUserName = "elrevan";
        public static string EvaluationModePassword = "<evaluation-mode-password>";

        /// <summary>
        /// The percent-encoded form of a space in URLs, used where a space must be replaced inside
        /// a URL.
        /// </summary>
        public static string UrlSpaceJoiner = "%20";
    

        /// <summary>
        /// The IIS virtual-root prefix of a site's own path, as RemotingScopeDetails opens "/" + its
        /// virtual directory.
        /// </summary>
        public const string INTERNAL_VIRTUALROOT = "/";

        // Hidden strings of the element, attribute and message names: stable placeholders made from
        // the number alone. line_178 is the options separator, which the reader splits on ';'.
        public static string line_162 = "line_162";
        public static string line_163 = "line_163";
        public static string line_164 = "line_164";
        public static string line_165 = "line_165";
        public static string line_166 = "line_166";
        public static string line_167 = "line_167";
        public static string line_168 = "line_168";
        public static string line_169 = "line_169";
        public static string line_170 = "line_170";
        public static string line_171 = "line_171";
        public static string line_172 = "line_172";
        public static string line_173 = "line_173";
        public static string line_174 = "line_174";
        public static string line_175 = "line_175";
        public static string line_176 = "line_176";
        public static string line_177 = "line_177";
        public static string line_178 = ";";
        public static string line_179 = "line_179";
        public static string line_180 = "line_180";
        public static string line_181 = "line_181";
        public static string line_182 = "line_182";
        public static string line_183 = "line_183";
        public static string line_184 = "line_184";
        public static string line_191 = "line_191";
        public static string line_192 = "line_192";
        public static string line_193 = "line_193";
        public static string line_194 = "line_194";
        public static string line_195 = "line_195";
        public static string line_196 = "line_196";
        public static string line_197 = "line_197";
        public static string line_198 = "line_198";
        public static string line_199 = "line_199";
        public static string line_200 = "line_200";
        public static string line_201 = "line_201";
        public static string line_202 = "line_202";
        public static string line_203 = "line_203";
        public static string line_204 = "line_204";
        public static string line_205 = "line_205";
        public static string line_206 = "line_206";
        public static string line_207 = "line_207";
        public static string line_208 = "line_208";
        public static string line_209 = "line_209";
    }
}
