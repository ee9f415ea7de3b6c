/*
 * The service program: points Common's data store at the state folder, installs the general
 * settings on the first start, and publishes one object that implements IUserManagement and
 * IHelpDeskManagement over TCP remoting on 127.0.0.1 until it is stopped.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserPasswordSelfServiceService
{
    public class Program
    {
        public static int Main(string[] args)
        {
            ServiceSettings settings = ServiceSettings.Load(args);
            // The directory stand-in finds its file through this variable.
            if (!string.IsNullOrEmpty(settings.DirectoryStandInFile))
                Environment.SetEnvironmentVariable("DIRECTORY_STANDIN_FILE", settings.DirectoryStandInFile);

            // Common reads its data store settings from beside its assembly: file storage in the
            // state folder.
            DataStoreSettings dataStore = new DataStoreSettings();
            dataStore.storageMode = StorageMode.FileSystem;
            dataStore.settingsLocation = settings.StateFolder;
            dataStore.enrollmentDataLocation = Path.Combine(settings.StateFolder, "Enrollment");
            Directory.CreateDirectory(dataStore.enrollmentDataLocation);
            if (!dataStore.SaveXml(Constants.DataStoreSettingsXmlPath))
            {
                Console.Error.WriteLine("Cannot write {0}", Constants.DataStoreSettingsXmlPath);
                return 1;
            }

            UserManagement service = new UserManagement(settings);
            service.InstallGeneralSettings();
            service.StartScheduleRunner(TimeSpan.FromSeconds(30));

            Hashtable properties = new Hashtable();
            properties["name"] = "UserPasswordSelfServiceServer";
            properties["port"] = settings.Port;
            properties["bindTo"] = "127.0.0.1";
            TcpChannel channel = new TcpChannel(properties, null, null);
            ChannelServices.RegisterChannel(channel, false);
            RemotingServices.Marshal(service, RemotingClient.ObjectUri);
            Console.WriteLine("Listening on tcp://127.0.0.1:{0}/{1}", settings.Port, RemotingClient.ObjectUri);

            ManualResetEvent stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.Set(); };
            stopped.WaitOne();
            ChannelServices.UnregisterChannel(channel);
            return 0;
        }
    }
}
