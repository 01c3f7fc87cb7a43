/*
 * Unpacks ZIP setup resources into folders under the setup data directory, and copies files and
 * directory trees for the installer. DeflateSetupResource checks each entry path against the
 * resource folder before writing it, and can report progress to a form. CopyFile, CreateDirectory
 * and the per-file copies in CopyDirectoryContents log each attempt. On any exception they show an
 * Abort/Retry/Ignore message box: Retry repeats the step, Abort throws ApplicationException, and
 * Ignore moves on without the file or folder.
 */
using System;
using System.Collections.Generic;

using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;

namespace Torletia.Install.Wizard
{
    /// <summary>
	/// Utilities for installer and resource handling.
	/// </summary>
    public class ResourceHandler
    {
        /// <summary>
        /// Chunk size in bytes used when writing each decompressed entry to its file.
        /// </summary>
        private const int BUFF_SIZE = 8192;
        /// <summary>
        /// A relative path, so it resolves against the current working directory; the trailing
        /// backslash lets the deflate code join it to a resource name by plain concatenation.
        /// </summary>
        public const string SETUP_DATA_DIR = "Setup Data\\";
        
        /// <summary>
        /// Has the same parameters as the three-argument DeflateSetupResource overload, so that
        /// overload can be passed as this callback.
        /// </summary>
        public delegate void DeflateDelegate(System.IO.Stream stream, string resourceName, Controls.IProgressForm progressForm);
        
        /// <summary>
        /// Consulted only when the destination file already exists; returning false leaves that
        /// file untouched.
        /// </summary>
        public delegate bool OverwriteDestinationFileDelegate(System.IO.DirectoryInfo sourceDir, System.IO.DirectoryInfo destDir, string fileName);
        
        /// <summary>
        /// Unpacks without reporting progress.
        /// </summary>
        public static void DeflateSetupResource(System.IO.Stream stream, string resourceName)
        {
            DeflateSetupResource(stream, resourceName, null);
        }

        /// <summary>
        /// Deflates the ZIP resource stream into the specified directory structure.
        /// </summary>
        /// <param name="stream">Resource input stream.</param>
        public static void DeflateSetupResource(System.IO.Stream stream, string resourceName, Controls.IProgressForm progressForm)
        {
            Debug.LogInfoFormat("Deflating Setup Resource '{0}'...", resourceName);

            using (ZipInputStream s = new ZipInputStream(stream))
            {
                ZipEntry theEntry = null;
                // GetNextEntry returns null after the last entry; directory entries pass through
                // the loop too and only create folders.
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    // Runs before anything is created for the entry, so an entry such as ..\x that
                    // resolves outside Setup Data\<resource> throws InvalidDataException and ends
                    // extraction; entries written earlier stay on disk.
                    CheckEntryWithinDirectory(System.IO.Path.Combine(SETUP_DATA_DIR, resourceName), theEntry.Name);

                    // For entry bin/app.exe in resource Core, directoryName is Setup Data\Core\bin
                    // and fileName is app.exe; a directory entry ending in a slash gives an empty
                    // fileName.
                    string directoryName = System.IO.Path.GetDirectoryName(System.IO.Path.Combine(SETUP_DATA_DIR + resourceName, theEntry.Name));
                    string fileName = System.IO.Path.GetFileName(System.IO.Path.Combine(SETUP_DATA_DIR + resourceName, theEntry.Name));

                    // create directory
                    System.IO.Directory.CreateDirectory(directoryName);

                    // Directory entries stop here; for files, File.Create replaces any existing
                    // file of that name.
                    if (fileName != String.Empty)
                    {
                        string fileDumpDir = System.IO.Path.Combine(System.IO.Path.Combine(SETUP_DATA_DIR, resourceName), theEntry.Name);

                        Debug.LogInfoFormat("Deflating file to: {0}.", fileDumpDir);

                        using (System.IO.FileStream streamWriter = System.IO.File.Create(fileDumpDir))
                        {
                            int size = BUFF_SIZE;
                            byte[] data = new byte[BUFF_SIZE];

                            // Read returns decompressed bytes of the current entry only and 0 at
                            // its end, so this loop copies exactly one entry.
                            while ((size = s.Read(data, 0, data.Length)) > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                        }
                    }

                    // The percentage is taken from the compressed input stream, e.g. Position 4096
                    // of Length 16384 gives 25, so it tracks input consumed rather than files
                    // written; the stream must support Length.
                    if (progressForm != null)
                        progressForm.SetProgress((int)((double)stream.Position / stream.Length * 100), null);
                }
            }

            Debug.LogInfo("Deflating Setup Resource Succeeded");
        }

