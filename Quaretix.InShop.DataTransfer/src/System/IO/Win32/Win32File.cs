using System;
using System.IO;
using System.Runtime.InteropServices;

namespace System.IO.Win32
{
	/// <summary>
	/// Provides methods to interop with Win32-API for working with files.
	/// </summary>
	public static class Win32File
	{
		static char[] BackslashCharArray = new char[] { System.IO.Path.DirectorySeparatorChar };
		static char[] DotCharArray = new char[] { '.' };

        /// <summary>
        /// Converts a .NET file mode into a Win32 creation disposition.
        /// </summary>
        /// <param name="mode">The file mode to convert.</param>
        /// <returns>The corresponding Win32 creation disposition.</returns>
        private static uint GetMode(FileMode mode)
        {
            // An unknown mode yields 0, an invalid disposition, so CreateFileW fails and Open
            // throws.
            uint Disposition = 0;
            switch (mode)
            {
                case FileMode.CreateNew:
                    Disposition = Win32Constants.CREATE_NEW;
                    break;
                case FileMode.Create:
                    Disposition = Win32Constants.CREATE_ALWAYS;
                    break;
                case FileMode.Append:
                    Disposition = Win32Constants.OPEN_ALWAYS;
                    break;
                case FileMode.Open:
                    Disposition = Win32Constants.OPEN_EXISTING;
                    break;
                case FileMode.OpenOrCreate:
                    Disposition = Win32Constants.OPEN_ALWAYS;
                    break;
                case FileMode.Truncate:
                    Disposition = Win32Constants.TRUNCATE_EXISTING;
                    break;
                default:
                    // Oops. An illegal file mode was passed.
                    break;
            }
            
            return Disposition;
        }
        
        private static uint GetAccess(FileAccess access)
        {
            // An unknown access value yields 0, i.e. no data access requested.
            uint Access = 0;
            switch (access)
            {
                case FileAccess.Read:
                    // Hard-coded access masks; the trailing comments name the generic rights they
                    // correspond to.
                    Access = 0x120089;	// FILE_GENERIC_READ
                    break;
                case FileAccess.ReadWrite:
                    Access = 0x12019F;	// FILE_GENERIC_READ | FILE_GENERIC_WRITE
                    break;
                case FileAccess.Write:
                    Access = 0x120116;	// FILE_GENERIC_WRITE
                    break;
                default:
                    // Oops. An illegal file access was passed.
                    break;
            }
            return Access;
        }		

        private static uint GetShare(FileShare share)
        {
            // Only single values are mapped; combined flags, such as Read together with Delete,
            // fall to the default and become 0, i.e. exclusive.
            uint Share = 0;
            switch (share)
            {
                case FileShare.Read:
                    Share = Win32Constants.FILE_SHARE_READ;
                    break;
                case FileShare.ReadWrite:
                    Share = Win32Constants.FILE_SHARE_READ | Win32Constants.FILE_SHARE_WRITE;
                    break;
                case FileShare.Write:
                    Share = Win32Constants.FILE_SHARE_WRITE;
                    break;
                case FileShare.Delete:
                    Share = Win32Constants.FILE_SHARE_DELETE;
                    break;
                case FileShare.None:
                    Share = 0;
                    break;
                default:
                    // Oops. An illegal file share was passed.
                    break;
            }
            return Share;
        }
                
		/// <summary>
		/// Encapsulates the Win32-file opening function. Passes default file access as
		/// ReadWrite.
        ///  Utilizes Win32API.CreateFileW(...).
		/// </summary>
		/// <param name="filepath">Path to the file. If not using an absolute path desc, 
        /// the location must be given relative to the containing executable.</param>
		/// <param name="mode">The file mode with which the file is to be opened.</param>
		/// <returns>An initialized filestream.</returns>
        public static FileStream Open(string filepath, FileMode mode)
		{
			FileAccess access = FileAccess.ReadWrite;
			return Open(filepath, mode, access);
		}

