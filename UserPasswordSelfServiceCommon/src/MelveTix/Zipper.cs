/*
 * Packs a directory tree into one zip file and extracts a zip file into a folder, through
 * SharpZipLib's ZipOutputStream and ZipInputStream. CompressDirectoryAndFiles collects every file
 * below the directory with the recursive GetAllFiles and writes each as an entry named relative to
 * the directory's parent, so archive paths begin with the directory's own name. UnZipFiles walks
 * the entries in archive order and rebuilds their subfolders under the output folder. Streams are
 * closed in finally blocks, so an exception leaves the partly written zip or files on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml.Linq;
using System.DirectoryServices;

namespace MelveTix
{
    public class Zipper
    {
        #region Method

        // To Zip the files
        public static void CompressDirectoryAndFiles(string dirToZip, string filePath)
        {
            List<string> allfiles = new List<string>();

            GetAllFiles(dirToZip, allfiles);

            // With no files at all, one entry for the directory itself, ending in a backslash, is
            // written; empty subfolders of a non-empty tree get no entry.
            if (allfiles.Count == 0)
                allfiles.Add(dirToZip + @"\");

                // Parent path length plus one for the separator: for C:\data\logs the parent
                // C:\data gives 8, so C:\data\logs\a.txt becomes the entry logs\a.txt. A root path
                // has no parent, so GetParent returns null and this throws.
                int dirLocation = Directory.GetParent(dirToZip).ToString().Length;

                dirLocation++;
                
                FileStream fileStreamIn;

                byte[] buffer;

                ZipEntry zipEntry;

                ZipOutputStream zipOutStream = new ZipOutputStream(File.Create(filePath));

                try
                {

                zipOutStream.SetLevel(9);

                foreach (string file in allfiles)
                {
                    zipEntry = new ZipEntry(file.Remove(0, dirLocation));

                    zipOutStream.PutNextEntry(zipEntry);

                    // The backslash-terminated directory entry gets a header but no data.
                    if (!file.EndsWith(@"\"))
                    {
                        fileStreamIn = File.OpenRead(file);

                        try
                        {

                        buffer = new byte[fileStreamIn.Length];
                        
                        fileStreamIn.Read(buffer, 0, buffer.Length);

                        }
                        finally
                        {
                        fileStreamIn.Close();
                        }

                        zipOutStream.Write(buffer, 0, buffer.Length);
                    }
                }

                // Finish writes the central directory listing the entries before Close releases
                // the file.
                zipOutStream.Finish();
                }
                finally
                {
                
                zipOutStream.Close();
                }

        }

        // To recursively retrieve all files.
        private static void GetAllFiles(string Dir, List<String> allFiles)
        {
            foreach (string file in Directory.GetFiles(Dir))
                allFiles.Add(file);

            foreach (string dirc in Directory.GetDirectories(Dir))
                GetAllFiles(dirc, allFiles);
        }

        // To Unzip Files
        public static void UnZipFiles(string zipPathAndFile, string outputFolder, bool deleteZipFile)
        {
            ZipInputStream s = new ZipInputStream(File.OpenRead(zipPathAndFile));

            try
            {

            ZipEntry theEntry;

            while ((theEntry = s.GetNextEntry()) != null)
            {
            
                string directoryName = outputFolder;
                
                // Empty for directory entries ending in a separator, so those are skipped and
                // folders are made on demand.
                string fileName = Path.GetFileName(theEntry.Name);

                // create directory
                if (directoryName != "")
                {
                    Directory.CreateDirectory(directoryName);
                }

                if (fileName != String.Empty)
                {
                        // Entries whose name contains .ini anywhere, e.g. a.ini.bak, are not
                        // extracted; the match is case-sensitive.
                        if (theEntry.Name.IndexOf(".ini") < 0)
                        {
                            string fullPath = directoryName + "\\" + theEntry.Name;

                            // Drops a space right after a backslash, e.g. out\ logs\a.txt becomes
                            // out\logs\a.txt.
                            fullPath = fullPath.Replace("\\ ", "\\");

                            string basePath = Path.GetFullPath(directoryName + "\\");

                            fullPath = Path.GetFullPath(fullPath);

                            // GetFullPath resolves .. segments, so an entry like ..\x.txt that
                            // lands outside outputFolder is skipped; basePath ends in a separator,
                            // so a sibling folder out2 is not inside out.
                            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                                continue;

                            string fullDirPath = Path.GetDirectoryName(fullPath);

                            if (!Directory.Exists(fullDirPath)) Directory.CreateDirectory(fullDirPath);

                            FileStream streamWriter = File.Create(fullPath);

                            try
                            {

                            int size = 2048;

                            byte[] data = new byte[2048];

                            while (true)
                            {
                                // Read returns 0 at the end of the current entry, which ends this
                                // copy.
                                size = s.Read(data, 0, data.Length);

                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }

                            }
                            finally
                            {
                            streamWriter.Close();
                            }
                        }

                }
            }
            }
            finally
            {
            s.Close();
            }

            // Reached only when extraction finished without an exception, so a failed run keeps
            // the zip.
            if (deleteZipFile)
                File.Delete(zipPathAndFile);
        }
        #endregion
    }
}
