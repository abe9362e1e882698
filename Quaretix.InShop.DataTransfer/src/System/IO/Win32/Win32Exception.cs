/*
 * Wraps a Win32 error code in an exception. The constructor stores the code and pairs it with a
 * readable text from the static GetWin32ErrorMessage lookup. Win32Directory and Win32File pass it
 * a code from Marshal.GetLastWin32Error and attach the result as the inner exception of their own
 * failure, so callers find the code under InnerException.
 */
using System;

namespace System.IO.Win32
{
    /// <summary>
    /// Represents an unmanaged Win32 error exception.
    /// </summary>
    public class Win32Exception: Exception
    {
        /// <summary>
        /// Raw code as passed in; the base message also shows it in decimal, so 5 gives
        /// "Win32Exception with error code 5".
        /// </summary>
        public readonly int ErrorCode;
        /// <summary>
        /// Set once by the constructor, so it is never null: a code outside the switch gets the
        /// "Unknown error code" text.
        /// </summary>
        public readonly string ErrorDescription;

        public Win32Exception(int ErrorCode)
            : base("Win32Exception with error code " + ErrorCode.ToString())
        {
            this.ErrorCode = ErrorCode;
            ErrorDescription = GetWin32ErrorMessage(ErrorCode);
        }

        /// <summary>
        /// Matches only the constants listed in the switch; any other value, negatives included,
        /// falls through to default with the number appended.
        /// </summary>
        public static string GetWin32ErrorMessage(int ErrorCode)
        {
            switch (ErrorCode) {
                case Win32Constants.ERROR_SUCCESS: return "ERROR_SUCCESS - The operation completed successfully.";
                case Win32Constants.ERROR_INVALID_FUNCTION: return "ERROR_INVALID_FUNCTION - Incorrect function.";
                case Win32Constants.ERROR_FILE_NOT_FOUND: return "ERROR_FILE_NOT_FOUND - The system cannot find the file specified.";
                case Win32Constants.ERROR_PATH_NOT_FOUND: return "ERROR_PATH_NOT_FOUND - The system cannot find the path specified.";
                case Win32Constants.ERROR_TOO_MANY_OPEN_FILES: return "ERROR_TOO_MANY_OPEN_FILES - The system cannot open the file.";
                case Win32Constants.ERROR_ACCESS_DENIED: return "ERROR_ACCESS_DENIED - Access is denied.";
                case Win32Constants.ERROR_INVALID_HANDLE: return "ERROR_INVALID_HANDLE = The handle is invalid.";
                case Win32Constants.ERROR_OUTOFMEMORY: return "ERROR_OUTOFMEMORY - Not enough storage is available to complete this operation.";
                case Win32Constants.ERROR_INVALID_DRIVE: return "ERROR_INVALID_DRIVE - The system cannot find the drive specified.";
                case Win32Constants.ERROR_CURRENT_DIRECTORY: return "ERROR_CURRENT_DIRECTORY - The directory cannot be removed.";
                case Win32Constants.ERROR_NOT_SAME_DEVICE: return "ERROR_NOT_SAME_DEVICE - The system cannot move the file to a different disk drive.";
                case Win32Constants.ERROR_NO_MORE_FILES: return "ERROR_NO_MORE_FILES - There are no more files.";
                case Win32Constants.ERROR_WRITE_PROTECT: return "ERROR_WRITE_PROTECT - The media is write protected.";
                case Win32Constants.ERROR_INVALID_NAME: return "ERROR_INVALID_NAME - The filename, directory name, or volume label syntax is incorrect.";
                case Win32Constants.ERROR_NO_VOLUME_LABEL: return "ERROR_NO_VOLUME_LABEL - The disk has no volume label.";
                case Win32Constants.ERROR_ALREADY_EXISTS: return "ERROR_ALREADY_EXISTS - Cannot create a file when that file already exists.";
                default: return "Unknown error code: " + ErrorCode.ToString();
            }
        }
    }
}