		/// <summary>
		/// Encapsulates the Win32-file opening function. Passes default file Share as 
		/// exclusive.
        ///  Utilizes Win32API.CreateFileW(...).
		/// </summary>
		/// <param name="filepath">Path to the file. If not using an absolute path desc, 
        /// the location must be given relative to the containing executable.</param>
		/// <param name="mode">The file mode with which the file is to be opened.</param>
		/// <param name="access">The desired accessibility.</param>
		/// <returns>An initialized filestream.</returns>
        public static FileStream Open(string filepath, FileMode mode, FileAccess access)
		{
			// Defaults to exclusive sharing, so nothing else may open the file while this stream
			// is alive.
			FileShare share = FileShare.None;
			return Open(filepath, mode, access, share);
		}

        /// <summary>
        /// Preprocesses a file name prior to an OS procedure call.
        /// </summary>
        /// <param name="FileName">FileName to process.</param>
        /// <returns>Preprocessed filename.</returns>
        public static string PreprocessFileName(string FileName)
        {
            return Win32Directory.PreprocessPath(FileName, true);
        }
        		
		/// <summary>
		/// Encapsulates the Win32-file opening function. Passes default exception-throwing for 
		/// errors in opening the file.
        ///  Utilizes Win32API.CreateFileW(...).
		/// </summary>
		/// <param name="filepath">Path to the file. If not using an absolute path desc, 
        /// the location must be given relative to the containing executable.</param>
		/// <param name="mode">The file mode with which the file is to be opened.</param>
		/// <param name="access">The desired accessibility.</param>
		/// <param name="share">The desired sharedness. If this is 0 (exclusive 
		/// mode), the file cannot be shared and cannot be opened again until it is closed.</param>
		/// <returns>An initialized filestream.</returns>
        public static FileStream Open(string FilePath, FileMode Mode, FileAccess Access,
            FileShare Share) {
            // Initialize return variable
            FileStream result = null;
            
            // Convert .NET Enumerations to Win32 Constants
            uint Disposition = GetMode(Mode),
                Access_          = GetAccess(Access),
                Share_           = GetShare(Share);

            // Special handling for appending: open with append-only data access.
            if (Mode == FileMode.Append) Access_ = Win32Constants.FILE_APPEND_DATA;

            // Build Windows path for use with OS procedures
            string PreprocessedFilePath = PreprocessFileName(FilePath);
            
            // Attempt to open the file.
            Microsoft.Win32.SafeHandles.SafeFileHandle handle = Win32API.CreateFileW
                (
                PreprocessedFilePath,	
                Access_,
                Share_,
                IntPtr.Zero,
                Disposition,
                Win32Constants.FILE_ATTRIBUTE_NORMAL,
                IntPtr.Zero
                );

            // Evaluate return value.
            int lastError = Marshal.GetLastWin32Error();

            // Handle recreation of existing files in Create mode
            if ((Mode == FileMode.Create || Mode == FileMode.OpenOrCreate) && handle != null && !handle.IsInvalid && 
                lastError == Win32Constants.ERROR_ALREADY_EXISTS) lastError = Win32Constants.ERROR_SUCCESS;
            
            // Evaluate success/fail
            if ((lastError > 0 && !(Mode == FileMode.Append && lastError == Win32Constants.ERROR_ALREADY_EXISTS))
                || handle.IsInvalid)
            {
                // We have an error... close the handle and throw an exception.
                if (!handle.IsInvalid && !handle.IsClosed) handle.Close();

                // Both the original and the prefixed path go into Data, so the failing form can be
                // seen.
                Exception ex = new Exception("Error opening Win32File.", new Win32Exception(lastError));
                ex.Data.Add("FilePath", FilePath);
                ex.Data.Add("PreprocessedFilePath", PreprocessedFilePath);
                ex.Data.Add("Mode", Mode.ToString());
                ex.Data.Add("Access", Access.ToString());
                ex.Data.Add("Share", Share.ToString());
                
                throw ex;
            }
            else
            {
                // Create FileStream object from handle
                result = new FileStream(handle, Access);

                // Seek to end of file if appending
                if (Mode == FileMode.Append) {
                    // Append opens with FILE_APPEND_DATA only; the pointer is also moved to the
                    // end so the FileStream position matches where writes land.
                    if (!handle.IsInvalid) {
                        // This call cannot fail... since get-state and so on has already worked...
                        Win32API.SetFilePointer(handle, 0, IntPtr.Zero, Win32Constants.FILE_END);
                    }
                }
            }

            // Return creates FileStream
            return result;
        }

