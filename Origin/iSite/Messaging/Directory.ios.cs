using System.IO.IsolatedStorage;
using System.IO;

namespace Origin.iSite.Messaging
{
    /// <summary>
    /// A class for working with directories.
    /// </summary>
	public class Directory{
        /// <summary>
        /// Default constructor for Directory.
        /// </summary>
        public Directory()
        {}

        /// <summary>
        /// Returns a value indicating whether or not the file system item exists
        /// </summary>
        /// <param name="path">Passed in file system item</param>
        /// <returns>Returns true if the passed in file system item exists false otherwise</returns>
        public static bool Exists(string path)
        {
            IsolatedStorageFile tempStorage;
            tempStorage = IsolatedStorageFile.GetUserStoreForApplication();
            // Paths are relative to the application's isolated store, not the device file system.
            return tempStorage.DirectoryExists(path);
        }

        /// <summary>
        /// Creates a directory if it doesn't already exist
        /// </summary>
        /// <param name="path">The file system item to be created</param>
        public static void CreateDirectory(string path)
        {
            IsolatedStorageFile tempStorage;
            tempStorage = IsolatedStorageFile.GetUserStoreForApplication();
            // IsolatedStorageFile.CreateDirectory also creates missing parent folders and does
            // nothing if the folder already exists.
            tempStorage.CreateDirectory(path);
        }

        /// <summary>
        /// Gets a list of file system items that match the search criteria.
        /// </summary>
        /// <param name="path">The starting folder.</param>
        /// <param name="searchPath">The search criteria.</param>
        /// <returns>A list of file system items that match the search criteria.</returns>
        public static string[] GetFiles(string path, string searchPath)
        {
            IsolatedStorageFile tempStorage;
            tempStorage = IsolatedStorageFile.GetUserStoreForApplication();
            searchPath = System.IO.Path.Combine(path, searchPath);
            // Only file names come back, without the folder, so callers must combine them with
            // path again before use.
            return tempStorage.GetFileNames(searchPath);
        }
    }
}
