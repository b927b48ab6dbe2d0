/*
 * String helpers for file names. They split off or drop the extension at the last dot, find a free
 * "name (n).ext" path by probing the disk, and strip or replace characters listed by
 * Path.GetInvalidFileNameChars. Null or empty input is mostly handed back unchanged rather than
 * rejected.
 */
using System;
using System.IO;
using System.Text;

namespace Evrania.Services.Outlook.Extension.Common
{
    public class FileUtils
    {
        /// <summary>
        /// Returns the text from the last dot onward in lower case: "Report.TXT" gives ".txt", no
        /// dot gives an empty string, and null or empty is returned as is.
        /// </summary>
        public static string GetSafeFilenameExtension(string filename)
        {
            if (!string.IsNullOrEmpty(filename))
            {
                int lastDot = filename.LastIndexOf('.');
                if (lastDot > -1)
                {
                    return filename.Substring(lastDot).ToLower();
                }

                return string.Empty;
            }

            return filename;
        }

        /// <summary>
        /// "archive.tar.gz" gives "archive.tar", ".hidden" (dot at index 0) gives an empty string,
        /// and a name without a dot comes back unchanged.
        /// </summary>
        public static string GetSafeFilenameWithoutExtension(string filename)
        {
            if (!string.IsNullOrEmpty(filename))
            {
                int lastDot = filename.LastIndexOf('.');
                if (lastDot == 0)
                {
                    return string.Empty;
                }
                if (lastDot > 0)
                {
                    return filename.Substring(0, lastDot);
                }
            }

            return filename;
        }

        /// <summary>
        /// Numbering always starts at (1), even when the given path is free. "C:\docs\a.txt" tries
        /// "a (1).txt", then "a (2).txt" and so on, and returns the first path that does not exist.
        /// An empty name part, or a root path for which GetDirectoryName returns null, returns the
        /// input unchanged.
        /// </summary>
        public static string GetNextAvailableFilename(string pathWithFilename)
        {
            if (string.IsNullOrEmpty(pathWithFilename))
            {
                return string.Empty;
            }

            string path = Path.GetDirectoryName(pathWithFilename);
            string filename = Path.GetFileNameWithoutExtension(pathWithFilename);
            string extension = Path.GetExtension(pathWithFilename);

            if (string.IsNullOrEmpty(filename) || path == null)
            {
                return pathWithFilename;
            }

            int attempt = 0;
            string newFilename;

            do
            {
                newFilename = string.Format("{0} ({1})", filename, ++attempt);
                if (!string.IsNullOrEmpty(extension))
                {
                    // Joining a single value adds no separator, so this just appends the extension
                    // with its leading dot.
                    newFilename += string.Join(".", extension);
                }
            }
            while (File.Exists(Path.Combine(path, newFilename)) && attempt < int.MaxValue);

            return Path.Combine(path, newFilename);
        }

        public static string SafeFileName(string filename)
        {
            return SafeFileName(filename, string.Empty);
        }

        public static string SafeFileName(string filename, string replace)
        {
            return SafeString(filename, Path.GetInvalidFileNameChars(), replace);
        }

        /// <summary>
        /// Copies everything before the first invalid character in one block, then walks the rest
        /// one character at a time. Each invalid character becomes replace, or is dropped when
        /// replace is null. For "a:b?c", "_" gives "a_b_c" and the empty default gives "abc".
        /// </summary>
        private static string SafeString(string value, char[] invalid, string replace)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            int index = value.IndexOfAny(invalid);
            if (index < 0)
            {
                return value;
            }

            int invalidLength = value.Length;

            StringBuilder output = new StringBuilder(invalidLength);

            if (index > 0)
            {
                output.Append(value, 0, index);
            }

            if (replace != null)
            {
                output.Append(replace);
            }

            for (int i = index + 1; i < invalidLength; i++)
            {
                var c = value[i];
                if (ContainsValue(invalid, c))
                {
                    if (replace != null)
                    {
                        output.Append(replace);
                    }
                }
                else
                {
                    output.Append(c);
                }
            }

            return output.ToString();
        }

        /// <summary>
        /// Linear scan using the default equality comparer for T; a null array yields false.
        /// </summary>
        public static bool ContainsValue<T>(T[] array, T value)
        {
            if (array != null)
            {
                var comparer = System.Collections.Generic.EqualityComparer<T>.Default;
                int count = array.Length;
                for (int i = 0; i < count; i++)
                {
                    if (comparer.Equals(array[i], value))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
