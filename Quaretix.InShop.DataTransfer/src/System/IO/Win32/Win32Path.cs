/*
 * Path string helpers that also accept paths with the long-path prefix. GetFileName, GetExtension
 * and Combine work by scanning characters from the end or checking the ends of the string.
 * GetDirectoryName first normalizes through Win32Directory.PreprocessPath, then measures the root
 * with GetRootLength before cutting at the last separator. Each public method runs non-null input
 * through CheckInvalidPathChars, so a forbidden character raises ArgumentException instead of
 * returning a result.
 */
using System;

namespace System.IO.Win32
{
    public static class Win32Path
    {
        /// <summary>
        /// Returns the file name and extension of the specified path string.
        /// </summary>
        public static string GetFileName(string path)
        {
            if (path != null)
            {
                Win32Path.CheckInvalidPathChars(path);
                int length = path.Length;
                // Walks backward so the last separator or colon wins: "C:\a\b.txt" gives "b.txt"
                // and "C:x" gives "x".
                for (int i = length; --i >= 0; )
                {
                    char ch = path[i];
                    if (ch == Path.DirectorySeparatorChar || ch == Path.AltDirectorySeparatorChar ||
                        ch == Path.VolumeSeparatorChar)
                    {
                        return path.Substring(i + 1, length - i - 1);
                    }
                }
            }
            // Reached for null and for a path without any separator or colon, which is returned
            // whole.
            return path;
        }

        /// <summary>
        /// Combines two path strings.
        /// </summary>
        public static string Combine(string path1, string path2)
        {
            if (path1 == null || path2 == null)
            {
                throw new ArgumentNullException((path1 == null) ? "path1" : "path2");
            }
            CheckInvalidPathChars(path1);
            CheckInvalidPathChars(path2);
            if (path2.Length == 0)
            {
                return path1;
            }
            if (path1.Length == 0)
            {
                return path2;
            }
            // A rooted second part replaces the first: "C:\a" and "\b" give "\b".
            if (Win32Path.IsPathRooted(path2))
            {
                return path2;
            }
            char ch = path1[path1.Length - 1];
            // A separator is added only when path1 does not already end in one or a colon, so "C:"
            // plus "x" gives "C:x".
            if (ch != Path.DirectorySeparatorChar && ch != Path.AltDirectorySeparatorChar && ch != Path.VolumeSeparatorChar)
            {
                return path1 + Path.DirectorySeparatorChar + path2;
            }
            return path1 + path2;
        }

        internal static void CheckInvalidPathChars(string path)
        {
            for (int i = 0; i < path.Length; i++)
            {
                int num = (int)path[i];
                // Rejects any control character below 32 and four further listed code points; the
                // message reports the first offending position.
                if (num == 34 || num == 60 || num == 62 || num == 124 || num < 32)
                {
                    throw new ArgumentException("Path " + path + " has invalid character: " + path[i].ToString() + " at position " + i);
                }
            }
        }

        /// <summary>
        /// Returns a value indicating whether the specified path string contains a root.
        /// </summary>
        public static bool IsPathRooted(string path)
        {
            if (path != null)
            {
                Win32Path.CheckInvalidPathChars(path);
                int length = path.Length;
                // Rooted means a leading slash or backslash, or a colon in the second place, so
                // "C:foo" counts as rooted even though it is drive-relative.
                if ((length >= 1 && (path[0] == Path.DirectorySeparatorChar || path[0] == Path.AltDirectorySeparatorChar)) || (length >= 2 && path[1] == Path.VolumeSeparatorChar))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns path without its file name and extension.
        /// </summary>
        public static string GetDirectoryName(string path)
        {
            if (path != null)
            {
                Win32Path.CheckInvalidPathChars(path);
                bool longPath = Win32Directory.IsPrefixedLongPath(path);
                path = Win32Directory.PreprocessPath(path, true);
                int rootLength = Win32Path.GetRootLength(path);
                // The root alone yields null: "C:\" becomes "\\?\C:\", whose root length of 7
                // equals its length.
                if (path.Length > rootLength)
                {
                    int i = path.Length;
                    if (i == rootLength)
                    {
                        return null;
                    }
                    while (i > rootLength && path[--i] != Path.DirectorySeparatorChar && path[i] != Path.AltDirectorySeparatorChar);
                    if (longPath || !Win32Directory.IsPrefixedLongPath(path)) return path.Substring(0, i);
                    else return path.Substring(Win32Directory.LongPathPrefix.Length, i - Win32Directory.LongPathPrefix.Length);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the root length measured on the original string, so the prefix length 4 is added
        /// back after the prefix is stripped for scanning.
        /// </summary>
        internal static int GetRootLength(string path)
        {
            int pathOffset;
            if (Win32Directory.IsPrefixedLongPath(path))
            {
                pathOffset = Win32Directory.LongPathPrefix.Length;
                path = path.Substring(Win32Directory.LongPathPrefix.Length);
            }
            else
                pathOffset = 0;

            int i = 0;
            int length = path.Length;
            if (length >= 1 && Win32Path.IsDirectorySeparator(path[0]))
            {
                i = 1;
                if (length >= 2 && Win32Path.IsDirectorySeparator(path[1]))
                {
                    i = 2;
                    // Lets the scan pass exactly one separator, covering server and share: for
                    // "\\srv\sh\x" it stops at index 8, giving the root "\\srv\sh".
                    int num = 2;
                    while (i < length && (path[i] != Path.DirectorySeparatorChar
                        && path[i] != Path.AltDirectorySeparatorChar || --num > 0))
                    {
                        i++;
                    }
                }
                return i + pathOffset;
            }
            // Drive form: "C:" gives 2 and "C:\" gives 3. A prefixed UNC form such as
            // "\\?\UNC\srv" matches neither branch and gives 4.
            if (length >= 2 && path[1] == Path.VolumeSeparatorChar)
            {
                i = 2;
                if (length >= 3 && Win32Path.IsDirectorySeparator(path[2]))
                {
                    i++;
                }
            }
            return i + pathOffset;
        }

        internal static bool IsDirectorySeparator(char c)
        {
            return (c == Path.DirectorySeparatorChar || c == Path.AltDirectorySeparatorChar);
        }

        public static string GetFileNameWithoutExtension(string path)
        {
            path = GetFileName(path);
            if (path == null)
            {
                return null;
            }
            int length;
            // Only the last dot counts, so "a.tar.gz" gives "a.tar" and a name without a dot is
            // returned unchanged.
            if ((length = path.LastIndexOf('.')) == -1)
            {
                return path;
            }
            return path.Substring(0, length);
        }

        public static string GetExtension(string path)
        {
            if (path == null)
            {
                return null;
            }
            Win32Path.CheckInvalidPathChars(path);
            int length = path.Length;
            for (int i = length; --i >= 0; )
            {
                char ch = path[i];
                if (ch == '.')
                {
                    // A trailing dot gives an empty string; otherwise the dot is kept, as in
                    // ".txt".
                    if (i != length - 1)
                    {
                        return path.Substring(i, length - i);
                    }
                    return string.Empty;
                }
                else
                {
                    // A separator or colon reached before any dot ends the search, so "dir.x\file"
                    // has no extension.
                    if (ch == Path.DirectorySeparatorChar || ch == Path.AltDirectorySeparatorChar || ch == Path.VolumeSeparatorChar)
                    {
                        break;
                    }
                }
            }
            return string.Empty;
        }
    }
}
