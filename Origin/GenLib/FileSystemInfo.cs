/*
 * Holds a file's name, full path, creation time and last-write time.
 */
using System;

namespace Origin.GenLib
{
    public class FileSystemInfo
    {
        public DateTime CreationTime;
        public DateTime LastWriteTime;
        public string Name;
        public string FullName;
    }
}
