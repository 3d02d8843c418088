using System.IO.IsolatedStorage;
using System.IO;

namespace Origin.iSite.Messaging
{
    /// <summary>
    /// A class for working with files.
    /// </summary>
    public class File
    {
        /// <summary>
        /// Default constructor for File.
        /// </summary>
        public File()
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
            // Paths are resolved inside the application's isolated store; a folder at this path
            // does not count as a file.
            return tempStorage.FileExists(path);
        }

        /// <summary>
        /// Moves a file system item
        /// </summary>
        /// <param name="source">The source file system object</param>
        /// <param name="destination">The destination file system object</param>
        public static void Move(string source, string destination)
        {
            IsolatedStorageFile tempStorage;
            tempStorage = IsolatedStorageFile.GetUserStoreForApplication();
            // MoveFile throws if the source is missing or the destination already exists, so
            // callers delete the destination first.
            tempStorage.MoveFile(source, destination);
        }

        /// <summary>
        /// Delete's a file system item
        /// </summary>
        /// <param name="path">File system item to be deleted.</param>
        public static void Delete(string path)
        {
            IsolatedStorageFile tempStorage;
            tempStorage = IsolatedStorageFile.GetUserStoreForApplication();
            // DeleteFile throws when the file is absent, so check Exists first if that is
            // possible.
            tempStorage.DeleteFile(path);
        }
}
}
