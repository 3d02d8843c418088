using System.IO;
using System.IO.IsolatedStorage;

/*
 * Mimic Windows DirectoryInfo to allow for compatibility in GenLib without many changes
 * Currently only implements a few functions
 */
namespace Origin.GenLib
{
    /// <summary>
    /// Paths are resolved inside the application's isolated storage, not the device file system.
    /// </summary>
    public class DirectoryInfo
    {
        public string FullName;

        public DirectoryInfo(string newFullname)
        {
            FullName = newFullname;
        }

        
        /// <summary>
        /// Return all the filenames in directory
        /// </summary>
        /// <param name="searchPath">search string to search subDirectory for</param>
        public FileSystemInfo[] GetFileSystemInfos(string searchPath)
        {
            IsolatedStorageFile isf;
            string[] fileNames;
            FileSystemInfo[] fileSystem;

            isf = IsolatedStorageFile.GetUserStoreForApplication();
            // The search pattern is joined under this directory, so wildcards like "*.csv" apply
            // within FullName.
            searchPath = Path.Combine(FullName, searchPath);
            
            fileNames = isf.GetFileNames(searchPath);
            fileSystem = new FileSystemInfo[fileNames.Length];
            for (int i = 0; i < fileNames.Length; i++)
            {
                fileSystem[i] = new FileSystemInfo();
                fileSystem[i].Name = fileNames[i];
                fileSystem[i].FullName = Path.Combine(FullName, fileNames[i]);
                // Isolated storage gives back DateTimeOffset values, which are converted to local
                // time so they match what the Windows DirectoryInfo would show.
                fileSystem[i].CreationTime = isf.GetCreationTime(fileSystem[i].FullName).LocalDateTime;
                fileSystem[i].LastWriteTime = isf.GetLastWriteTime(fileSystem[i].FullName).LocalDateTime;
            }
            return fileSystem;
        }
    }
}