        /// <summary>
        /// Throws when entryName, combined with baseDir and normalized by GetFullPath so that ..
        /// segments are resolved, does not fall inside baseDir.
        /// </summary>
        private static void CheckEntryWithinDirectory(string baseDir, string entryName)
        {
            string basePath = System.IO.Path.GetFullPath(baseDir);
            // The trailing separator keeps a sibling such as Setup Data\Core2\x from passing the
            // prefix test for Setup Data\Core.
            if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                basePath += System.IO.Path.DirectorySeparatorChar;

            string entryPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, entryName));
            // The second test accepts an entry that resolves to the base folder itself, such as
            // ./, whose full path lacks the trailing separator; both tests ignore case.
            if (!entryPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)
                && !String.Equals(entryPath + System.IO.Path.DirectorySeparatorChar, basePath, StringComparison.OrdinalIgnoreCase))
                throw new System.IO.InvalidDataException(String.Format("Zip entry '{0}' lies outside of '{1}'.", entryName, baseDir));
        }

        /// <summary>
        /// Gives the same relative folder DeflateSetupResource extracts into, e.g. Setup Data\Core
        /// for resource Core.
        /// </summary>
        public static string GetSetupResourcePath(string resourceName)
        {
            return System.IO.Path.Combine(SETUP_DATA_DIR, resourceName);
        }

        public static void CopyDirectoryContents(System.IO.DirectoryInfo sourceDir, System.IO.DirectoryInfo destDir)
        {
            CopyDirectoryContents(sourceDir, destDir, null);
        }    
		
        public static void CopyDirectoryContents(System.IO.DirectoryInfo sourceDir, System.IO.DirectoryInfo destDir, OverwriteDestinationFileDelegate overwriteDelegate)
        {
            // Subdirectories are handled first by recursion, then the files at this level;
            // existing files are overwritten unless overwriteDelegate declines.
            Debug.LogInfoFormat("Copying directory contents from '{0}' to '{1}'...", sourceDir.FullName, destDir.FullName);
            
            // Loop thru all the sub-directories of the source directory...
            // Copy the contents of each.
            foreach (System.IO.DirectoryInfo sourceSubDir in sourceDir.GetDirectories())
            {
                string destFilePath = System.IO.Path.Combine(destDir.FullName, sourceSubDir.Name);
                
                // Directory.CreateDirectory also returns the folder when it already exists, so
                // copying merges into an existing tree.
                CopyDirectoryContents(sourceSubDir, System.IO.Directory.CreateDirectory(destFilePath), overwriteDelegate);
            }

            // Loop thru all files in the source directory...
            // Copy to the destination directory.
            foreach (System.IO.FileInfo sourceFile in sourceDir.GetFiles())
            {
                string destFilePath = System.IO.Path.Combine(destDir.FullName, sourceFile.Name);
                
                if (overwriteDelegate != null)
                {
                    // Without a delegate, existing files are overwritten without asking.
                    if(System.IO.File.Exists(destFilePath) && !overwriteDelegate.Invoke(sourceDir, destDir, sourceFile.Name))
                        continue;
                }

                // Repeats until the copy succeeds, the user picks Ignore, or Abort throws; Ignore
                // skips only this file and the loop goes on to the next.
                while (true)
                {
                    Debug.LogInfoFormat("Copying file '{0}' to '{1}'...", sourceFile.FullName, destFilePath);

                    try
                    {
                        sourceFile.CopyTo(destFilePath, true);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Failed to copy file, asking user to retry...", e);

                        // The exception message is shown as is, in a modal dialog that blocks
                        // until the user picks a button.
                        System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(e.Message, "Copy Failed", System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore, System.Windows.Forms.MessageBoxIcon.Warning);
                        if (result == System.Windows.Forms.DialogResult.Retry)
                            continue;
                        else if (result == System.Windows.Forms.DialogResult.Abort)
                            throw new ApplicationException("Installation was aborted by the user.");
                    }

                    // Reached after a successful copy or after Ignore.
                    break;
                }
            }
            
            Debug.LogInfoFormat("Copying directory contents from '{0}' to '{1}' succeeded.", sourceDir.FullName, destDir.FullName);
        }

        public static void CopyFile(string sourceFile, string destinationFile)
        {
            // Same Abort/Retry/Ignore loop as in CopyDirectoryContents; an existing destination is
            // overwritten, and Ignore returns with the file not copied.
            while(true)
            {
                Debug.LogInfoFormat("Copying file '{0}' to '{1}'...", sourceFile, destinationFile);

                try
                {
                    System.IO.File.Copy(sourceFile, destinationFile, true);
                }
                catch (Exception e)
                {
                    Debug.LogError("Failed to copy file, asking user to retry...", e);

                    System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(e.Message, "Copy Failed", System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore, System.Windows.Forms.MessageBoxIcon.Warning);
                    if (result == System.Windows.Forms.DialogResult.Retry)
                        continue;
                    else if (result == System.Windows.Forms.DialogResult.Abort)
                        throw new ApplicationException("Installation was aborted by the user.");
                }

                break;
            }
        }

        public static void CreateDirectory(string directoryPath)
        {
            // Directory.CreateDirectory does nothing when the folder already exists, so only real
            // failures, such as access errors, reach the prompt.
            while (true)
            {
                Debug.LogInfoFormat("Creating directory '{0}'...", directoryPath);

                try
                {
                    System.IO.Directory.CreateDirectory(directoryPath);
                }
                catch (Exception e)
                {
                    Debug.LogError("Failed to create directory, asking user to retry...", e);

                    System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(e.Message, "Create Folder Failed", System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore, System.Windows.Forms.MessageBoxIcon.Warning);
                    if (result == System.Windows.Forms.DialogResult.Retry)
                        continue;
                    else if (result == System.Windows.Forms.DialogResult.Abort)
                        throw new ApplicationException("Installation was aborted by the user.");
                }

                break;
            }
        }
    }
}
