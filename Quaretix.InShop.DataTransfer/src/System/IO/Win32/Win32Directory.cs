using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace System.IO.Win32
{
    /// <summary>
    /// Provides methods to interop with Win32-API for working with directories.
    /// </summary>
    public static class Win32Directory
    {
        /// <summary>
        /// Prefix for long Windows paths.
        /// </summary>
        public const string LongPathPrefix = @"\\?\";

        private static string PreprocessDirectoryName(string DirectoryName)
        {
            return PreprocessPath(DirectoryName, false);
        }

        /// <summary>
        /// Turns a rooted path into the \\?\ or \\?\UNC\ form and resolves "." and ".." segments.
        /// Relative paths keep their form and are only normalised. IsFile is not read in the body.
        /// </summary>
        internal static string PreprocessPath(string Path, bool IsFile)
        {
            // Argument check
            if (Path == null) { throw new ArgumentNullException("Path"); }

            // Convert OS Path Format into Windows API path format
            if (!Path.StartsWith(LongPathPrefix))
            {
                // Network path?
                if (Path.StartsWith(@"\\")) Path = Win32Directory.LongPathPrefix + @"UNC\" + Path.Substring(2);
                // Local path?
                else if (System.IO.Path.IsPathRooted(Path)) Path = Win32Directory.LongPathPrefix + Path;
                // Else relative path... irrelevant.
            }

            // Normalize path:
            // Handle up- and down-traversal
            // Build path string
            // Important: look at prefix to see whether its UNC or local prefix!
            // MSDN on File.Copy():
            //  "To work with long path names through SMB shared paths, use the long UNC format 
            //   (lpFileName = “\\?\UNC\LongComputerName\path\filename.ext”)."
            String[] parts = Path.Split(BackslashCharArray);

            // Determine index of first relevant segment
            int FirstRelevantIndex = 0;
            // For a prefixed path the first four split parts are "", "", "?" and the drive or
            // "UNC"; they are never treated as "." or ".." segments.
            if (Path.StartsWith(LongPathPrefix)) FirstRelevantIndex = 4;

            // Counts pending ".." segments while walking from the end, so each ".." removes the
            // nearest real segment before it.
            int levelsToWalkUp = 0;

            // Normalize each single segment
            for (int i = parts.Length - 1; i >= FirstRelevantIndex; i--)
            {
                // Walking backwards lets a ".." cancel the segment that precedes it. Example:
                // \\?\C:\a\b\..\c resolves to \\?\C:\a\c.
                if (parts[i] == ".") { parts[i] = null; continue; }
                if (parts[i] == "..") { parts[i] = null; levelsToWalkUp++; continue; }
                // A normal segment consumed by a later ".." is dropped instead of emitted.
                if (levelsToWalkUp > 0) { parts[i] = null; levelsToWalkUp--; continue; }
            }

            // Check walk-up-errors
            if (levelsToWalkUp > 0 && FirstRelevantIndex > 0) throw new Exception("Invalid path: " + Path);

            // Build path string
            StringBuilder sb = new StringBuilder();
            // The separator goes between kept segments only, so leading empty parts of the prefix
            // are dropped. This means joining after removal relies on the prefix parts being
            // non-null.
            bool IsFirstSegment = true;
            // A relative path keeps the ".." segments that reach above its start.
            for (; levelsToWalkUp > 0; levelsToWalkUp--)
            {
                if (IsFirstSegment) IsFirstSegment = false; else sb.Append(@"\");
                sb.Append("..");
            }
            foreach (string aPart in parts)
            {
                if (aPart == null) continue;
                if (IsFirstSegment) IsFirstSegment = false; else sb.Append(@"\");
                // Trailing dots are stripped from each segment; Windows ignores them in normal
                // paths, and with the \\?\ prefix they would otherwise reach the file system
                // literally.
                sb.Append(aPart.TrimEnd(DotCharArray));
            }

            // Return normalized path.
            return sb.ToString();
        }

        /// <summary>
        /// Reverses the long-path prefix. \\?\UNC\server\share becomes \\server\share (the 8
        /// characters of "\\?\UNC\" give way to "\\"), and \\?\C:\x becomes C:\x.
        /// </summary>
        private static string PostprocessDirectoryName(string DirectoryName)
        {
            if (DirectoryName == null) throw new ArgumentNullException("DirectoryName");
            
            if (DirectoryName.StartsWith(Win32Directory.LongPathPrefix + @"UNC\"))
                return @"\\" + DirectoryName.Substring(8);
            else if (DirectoryName.StartsWith(Win32Directory.LongPathPrefix))
                return DirectoryName.Substring(4);
            else return DirectoryName;
        }

        /// <summary>
        /// Checks whether a Windows directory exists.
        /// </summary>
        /// <param name="Path">Name of directory to check.</param>
        /// <returns>True if directory was found at path.</returns>
        public static bool Exists(string Path)
        {
            WIN32_FILE_ATTRIBUTE_DATA fileInfo;
            return Exists(Path, out fileInfo);
        }

        /// <summary>
        /// Checks whether a Windows directory exists.
        /// </summary>
        /// <param name="Path">Name of directory to check.</param>
        /// <param name="FileInfo">Basic file information.</param>
        /// <returns>True if directory was found at path.</returns>
        public static bool Exists(string Path, out WIN32_FILE_ATTRIBUTE_DATA FileInfo)
        {
            // Existence is checked on the prefixed form so that paths beyond the classic length
            // limit are accepted.
            Path = PreprocessDirectoryName(Path);

            // Is the path existing?
            WIN32_FILE_ATTRIBUTE_DATA fileInfo = new WIN32_FILE_ATTRIBUTE_DATA();
            bool WasSuccessful =
                Win32API.GetFileAttributesExW(Path, GET_FILEEX_INFO_LEVELS.GetFileExInfoStandard, ref fileInfo);
            
            if (WasSuccessful)
            {
                FileInfo = fileInfo;
                // True only for a directory; an existing file at the path reports false but still
                // returns its attributes in FileInfo.
                return (fileInfo.FileAttributes & FILE_ATTRIBUTES.FILE_ATTRIBUTE_DIRECTORY)
                    == FILE_ATTRIBUTES.FILE_ATTRIBUTE_DIRECTORY;
                
            } else // It failed!
            {
                // Check Error code to distinguish whether it failed because of a non-existing directory
                // or because of an actual failure
                int errorCode = Marshal.GetLastWin32Error();

                // Only "not found" codes mean absence. Any other failure, such as access denied,
                // throws rather than reporting false.
                if (errorCode == Win32Constants.ERROR_PATH_NOT_FOUND 
                    || errorCode == Win32Constants.ERROR_FILE_NOT_FOUND)
                {
                    // No, simply doesn't exist.
                    FileInfo = new WIN32_FILE_ATTRIBUTE_DATA();
                    return false;
                }
                
                // Something else went wrong...
                throw new Exception("Directory existence check failed with Win32 error code: " + errorCode);
            }
        }

        /// <summary>
        /// Checks whether the path is syntactically correct, even if its directories 
        /// and/or filename don't exist.
        /// </summary>
        /// <param name="Path">Path of Windows element to check.</param>
        /// <param name="error">Error information, if the path is incorrect.</param>
        /// <returns>True, if path is syntactically correct.</returns>
        public static bool IsValidPath(string Path, out Exception error)
        {
            // Validity is judged by whether PathWalker accepts the path, plus one rule for a
            // single leading backslash.
            try
            {
                error = null;
                // The walker is built only for its constructor checks; it throws on paths with no
                // usable segments.
                Win32Directory.PathWalker p = new PathWalker(Path, true);

                // Remote path format?
                if (Path.Length > 3)
                    if (!Path.StartsWith(@"\\?\") && Path[0] == '\\' && Path[1] != '\\' && Path[1] != '.')
                        throw new Exception("Invalid path format: " + Path);
                
                // Everythin O.K.?
                return true;
            } catch (Exception ex)
            {
                // Any exception, including a null path, is reported through error instead of being
                // rethrown.
                error = ex;
                return false;
            }
        }

        /// <summary>
        /// Creates a Windows directory, if it doesn't already exist.
        /// </summary>
        /// <param name="Path">Name of directory to create-</param>
        public static void CreateDirectory(string Path)
        {
            // A fixed capacity of 2000 characters is handed to GetFullPathNameW; a longer full
            // path makes it return the required size rather than 0, which this code does not
            // check.
            StringBuilder FullPath = new StringBuilder(2000);
            IntPtr dontcare = IntPtr.Zero;

            uint result = Win32API.GetFullPathNameW(PreprocessDirectoryName(Path), (uint)FullPath.Capacity,
                FullPath, out dontcare);
            // A zero result means failure; the Win32 code is read straight away, before any other
            // API call can overwrite it.
            if (result == 0)
            {
                int errc = Marshal.GetLastWin32Error();
                Exception ex = new Exception("CreateDirectory cannot determine full path.",
                    new Win32Exception(errc));
                ex.Data.Add("Path", Path);
                throw ex;
            }

            // Is shortcut possible?
            if (Exists(FullPath.ToString())) return;

            // Walk through directories until existing one was found
            PathWalker walk = new PathWalker(FullPath.ToString(), false);
            // From the full target, step back segment by segment until an existing ancestor is
            // found, then forward one so creation starts at the first missing directory. If no
            // ancestor exists, the walk stays on the first segment.
            walk.Last(); while (walk.TryPrev()) { if (Exists(walk.CurrentPath)) { walk.Next(); break; } }
            
            // Now create directories
            bool WasSuccessful;
            // Creates each missing directory from the shallowest to the deepest; a parent must
            // exist before its child can be created.
            do
            {
                // walk.CurrentPath comes from the prefixed full path, so long paths work here.
                WasSuccessful = Win32API.CreateDirectoryW(walk.CurrentPath, IntPtr.Zero);
                if (!WasSuccessful)
                {
                    int error = Marshal.GetLastWin32Error();
                    Exception ex = new Exception("CreateDirectory failed.", new Win32Exception(error));
                    ex.Data.Add("Path", Path);
                    ex.Data.Add("CurrentPath", walk.CurrentPath);
                    throw ex;
                }
            } while (walk.TryNext()) ;
        }
        
        /// <summary>
        /// Gets the entries contained in a directory.
        /// </summary>
        /// <param name="Path">Path to directory to get entries from.</param>
        /// <returns>Entries in directory.</returns>
        public static string[] GetFileSystemEntries(string Path)
        {
            // Get all files and directories directly contained in directory
            string[] files = Directory.GetFiles(Path);
            // Uses System.IO.Directory, so this listing does not get the long-path handling used
            // elsewhere in this class.
            string[] dirs = Directory.GetDirectories(Path);

            // Build a full list of entries from the path lists
            int requiredSpaceForDirs = dirs.Length;
            // Directories come first in the result, followed by files, each group in the order the
            // framework returned.
            Array.Resize(ref dirs, dirs.Length + files.Length);
            files.CopyTo(dirs, requiredSpaceForDirs);
            
            // Return the entries list
            return dirs;
        }

        /// <summary>
        /// Returns the names of subdirectories in the specified directory.
        /// </summary>
        /// <param name="Path">Directory to enumerate.</param>
        /// <returns>Array of directory names.</returns>
        public static string[] GetDirectories(string Path)
        {
            // Thin pass-through to System.IO.Directory without long-path preprocessing.
            return Directory.GetDirectories(Path);
        }

        /// <summary>
        /// Returns the names of subdirectories (including their paths) that match the specified search pattern
        /// in the specified directory.
        /// </summary>
        /// <param name="Path">The relative or absolute path to the directory to search. The string is not case-sensitive.</param>
        /// <param name="SearchPattern"> 
        /// The search string to match against the names of subdirectories in path. 
        /// This parameter can contain a combination of valid literal and wildcard characters (see Remarks),
        /// but doesn't support regular expressions. 
        /// </param>
        /// <returns>Array of directory names.</returns>
        public static string[] GetDirectories(string Path, string SearchPattern)
        {
            return Directory.GetDirectories(Path, SearchPattern);
        }

        /// <summary>
        /// Returns the names of subdirectories (including their paths) that match the specified search pattern
        /// in the specified directory, and optionally searches subdirectories.
        /// </summary>
        /// <param name="Path">The relative or absolute path to the directory to search. The string is not case-sensitive.</param>
        /// <param name="SearchPattern"> 
        /// The search string to match against the names of subdirectories in path. 
        /// This parameter can contain a combination of valid literal and wildcard characters (see Remarks),
        /// but doesn't support regular expressions. 
        /// </param>
        /// <param name="SearchOption">
        /// One of the System.IO.SearchOption values that specifies whether the search operation should include 
        /// only the current directory or all subdirectories.
        /// The default value is TopDirectoryOnly.
        /// </param>
        /// <returns>Array of directory names.</returns>
        public static string[] GetDirectories(string Path, string SearchPattern, SearchOption SearchOption)
        {
            return Directory.GetDirectories(Path, SearchPattern, SearchOption);
        }

        /// <summary>
        /// Returns the names of files in the specified directory.
        /// </summary>
        /// <param name="Path">Directory to enumerate.</param>
        /// <returns>Array of file names.</returns>
        public static string[] GetFiles(string Path)
        {
            return Directory.GetFiles(Path);
        }

        /// <summary>
        /// Returns the names of files (including their paths) that match the specified search pattern
        /// in the specified directory.
        /// </summary>
        /// <param name="Path">The relative or absolute path to the directory to search. 
        /// This string is not case-sensitive.</param>
        /// <param name="SearchPattern">
        /// The search string to match against the names of files in path. 
        /// This parameter can contain a combination of valid literal path and wildcard (* and ?) characters, 
        /// but doesn't support regular expressions.
        /// </param>
        /// <returns>Array of file names.</returns>
        public static string[] GetFiles(string Path, string SearchPattern)
        {
            return Directory.GetFiles(Path, SearchPattern);
        }

        /// <summary>
        /// Returns the names of files (including their paths) that match the specified search pattern
        /// in the specified directory, using a value to determine whether to search subdirectories.
        /// </summary>
        /// <param name="Path">The relative or absolute path to the directory to search. 
        /// This string is not case-sensitive.</param>
        /// <param name="SearchPattern">
        /// The search string to match against the names of files in path. 
        /// This parameter can contain a combination of valid literal path and wildcard (* and ?) characters, 
        /// but doesn't support regular expressions.
        /// </param>
        /// <param name="SearchOption">
        /// One of the System.IO.SearchOption values that specifies whether the search operation should include
        /// only the current directory or all subdirectories.</param>
        /// <returns>Array of file names.</returns>
        public static string[] GetFiles(string Path, string SearchPattern, SearchOption SearchOption)
        {
            return Directory.GetFiles(Path, SearchPattern, SearchOption);
        }
                
        /// <summary>
        /// Deletes an empty directory from a specified path.
        /// </summary>
        /// <param name="Path">The name of the empty directory to remove. This directory must be writable or empty.</param>
        public static void Delete(string Path)
        {
            // Non-recursive delete only succeeds for an empty directory; otherwise
            // RemoveDirectoryW fails and an exception is thrown.
            Delete(Path, false);
        }

        /// <summary>
        /// Deletes the specified directory and, if indicated, any subdirectories and files in the directory.
        /// </summary>
        /// <param name="Path">The name of the directory to remove.</param>
        /// <param name="Recursive">true to remove directories, subdirectories, and files in path; otherwise, false.</param>
        public static void Delete(string Path, bool Recursive)
        {
            // Children are removed depth-first so each directory is empty by the time
            // DeleteInternal removes it.
            if (Recursive)
            {
                try
                {
                    // Listing uses System.IO.Directory; deletion uses the Win32 helpers.
                    foreach (string dir in Directory.GetDirectories(Path))
                    {
                        // Junctions and directory links are removed themselves, not their targets.
                        if ((File.GetAttributes(dir) & FileAttributes.ReparsePoint) != 0) DeleteInternal(dir);
                        else Delete(dir, true);
                    }
                    foreach (string file in Directory.GetFiles(Path)) Win32File.Delete(file);
                    // A directory that has vanished part-way ends the recursive delete without
                    // error, because DirectoryNotFoundException is swallowed below.
                    DeleteInternal(Path);
                }
                catch (DirectoryNotFoundException) { }  // Yes, this is the intention here.
            }
            else DeleteInternal(Path);
        }

        /// <summary>
        /// Removes exactly one empty directory via the prefixed path and throws with both path
        /// forms on failure.
        /// </summary>
        private static void DeleteInternal(string Path)
        {
            string PreprocessedPath = PreprocessDirectoryName(Path);
            
            bool WasSuccessful =
                Win32API.RemoveDirectoryW(PreprocessedPath);

            if (!WasSuccessful)
            {
                int error = Marshal.GetLastWin32Error();
                Exception ex = new Exception("RemoveDirectory failed.", new Win32Exception(error));
                ex.Data.Add("Path", Path);
                ex.Data.Add("PreprocessedPath", PreprocessedPath);
                throw ex;
            }
        }

        /// <summary>
        /// Gets the current working directory of the application.
        /// </summary>
        /// <returns>The path of the current working directory</returns>
        public static string GetCurrentDirectory()
        {
            // Call for required buffer length
            uint lengthBuffer = Win32API.GetCurrentDirectoryW(0, null);
            // The first call asks for the needed length, terminator included; the second call
            // fills a buffer of that size.
            StringBuilder buffer;

            if (lengthBuffer != 0)
            {
                // Allocate required buffer length
                uint requiredBufferLength = lengthBuffer;
                // The buffer is sized to the length the first call reported.
                buffer = new StringBuilder((int)requiredBufferLength);

                // Call for actual value
                lengthBuffer = Win32API.GetCurrentDirectoryW(requiredBufferLength, buffer);
                // A zero here means failure; a value at or above the buffer size would mean the
                // directory changed in between, which is not told apart.
                if (lengthBuffer != 0)
                {
                    // Return result
                    // Cannot guarantee long path format here... convert to long free
                    return GetLongPathName(buffer.ToString());
                }
                // See error code
                else
                {
                    // The error is read before building the exception so nothing else can
                    // overwrite the last-error value.
                    int error = Marshal.GetLastWin32Error();
                    Exception ex2 = new Exception("GetCurrentDirectory failed.", new Win32Exception(error));
                    ex2.Data.Add("BufferLength", requiredBufferLength);
                    throw ex2;
                }
            }
            else
            {
                // The first length query failed, so no buffer was allocated.
                int error = Marshal.GetLastWin32Error();
                Exception ex = new Exception("GetCurrentDirectory failed during buffer-length detection.", 
                    new Win32Exception(error));
                throw ex;
            }
        }

        /// <summary>
        /// Sets the application's current working directory.
        /// </summary>
        /// <param name="Path">The path to which the current working directory is set. 
        /// The string is not case-sensitive.</param>
        public static void SetCurrentDirectory(string Path)
        {
            // Get short (non-)qualified path, because long qualified path cannot be used.
            string ShortPath = GetShortPathName(Path);
            
            // Passed the short name, which keeps typical long paths short enough for this call.
            bool WasSuccessful =
                Win32API.SetCurrentDirectoryW(ShortPath);

            if (!WasSuccessful)
            {
                // Both the caller's path and the short form are attached so the failing input can
                // be traced.
                int errcode = Marshal.GetLastWin32Error();
                Exception ex = new Exception("SetCurrentDirectory failed.",
                    new Win32Exception(errcode));
                ex.Data.Add("Path", Path);
                ex.Data.Add("PreprocessedPath", ShortPath);
                throw ex;
            }
        }

        /// <summary>
        /// Retrieves the W32-short path for the specified directory.
        /// A 8.3-directory name follows MSDOS short directory names.
        /// </summary>
        /// <param name="LongPath">The path string.</param>
        /// <returns>A path string that is the 8.3/short path of the specified path.</returns>
        public static string GetShortPathName(string LongPath)
        {
            // Preprocess path
            string PreprocessedPath = PreprocessDirectoryName(LongPath);

            // Call for length information
            uint length = Win32API.GetShortPathNameW(PreprocessedPath, null, 0);

            // Same two-call pattern: a zero length means failure, otherwise it is the buffer size
            // needed.
            if (length != 0)
            {
                // Prepare buffer
                uint bufferlen = length;
                // The buffer length includes the terminating null, as reported by the first call.
                StringBuilder buffer = new StringBuilder((int)bufferlen);

                // Call for actual result
                length = Win32API.GetShortPathNameW(PreprocessedPath, buffer, bufferlen);

                // Evaluate result
                if (length != 0) return buffer.ToString();
                else
                {
                    // The result keeps the \\?\ prefix added by preprocessing; it is not passed
                    // through PostprocessDirectoryName.
                    int errcode = Marshal.GetLastWin32Error();
                    Exception ex = new Exception("GetShortPathName failed.", 
                        new Win32Exception(errcode));
                    ex.Data.Add("LongPath", LongPath);
                    ex.Data.Add("PreprocessedPath", PreprocessedPath);
                    throw ex;
                }
            }
            else
            {
                int errcode = Marshal.GetLastWin32Error();
                Exception ex = new Exception("GetShortPathName failed during buffer-length detection.",
                    new Win32Exception(errcode));
                ex.Data.Add("LongPath", LongPath);
                ex.Data.Add("PreprocessedPath", PreprocessedPath);
                throw ex;
            }
        }

        /// <summary>
        /// Retrieves the W32-long path for the specified directory.
        /// A 8.3-directory name follows MSDOS short directory names.
        /// </summary>
        /// <param name="ShortPath">The path string.</param>
        /// <returns>	
        /// A path string that is the long path of the specified short path.
        /// </returns>
        public static string GetLongPathName(string ShortPath)
        {
            // Call for length information
            uint length = Win32API.GetLongPathNameW(ShortPath, null, 0);

            // Unlike GetShortPathName, the input is passed unchanged without adding the long-path
            // prefix.
            if (length != 0)
            {
                // Prepare buffer
                uint bufferlen = length;
                // The buffer length includes the terminating null, as reported by the first call.
                StringBuilder buffer = new StringBuilder((int)bufferlen);

                // Call for actual result
                length = Win32API.GetLongPathNameW(ShortPath, buffer, bufferlen);

                // Evaluate result
                if (length != 0) return PostprocessDirectoryName(buffer.ToString());
                else
                {
                    // The error is read first so no later call can replace the last-error value.
                    int errcode = Marshal.GetLastWin32Error();
                    Exception ex = new Exception("GetLongPathName failed.",
                        new Win32Exception(errcode));
                    ex.Data.Add("ShortPath", ShortPath);
                    throw ex;
                }
            }
            else
            {
                // The length query failed, for example when the path does not exist.
                int errcode = Marshal.GetLastWin32Error();
                Exception ex = new Exception("GetLongPathName failed during buffer-length detection.",
                    new Win32Exception(errcode));
                ex.Data.Add("ShortPath", ShortPath);
                throw ex;
            }
        }

        /// <summary>
        /// Determines whether the specified path starts with the long path prefix.
        /// </summary>
        /// <param name="Path">Path to evaluate.</param>
        /// <returns>True, if path starts with the long path prefix (\\?\).</returns>
        public static bool IsPrefixedLongPath(string Path)
        {
            // Null simply counts as "not prefixed" instead of throwing.
            if (Path == null) return false;
            else return Path.StartsWith(Win32Directory.LongPathPrefix);
        }

        /// <summary>
        /// Shared split and trim arrays, kept static so calls do not allocate them each time.
        /// </summary>
        private static char[] DotCharArray = new char[] { '.' };
        private static char[] BackslashCharArray = new char[] { System.IO.Path.DirectorySeparatorChar };

        /// <summary>
        /// Walks a path one segment at a time, exposing the prefix up to the current segment.
        /// _FirstIndex is the shallowest segment that may be created or checked on its own, so
        /// roots and server names are never offered.
        /// </summary>
        internal class PathWalker
        {
            public readonly string OriginalPath;

            int _FirstIndex, _LastIndex, _CurrentIndex;
            string[] _PathParts;
            StringBuilder _CurrentPath;

            /// <summary>
            /// Cached string for CurrentPath; every move sets it back to null so it is rebuilt once
            /// on next access.
            /// </summary>
            string _CurrentPathPrecounted = null;
            /// <summary>
            /// Initial builder capacity, so rebuilding never exceeds the original length.
            /// </summary>
            int _RequiredCapacity;

            /// <summary>
            /// Initializes a walker to a specified path.
            /// </summary>
            /// <param name="Path">Path to walk in.</param>
            /// <param name="InitializeToFirstSegment">True, to initialize walk position to 
            /// the first path segment. Else, the last one is selected.</param>
            internal PathWalker(string Path, bool InitializeToFirstSegment)
            {
                OriginalPath = Path;
                _PathParts = Path.Split(Win32Directory.BackslashCharArray);

                if (Path.StartsWith(Win32Directory.LongPathPrefix))
                {
                    // For \\?\UNC\server\share\x, index 6 is the first part after the share
                    // (parts: "", "", "?", "UNC", server, share, ...).
                    if (Path.StartsWith(Win32Directory.LongPathPrefix + @"UNC\")) _FirstIndex = 6;
                    else _FirstIndex = 4;
                }
                else
                {
                    // Unprefixed UNC path \\server\share\x: parts are "", "", server, share, so
                    // index 4 is the first folder under the share.
                    if (Path.StartsWith(@"\\")) _FirstIndex = 4;
                    else
                    {
                        // Absolute path?
                        if (Path[1] == System.IO.Path.VolumeSeparatorChar)
                        {
                            // For C:\a, index 0 is the drive, so index 1 is the first folder. A
                            // path shorter than 2 characters throws IndexOutOfRangeException here.
                            _FirstIndex = 1;
                        }
                        else // Is relative...
                        {
                            // A leading empty part means the path starts with a single backslash;
                            // it is skipped.
                            if (_PathParts[0] == string.Empty) _FirstIndex = 1; else _FirstIndex = 0;
                        }
                    }
                }

                // Rejects paths made only of a root, such as a bare drive or share.
                if (_FirstIndex > _PathParts.Length - 1) throw new Exception("Invalid path " + OriginalPath);

                _LastIndex = _PathParts.Length - 1;
                
                // MS Windows doesn't like dirs ending in backslash
                if (_PathParts[_LastIndex] == "")
                {
                    // A trailing backslash produces an empty final part; it is dropped both from
                    // the segment range and from OriginalPath, so Last() yields the path without
                    // it.
                    _LastIndex--;
                    OriginalPath = OriginalPath.Substring(0, OriginalPath.Length - 1);
                }

                // Rechecked after trimming, so "C:\" alone is rejected too.
                if (_FirstIndex > _LastIndex) throw new Exception("Invalid path " + OriginalPath);

                // Original length is the upper bound for any prefix the walker builds.
                _RequiredCapacity = Path.Length;

                // Initialize & determine 
                if (InitializeToFirstSegment) First();
            }

            public string CurrentPath
            {
                get
                {
                    if (_CurrentPathPrecounted == null)
                        _CurrentPathPrecounted = _CurrentPath.ToString();
                    return _CurrentPathPrecounted;
                }
            }

            /// <summary>
            /// Rebuilds the current path from scratch up to the first usable segment.
            /// </summary>
            internal void First()
            {
                _CurrentIndex = _FirstIndex;
                BuildPath(_FirstIndex);
                _CurrentPathPrecounted = null;
            }

            /// <summary>
            /// Removes the current segment and its separator from the end of the builder. Requires
            /// that the builder ends exactly with that segment, which holds after Last, First or
            /// Next.
            /// </summary>
            internal void Prev()
            {
                if (_CurrentIndex <= _FirstIndex)
                    throw new IndexOutOfRangeException("Cannot walk path prior to first segment.");
                // Example: at C:\a\b with segment "b", 2 characters are removed, leaving C:\a.
                _CurrentPath.Remove(_CurrentPath.Length - _PathParts[_CurrentIndex].Length - 1,
                    _PathParts[_CurrentIndex].Length + 1);
                _CurrentIndex--;
                _CurrentPathPrecounted = null;
            }

            internal bool TryPrev()
            {
                if (_CurrentIndex <= _FirstIndex) return false;
                else
                {
                    Prev(); return true;
                }
            }

            /// <summary>
            /// Appends one separator and the following segment; throws if already at the last
            /// segment.
            /// </summary>
            internal void Next()
            {
                if (_CurrentIndex >= _LastIndex)
                    throw new IndexOutOfRangeException("Cannot walk path beyond last segment.");
                _CurrentPath.Append(System.IO.Path.DirectorySeparatorChar);
                _CurrentPath.Append(_PathParts[++_CurrentIndex]);
                _CurrentPathPrecounted = null;
            }

            internal bool TryNext()
            {
                if (_CurrentIndex >= _LastIndex) return false;
                else
                {
                    Next(); return true;
                }
            }

            /// <summary>
            /// Starts from OriginalPath without rebuilding, so Prev relies on it being the parts
            /// joined by backslashes with no trailing separator.
            /// </summary>
            internal void Last()
            {
                _CurrentIndex = _LastIndex;
                _CurrentPath = new StringBuilder(OriginalPath);
                _CurrentPathPrecounted = null;
            }

            private void BuildPath(int LastPartToInclude)
            {
                // Always includes everything before _FirstIndex, such as prefix and root, so the
                // current path is absolute.
                _CurrentPath = new StringBuilder(_PathParts[0], _RequiredCapacity);
                for (int index = 1; index <= LastPartToInclude; index++)
                {
                    _CurrentPath.Append(System.IO.Path.DirectorySeparatorChar);
                    _CurrentPath.Append(_PathParts[index]);
                }
            }

            public bool IsFirst { get { return _CurrentIndex == _FirstIndex; } }
            public bool IsLast { get { return _CurrentIndex == _LastIndex; } }
        }
    }
}
