/*
 * Reads and writes one Setting element under a DataStoreSettings root, holding a storage mode plus
 * one or two folder locations. GetClass loads the file at the path in Constants and keeps the
 * result in a static field shared by all callers. SaveXml writes the current instance's fields to
 * a path the caller chooses. The mode decides which attributes exist: ActiveDirectory has only the
 * setting location, while FileSystem has both the setting and enrollment locations.
 */
using System;

using System.Xml.Linq;
using ElreVan.Utilities;
using System.IO;
using System.Configuration;

namespace UserPasswordSelfServiceCommon
{
    public class DataStoreSettings
    {
        static readonly string xmlTitle = "DataStoreSettings";
        static readonly string setting = "Setting";
        static readonly string mode = "Mode";
        static readonly string settingLocation = "SettingLocation";
        static readonly string enrollmentLocation = "EnrollmentLocation";
        public string settingsLocation = String.Empty;
        public string enrollmentDataLocation = String.Empty;
        public StorageMode storageMode;

        /// <summary>
        /// Shared cache for GetClass. It stays null while the file is missing, so each call tries
        /// the load again until the file exists. Once it is set, later edits to the file are not
        /// read again.
        /// </summary>
        static DataStoreSettings dataStore = null;


        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataStoreSettings()
        {
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DataStoreSettings GetClass()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            if (dataStore == null)
            {
                if (File.Exists(Constants.DataStoreSettingsXmlPath))
                {
                    if (Constants.isDebugEnabled)
                        Tracer.Log("File {0} exists", Constants.DataStoreSettingsXmlPath);
                    XElement xRoot = XElement.Load(Constants.DataStoreSettingsXmlPath);
                    if (xRoot != null)
                    {
                        DataStoreSettings loaded = new DataStoreSettings();
                        // A missing Setting element or Mode attribute makes the Value access below
                        // throw. Nothing here catches that, so the exception reaches the caller.
                        XElement temp = xRoot.Element(setting);
                        // The parse ignores case, so "filesystem" gives FileSystem. A name outside
                        // StorageMode throws.
                        loaded.storageMode = (StorageMode)Enum.Parse(typeof(StorageMode), temp.Attribute(mode).Value,true);
                        if(Constants.isDebugEnabled)
                            Tracer.Log("storage Mode={0}", loaded.storageMode);
                        // Any other mode leaves both locations as String.Empty.
                        switch (loaded.storageMode)
                        {
                            case StorageMode.ActiveDirectory:
                                // EnrollmentLocation is not read in this mode, so
                                // enrollmentDataLocation stays empty.
                                loaded.settingsLocation = temp.Attribute(settingLocation).Value;
                                break;
                            case StorageMode.FileSystem:
                                loaded.settingsLocation = temp.Attribute(settingLocation).Value;
                                if (Constants.isDebugEnabled)
                                    Tracer.Log("settings Location={0}", loaded.settingsLocation);
                                loaded.enrollmentDataLocation = temp.Attribute(enrollmentLocation).Value;
                                if (Constants.isDebugEnabled)
                                    Tracer.Log("enrollment Location={0}", loaded.enrollmentDataLocation);
                                break;
                        }
                        dataStore = loaded;
                    }

                }
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit();

            return dataStore;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SaveXml(string filePath)
        {
            Tracer.LogEntrace(filePath);
            bool status = false;

            // Builds the same shape that GetClass reads, e.g. <DataStoreSettings><Setting
            // Mode="FileSystem" SettingLocation="a" EnrollmentLocation="b" /></DataStoreSettings>.
            XElement root = new XElement(xmlTitle);
            XElement child = new XElement(setting);
            child.Add(new XAttribute(mode, storageMode.ToString()));
            Tracer.Log("Storage Mode={0}", storageMode.ToString());
            switch(storageMode)
            {
                case StorageMode.ActiveDirectory:
                    child.Add(new XAttribute(settingLocation, settingsLocation));
                    break;
                case StorageMode.FileSystem:
                    child.Add(new XAttribute(settingLocation, settingsLocation));
                    child.Add(new XAttribute(enrollmentLocation, enrollmentDataLocation));
                    break;
            }

            root.Add(child);
            Tracer.Log("xml = {0}", root.ToString());

            // Only folder creation and the write are guarded. A failure in either is traced and
            // returned as false instead of thrown.
            try
            {
                FileInfo fileInfo = new FileInfo(filePath);
                // DirectoryName is the parent folder, e.g. Data for Data\ds.xml. CreateDirectory
                // builds every missing level of it.
                if(!Directory.Exists(fileInfo.DirectoryName))
                    Directory.CreateDirectory(fileInfo.DirectoryName);

                // Overwrites any existing file. GetClass keeps returning its cached instance, so
                // only a load that has not yet cached anything reads this output.
                root.Save(filePath);
                status = true;
                Tracer.Log("File saved successfully.");
            }
            catch (Exception ex)
            {
                Tracer.LogException(ex);
                status = false;
            }
            Tracer.LogExit(status);
            return status;
        }
    }
}
