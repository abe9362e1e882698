/*
 * Named kernel32 values that the long-path helpers pass to Win32API and compare its results
 * against. They match the Windows SDK definitions.
 */
namespace System.IO.Win32
{
    /// <summary>
    /// The kernel32 constants the long-path file functions pass and test: creation dispositions,
    /// share and access flags, the file-pointer origin and the Win32 error codes.
    /// </summary>
    public static class Win32Constants
    {
        /// <summary>
        /// Values for CreateFileW's dwCreationDisposition; only one is passed per call.
        /// </summary>
        public const uint CREATE_NEW = 1;
        public const uint CREATE_ALWAYS = 2;
        public const uint OPEN_EXISTING = 3;
        public const uint OPEN_ALWAYS = 4;
        public const uint TRUNCATE_EXISTING = 5;

        /// <summary>
        /// Share flags are bits and are combined with OR in CreateFileW's dwShareMode.
        /// </summary>
        public const uint FILE_SHARE_READ = 0x00000001;
        public const uint FILE_SHARE_WRITE = 0x00000002;
        public const uint FILE_SHARE_DELETE = 0x00000004;

        /// <summary>
        /// FILE_APPEND_DATA is an access right for dwDesiredAccess, so it can share a bit value
        /// with FILE_SHARE_DELETE without clashing. FILE_END is SetFilePointer's dwMoveMethod.
        /// </summary>
        public const uint FILE_APPEND_DATA = 0x00000004;
        public const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
        public const uint FILE_END = 2;

        /// <summary>
        /// These are compared against Marshal.GetLastWin32Error after a failed Win32API call.
        /// </summary>
        public const int ERROR_SUCCESS = 0;
        public const int ERROR_INVALID_FUNCTION = 1;
        public const int ERROR_FILE_NOT_FOUND = 2;
        public const int ERROR_PATH_NOT_FOUND = 3;
        public const int ERROR_TOO_MANY_OPEN_FILES = 4;
        public const int ERROR_ACCESS_DENIED = 5;
        public const int ERROR_INVALID_HANDLE = 6;
        public const int ERROR_OUTOFMEMORY = 14;
        public const int ERROR_INVALID_DRIVE = 15;
        public const int ERROR_CURRENT_DIRECTORY = 16;
        public const int ERROR_NOT_SAME_DEVICE = 17;
        public const int ERROR_NO_MORE_FILES = 18;
        public const int ERROR_WRITE_PROTECT = 19;
        public const int ERROR_INVALID_NAME = 123;
        public const int ERROR_NO_VOLUME_LABEL = 125;
        public const int ERROR_ALREADY_EXISTS = 183;
    }
}
