/*
 * Keeps the portal's page header settings: display type, title and logo file name, plus a server
 * ID and alias read back from disk. Building an instance copies the logo into an images folder
 * beside the running assembly, and first deletes the logo named in the settings file that was
 * saved before. Save then writes the type, the title and the logo's bare file name into the
 * settings XML in the directory above the assembly, and edits an existing file in place. GetClass
 * loads that XML once and keeps the result in a static field that every later caller shares.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Reflection;
using ElreVan.Utilities;

namespace UserPasswordSelfServiceCommon
{
    public class WebCommonSettings
    {
        /// <summary>
        /// Save writes this as its enum name, and GetClass parses it back ignoring case.
        /// </summary>
        HeaderDisplayType type;
        /// <summary>
        /// Only GetClass fills serverID and alias, reading them from the settings file; Save never
        /// writes them, but they stay in the file because Save edits the loaded file.
        /// </summary>
        public string imagePath = string.Empty, title = string.Empty, serverID = string.Empty, alias = string.Empty;
        public WebCommonSettings(HeaderDisplayType type, string imagePath, string title)
        {
            Tracer.LogEntrace();
            this.type = type;
            this.imagePath = imagePath;
            this.title = title;
            this.SaveImageInExecutingPath();
            Tracer.LogExit();
        }

        public WebCommonSettings(HeaderDisplayType type, string imagePath)
        {
            Tracer.LogEntrace();
            this.type = type;
            this.imagePath = imagePath;
            this.SaveImageInExecutingPath();
            Tracer.LogExit();
        }

        /// <summary>
        /// Both constructors call this, so building an instance touches the disk. Nothing happens
        /// when imagePath does not name an existing file. The old logo's name is read before Save
        /// rewrites the settings, so it still names the previous image; if it matches the new name,
        /// the copy below puts the file back.
        /// </summary>
        void SaveImageInExecutingPath()
        {
            Tracer.LogEntrace();
            //copy title image to the executing path if the image exists
            if (File.Exists(this.imagePath))
            {
                //remove the previously copied image
                string previousImage = this.GetPreviousImageName();
                if (!String.IsNullOrEmpty(previousImage))
                {
                    string previousImagePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Path.Combine(ServerConstants.IMAGES_FOLDER, previousImage));
                    if (File.Exists(previousImagePath) && !String.Equals(Path.GetFullPath(previousImagePath), Path.GetFullPath(this.imagePath), StringComparison.OrdinalIgnoreCase))
                        File.Delete(previousImagePath);
                }

                string execImagesPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ServerConstants.IMAGES_FOLDER);
                if (!Directory.Exists(execImagesPath))
                    Directory.CreateDirectory(execImagesPath);

                // Overwrite is true, so saving the same logo again replaces the copy instead of
                // throwing.
                string destImagePath = Path.Combine(execImagesPath, Path.GetFileName(this.imagePath));
                if (!String.Equals(Path.GetFullPath(destImagePath), Path.GetFullPath(this.imagePath), StringComparison.OrdinalIgnoreCase))
                    File.Copy(this.imagePath, destImagePath, true);
            }
            Tracer.LogExit();
        }
        /// <summary>
        /// Returns the parent of the assembly's directory: for an assembly in app/bin this gives
        /// app. The settings XML lives there, while images go under the assembly's own directory.
        /// </summary>
        string ExecutingPath()
        {
            return (new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location))).Parent.FullName;
        }
        /// <summary>
        /// Reads the logo file name that Save wrote. A missing file, a missing attribute or
        /// unreadable XML all give an empty string, and the caller then skips the deletion.
        /// </summary>
        string GetPreviousImageName()
        {
            Tracer.LogEntrace();
            string retVal = string.Empty;
            string execPath = Path.Combine(this.ExecutingPath(), ServerConstants.WEB_SETTINGS_XML);
            if (File.Exists(execPath))
            {
                try
                {
                    retVal = XElement.Load(execPath).Attribute(ServerConstants.WEB_IMAGE_PATH_ATTRIBUTE).Value;
                }
                catch (Exception ex)
                {
                    Tracer.LogException(ex);
                    retVal = string.Empty;
                }
            }
            Tracer.LogExit();
            return retVal;
        }
        /// <summary>
        /// Loads an existing settings file when there is one, so attributes this class does not
        /// write, such as the server ID and alias, survive the rewrite.
        /// </summary>
        public void Save()
        {
            Tracer.LogEntrace();
            XElement node = null;
            string execPath = Path.Combine(this.ExecutingPath(), ServerConstants.WEB_SETTINGS_XML);

            if (File.Exists(execPath))
                node = XElement.Load(execPath);
            else
                node = new XElement(ServerConstants.WEB_CONFIG_ELT);

            // Attribute returns null when the attribute is absent, so setting Value throws and the
            // catch adds the attribute instead; the title and image steps follow the same pattern.
            try
            {
                node.Attribute(ServerConstants.WEB_CONFIG_TYPE_ATTRIBUTE).Value = this.type.ToString();
            }
            catch
            { node.Add(new XAttribute(ServerConstants.WEB_CONFIG_TYPE_ATTRIBUTE, this.type.ToString())); }

            try
            {
                node.Attribute(ServerConstants.WEB_CONFIG_TITLE_ATTRIBTUE).Value = this.title;
            }
            catch
            { node.Add(new XAttribute(ServerConstants.WEB_CONFIG_TITLE_ATTRIBTUE, this.title)); }

            try
            {
                // Only the file name is stored: a logo chosen as some/dir/logo.png is saved as
                // logo.png, which matches the copy placed in the images folder.
                node.Attribute(ServerConstants.WEB_IMAGE_PATH_ATTRIBUTE).Value = Path.GetFileName(this.imagePath);
            }
            catch
            { node.Add(new XAttribute(ServerConstants.WEB_IMAGE_PATH_ATTRIBUTE, Path.GetFileName(this.imagePath))); }

            // Resolves to the same file as execPath above.
            node.Save(Path.Combine((new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location))).Parent.FullName, ServerConstants.WEB_SETTINGS_XML));
            Tracer.LogExit();
        }
        /// <summary>
        /// Cache shared by all calls; once it is set, GetClass returns it and ignores the execPath
        /// it is given.
        /// </summary>
        static WebCommonSettings webCommonSettings;
        /// <summary>
        /// Returns null when the file is missing, or when the type, image or title attribute cannot
        /// be read. The constructor it calls tries to copy the logo, and File.Exists resolves the
        /// stored bare file name against the current directory.
        /// </summary>
        public static WebCommonSettings GetClass(string execPath)
        {
            string xmlPath = Path.Combine(execPath, ServerConstants.WEB_SETTINGS_XML);
            if (webCommonSettings == null && File.Exists(xmlPath))
            {
                XElement root = XElement.Load(xmlPath);
                if (root != null)
                {
                    try
                    {
                        webCommonSettings = new WebCommonSettings((HeaderDisplayType)Enum.Parse(typeof(HeaderDisplayType), root.Attribute(ServerConstants.WEB_CONFIG_TYPE_ATTRIBUTE).Value, true),
                        root.Attribute(ServerConstants.WEB_IMAGE_PATH_ATTRIBUTE).Value.ToString(), root.Attribute(ServerConstants.WEB_CONFIG_TITLE_ATTRIBTUE).Value.ToString());
                        // The instance is already cached here, so a missing server ID or alias
                        // attribute only leaves these fields empty.
                        webCommonSettings.serverID = (string)root.Attribute(ServerConstants.CERTIFICATE_SERVERID) ?? string.Empty;
                        webCommonSettings.alias = (string)root.Attribute(ServerConstants.CERTIFICATE_ALIAS) ?? string.Empty;
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(ex);
                    }
                }
            }

            return webCommonSettings;
        }
    }
}
