/*
 * Stores the installation mode as one attribute on an installModeSettings element in a file under
 * the given application directory; Save writes exactly what GetClass reads.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Stores the installation mode, persisted in an xml settings file
    /// </summary>
    public class InstallModeSettings
    {
        #region Public Members

        /// <summary>
        /// Stays at the enum's zero value when no settings file exists.
        /// </summary>
        public InstallationMode installMode;

        #endregion

        #region Methods

        /// <summary>
        /// This function returns the populated installModeSettings class from the given file
        /// </summary>
        /// <returns> The populated installModeSettings class</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static InstallModeSettings GetClass(string appDirectory)
        {
            InstallModeSettings installModeSettings = new InstallModeSettings();
            string filePath = Path.Combine(appDirectory, Constants.InstallModeSettingsXml);

            if (File.Exists(filePath))
            {
                XElement element = XElement.Load(filePath);             
                // Parsing ignores case, but a missing installationMode attribute or a name that is
                // no InstallationMode member throws.
                installModeSettings.installMode = (InstallationMode)Enum.Parse(typeof(InstallationMode), element.Attribute("installationMode").Value, true);
            }
            return installModeSettings;
        }

        /// <summary>
        /// Persist install mode in the settings file of the given directory
        /// </summary>
        /// <param name="appDirectory"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save(string appDirectory)
        {
            string filePath = Path.Combine(appDirectory, Constants.InstallModeSettingsXml);

            XElement element = new XElement("installModeSettings");
            element.Add(new XAttribute("installationMode", installMode.ToString()));

            // Overwrites any existing file, writing the mode by its enum name.
            element.Save(filePath);           
        }

        #endregion
    }
}