		/// <summary>
		/// Opens an existing file for reading. Utilizes the Open method.
		/// </summary>
		/// <param name="filepath">The file to be opened for reading.</param>
		/// <returns>A read-only FileStream on the specified path.</returns>
		public static FileStream OpenRead(string filepath)
		{		
			// Shares read access, so several readers may open the same file at once.
			return Open(filepath, FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		/// <summary>
		/// Opens an existing file or creates a new file for writing. Equivalent to specifying 
		/// the System.IO.FileMode value OpenOrCreate. Utilizes the Open method.
		/// </summary>
		/// <param name="filepath">The file to be opened for writing.</param>
		/// <returns>A write-only unshared FileStream object using the OpenOrCreate file mode.</returns>
		public static FileStream OpenWrite(string filepath)
		{
			return Open(filepath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);
		}

		/// <summary>
		/// Equivalent to specifying the System.IO.FileMode.Create value or
		/// System.IO.FileMode.CreateNew value if overwrite is false.
		/// The mothod utilizes the Open method.
		/// </summary>
		/// <param name="filepath">The file to be opened for writing.</param>
		/// <param name="overwrite">If true then file to be opened will be truncated to 
		/// zero length. If false then the file will be created.</param>
		/// <returns></returns>
		public static FileStream OpenWrite(string filepath, Boolean overwrite)
		{
			// Overwrite maps to Create (truncate or create); otherwise CreateNew fails if the file
			// already exists.
			if (overwrite)
				return Open(filepath, FileMode.Create, FileAccess.Write, FileShare.None);
			else
				return Open(filepath, FileMode.CreateNew, FileAccess.Write, FileShare.None);
		}

		/// <summary>
		/// Equivalent to specifying the FileMode.Create value. 
		/// Utilizes the Open method.
		/// </summary>
		/// <param name="filepath">File to be created.</param>
		/// <returns>A read/write unshared FileStream with 4K buffer that is created 
		/// if it does not exist, or truncated if it does exist.</returns>
		public static FileStream Create(string filepath)
		{
			return Open(filepath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
		}

		/// <summary>
		/// Checks whether a file exists.
		/// </summary>
		/// <param name="FileName">Name of file to check existence for.</param>
		/// <returns>Whether the file exists or not.</returns>
        public static bool Exists(string FileName)
		{
            WIN32_FILE_ATTRIBUTE_DATA dummy;
            return Exists(FileName, out dummy);
		}

        /// <summary>
        /// Checks whether a file exists, and retrieves basic file information.
        /// </summary>
        /// <param name="FileName">Name of file to check existence respectively to retrieve information for.</param>
        /// <param name="FileInfo">Basic file info, if file was found.</param>
        /// <returns>Whether the file exists or not.</returns>
        public static bool Exists(string FileName, out WIN32_FILE_ATTRIBUTE_DATA FileInfo)
        {
            // The prefixed name is used so that long paths can be checked.
            string PreprocessedFileName = PreprocessFileName(FileName);

            FileInfo = new WIN32_FILE_ATTRIBUTE_DATA();
            bool WasSuccessful = 
                Win32API.GetFileAttributesExW(PreprocessedFileName, GET_FILEEX_INFO_LEVELS.GetFileExInfoStandard, ref FileInfo);
            
            if (WasSuccessful)
            {
                // True only for a non-directory; a directory at the path reports false but leaves
                // its attributes in FileInfo.
                return (FileInfo.FileAttributes & FILE_ATTRIBUTES.FILE_ATTRIBUTE_DIRECTORY) == 0;
            }
            
            int error = Marshal.GetLastWin32Error();

            // ERROR_INVALID_NAME is also treated as "does not exist" here, unlike the directory
            // check.
            if (error == Win32Constants.ERROR_PATH_NOT_FOUND 
                || error == Win32Constants.ERROR_FILE_NOT_FOUND
                || error == Win32Constants.ERROR_INVALID_NAME)
            {
                // Resets FileInfo so a failed call leaves no partly filled data.
                FileInfo = new WIN32_FILE_ATTRIBUTE_DATA();
                return false;
            }
                
            // Something else went wrong...
            Exception ex = new Exception("File existence check failed.", new Win32Exception(error));
            ex.Data.Add("ErrorCode", error.ToString());
            ex.Data.Add("FileName", FileName);
            ex.Data.Add("PreprocessedFileName", PreprocessedFileName);
            throw ex;
        }
		
		/// <summary>
		/// This method copies a file and has the same functionality as System.IO.File.Copy,
        /// using streams opened by the Open method.
		/// </summary>
		/// <param name="SourceFileName">Source file.</param>
		/// <param name="DestFileName">Destination file.</param>
		/// <param name="Overwrite">true if the destination file can be overwritten; otherwise, false.</param>
		public static void Copy(string SourceFileName, string DestFileName, bool Overwrite)
        {
            // Source is opened shared for reading and destination exclusively; both are disposed
            // even if the copy throws part-way.
            using (FileStream source = OpenRead(SourceFileName)) {
                using (FileStream dest = OpenWrite(DestFileName, Overwrite)) {
                    // Copies in 256 KiB chunks; only the bytes actually read are written, so a
                    // short final read is handled.
                    int copylen = 262144;
                    byte[] copybuffer = new byte[copylen];
                    int len;
        
                    while ((len = source.Read(copybuffer, 0, copylen)) > 0)
                    {
                        dest.Write(copybuffer, 0, len);
                    }
                }
            }
        }

		/// <summary>
		/// Deletes the specified file.
		/// </summary>
		/// <param name="FileName">The name of the file to be deleted. Wildcard characters are not
        /// supported.</param>
		public static void Delete(string FileName)
		{
            // The prefixed form lets DeleteFileW handle long and UNC paths.
            string PreprocessedFileName = PreprocessFileName(FileName);
            bool WasSuccessful =
				Win32API.DeleteFileW(PreprocessedFileName);
			if (!WasSuccessful)
			{
				int error = Marshal.GetLastWin32Error();
				
                Exception ex = new Exception("DeleteFile failed.", new Win32Exception(error));
                ex.Data.Add("FileName", FileName);
                ex.Data.Add("PreprocessedFileName", PreprocessedFileName);
                throw ex;
			}
		}

		/// <summary>
		/// Opens a text file, reads all lines of the file, and then closes the file.
		/// </summary>
		/// <param name="path">The file to open for reading.</param>
		/// <returns></returns>
		public static string ReadAllText(string path)
		{
			// Without an encoding argument the text is decoded as UTF-8.
			return ReadAllText(path, System.Text.Encoding.UTF8);
		}

		/// <summary>
		/// Opens a file, reads all lines of the file with the specified encoding, and then closes the file.
		/// </summary>
		/// <param name="Path">The file to open for reading.</param>
		/// <param name="Encoding">The encoding that will be applied to the contents of the file.</param>
		/// <returns></returns>
		public static string ReadAllText(string Path, System.Text.Encoding Encoding)
		{
			using (FileStream fs = Win32File.OpenRead(Path))
			{
				// Disposing the reader also closes the FileStream, and the outer using disposes it
				// again, which is allowed.
				using (StreamReader sr = new StreamReader(fs, Encoding))
				{
					return sr.ReadToEnd();
				}
			}
		}

	}
}
