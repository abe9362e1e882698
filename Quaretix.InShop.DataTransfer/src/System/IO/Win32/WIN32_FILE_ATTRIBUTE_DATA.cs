/*
 * Holds the attributes, three timestamps and split 64-bit size that GetFileAttributesExW fills for
 * Win32Directory.Exists and Win32File.Exists.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace System.IO.Win32
{
    /// <summary>
    /// Contains information about a file or directory.
    /// </summary>
    public struct WIN32_FILE_ATTRIBUTE_DATA
    {
        public FILE_ATTRIBUTES FileAttributes;
        public FILETIME CreationTime;
        public FILETIME LastAccessTime;
        public FILETIME LastWriteTime;
        public UInt32 FileSizeHigh;
        public UInt32 FileSizeLow;
        public UInt64 FileSize
        {
            // Joins the two halves: High 1 and Low 5 give 4294967301.
            get { ulong temp = this.FileSizeHigh; return (temp << 32) + this.FileSizeLow; }
        }
    }
}
