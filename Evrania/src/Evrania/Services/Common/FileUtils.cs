/*
 * Static helpers for path strings and files on disk. Path strings can have %NAME% variables
 * expanded, delimiters normalized and invalid characters replaced or dropped. Other helpers test
 * whether a folder is writable, resolve Windows short path names through kernel32, and create
 * nested directories. Files can be moved, archived or deleted, and new names can be built with a
 * timestamp or a free numeric suffix. The only shared state is the regex that ExpandPath creates
 * on its first call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;
using System.Text.RegularExpressions;

namespace Evrania.Services.Common
{
	public class FileUtils
	{
		#region Fields (1) 

		/// <summary>
		/// Created on the first ExpandPath call and reused by every later call.
		/// </summary>
		private static Regex _environmentVariableExpression;

		#endregion Fields

		#region Properties (3) 

		public static string TempFolder
		{
            get { return Path.GetTempPath(); }
		}

        public static string NewTempFile()
        {
            // Only a name is produced and no file is created. The "N" format gives 32 hex digits
            // with no hyphens.
            return Path.Combine(TempFolder, Guid.NewGuid().ToString("N") + ".mcs-temp");
        }

		public static string ExeFolder
		{
			get
			{
				Assembly entry = Assembly.GetExecutingAssembly();
				// When no directory can be taken from the executing assembly's location, the
				// process's current directory is used instead.
				string path = ( entry != null && entry.Location != null ) ? Path.GetDirectoryName(entry.Location) : null;

				if (path == null)
					path = Environment.CurrentDirectory ?? AppDomain.CurrentDomain.BaseDirectory;

				return path;
			}
		}

		[System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true, EntryPoint = "GetShortPathName")]
		[return: MarshalAs(UnmanagedType.U4)]
		static extern uint GetShortPathName(
		   [MarshalAs(UnmanagedType.LPTStr)]
			string lpszLongPath,
		   [MarshalAs(UnmanagedType.LPTStr)]
			StringBuilder lpszShortPath,
		   [MarshalAs(UnmanagedType.U4)]
			uint cchBuffer);

		public static string CommonPrograms32Folder
		{
			get
			{
				// A 64-bit process, or a 32-bit one under WOW64 (which sets
				// PROCESSOR_ARCHITEW6432), takes the x86 folder from CommonProgramFiles(x86). It
				// falls back to the special folder when that variable is unset.
				if (IntPtr.Size == 8
					  || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
				{
					string common32 = Environment.GetEnvironmentVariable("CommonProgramFiles(x86)");

					if (string.IsNullOrEmpty(common32))
						common32 = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);

					return common32;
				}
				else
				{
					return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
				}
			}
		}
		#endregion Properties 

		#region Methods (12) 

		/// <summary>
		/// Expands environment variables in the path.
		/// </summary>
		/// <param name="path">A <see cref="System.String"/> that represents the path to expand.</param>
		/// <returns>A <see cref="System.String"/> with expanded environment variables.</returns>
		public static string ExpandPath(string path)
		{
			if (_environmentVariableExpression == null)
				_environmentVariableExpression = new Regex("%([^%]*)%");

			// Each %name% match is replaced by the evaluator's result, so "%TEMP%\x" becomes
			// TEMP's value followed by "\x".
			return _environmentVariableExpression.Replace(path, EvaluateEnvironmentVariable);
		}

		private static string EvaluateEnvironmentVariable(Match match)
		{
			string variableName = match.Groups[1].Value;

			// An empty "%%" pair has no name, so it is replaced by an empty string.
			if (!string.IsNullOrEmpty(variableName))
				return Environment.GetEnvironmentVariable(variableName);

			return String.Empty;
		}

	    public static string EnsurePath(string path)
	    {
	        // Defaults to a trailing backslash only.
	        return EnsurePath(path, false, true, '\\');
	    }

		/// <summary>
		/// Whitespace is trimmed first, then surplus delimiters, before exactly one delimiter is
		/// added. For example, " a\b\\ " with end only gives "a\b\". With both flags false the path
		/// comes back untrimmed, and null or empty input gives an empty string.
		/// </summary>
		public static string EnsurePath(string path, bool start, bool end, char delimiter)
		{
			if(string.IsNullOrEmpty(path))
				return string.Empty;

			if (start && end)
				return delimiter + path.Trim().Trim(delimiter) + delimiter;

			if (end)
				return path.Trim().TrimEnd(delimiter) + delimiter.ToString();

			if (start)
				return delimiter + path.Trim().TrimStart(delimiter);

			return path;
		}

		public static string SafeFileName(string filename)
		{
			return SafeFileName(filename, String.Empty);
		}
		public static string SafeFileName(string filename, string replace)
		{
			return SafeString(filename, Path.GetInvalidFileNameChars(), replace);
		}

		public static string SafePath(string path)
		{
			return SafePath(path, String.Empty);
		}
		public static string SafePath(string path, string replace)
		{
			return SafeString(path, Path.GetInvalidPathChars(), replace);
		}

		/// <summary>
		/// Finds the first invalid character and returns the input instance itself when there is
		/// none. Otherwise it copies the valid prefix and then walks the rest, putting replace in
		/// place of each invalid character. A null replace drops them, so "a:b" with "_" gives
		/// "a_b".
		/// </summary>
		private static string SafeString(string value, char[] invalid, string replace)
		{
			if (String.IsNullOrEmpty(value))
				return value;

			var index = value.IndexOfAny(invalid);

			if (index < 0)
				return value;

			var len = value.Length;
			var sb = new StringBuilder(len);

			if (index > 0)
				sb.Append(value, 0, index);

			if (replace != null)
				sb.Append(replace);

			for (var i = index + 1; i < len; i++)
			{
				var ch = value[i];

				if (invalid.ContainsValue(ch))
				{
					if (replace != null)
						sb.Append(replace);

					continue;
				}

				sb.Append(ch);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Creates the folder when it is missing, then writes and deletes a GUID-named file. Any
		/// exception on the way gives false.
		/// </summary>
		public static bool IsFolderWritable(string path)
		{
			string testFile;

			if (string.IsNullOrEmpty(path))
				return false;

			try
			{
				if (!Directory.Exists(path))
					Directory.CreateDirectory(path);

				testFile = Path.Combine(path, Guid.NewGuid().ToString());
				StreamWriter sw = new StreamWriter(testFile);
				sw.Write("test write");
				sw.Close();
				sw.Dispose();

				File.Delete(testFile);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static bool ValidateFolder(string path)
		{
			return IsFolderWritable(path);
		}

		/// <summary>
		/// The Win32 call returns the characters copied, the buffer size it needs when the buffer
		/// is too small, or 0 on failure.
		/// </summary>
		private static uint GetShortPathName(string path, ref string shortpath, uint buffer)
		{
		  var sb = new StringBuilder((int)buffer);
		  var result = GetShortPathName(path, sb, buffer);

		  shortpath = sb.ToString().Trim();

		  return result;
		}

		/// <summary>
		/// Gets the actual short path for any long file or folder names.
		/// </summary>
		/// <param name="path">The path.</param>
		public static string GetShortPathName(string path)
		{
			if (!Directory.Exists(path) && !File.Exists(path))
				throw new ArgumentException("path does not exist");

			string shortlong = string.Empty;

			try
			{
			  // The first call uses 256 characters. A larger result is the size needed, so the
			  // call is repeated with that size.
			  uint result = GetShortPathName(path, ref shortlong, 256);

			  if (result == 0)
				throw new ApplicationException("failed to determine short path");

			  if (result > 256)
			  {
				result = GetShortPathName(path, ref shortlong, result);

				if (result == 0)
				  throw new ApplicationException("failed to determine short path");
			  }

			  return shortlong;
			}
			catch (Exception ex)
			{
				// Catches the ApplicationExceptions thrown above too, so every failure reaches the
				// caller wrapped in this outer exception.
				throw new ApplicationException("exception while determining short path", ex);
			}
		}

		public static bool HasShortPathName(string path)
		{
			// Throws for a path that does not exist. A space in the short form counts as having no
			// usable short name.
			string sp = GetShortPathName(path);

			return sp != null && sp.IndexOf(' ') < 0;
		}

		public static string GetMimeType(string fileName)
		{
			return MimeType.GetMimeType(fileName);
		}

		public static string GetMimeTypeFromExtension(string extension)
		{
			return MimeType.GetMimeTypeFromExtension(extension);
		}

		/// <summary>
		/// Takes the first three characters as the drive root, such as "C:\". It then creates each
		/// segment in turn, so "C:\a\b" creates C:\a and then C:\a\b. A path shorter than three
		/// characters makes Substring throw.
		/// </summary>
		public static void EnsureDirectoryExists(string fullPath)
		{
			if (String.IsNullOrEmpty(fullPath))
				throw new ArgumentNullException("fullPath");

			var pathParts = new List<string>();
			var root = fullPath.Substring(0, 3);
			var rest = fullPath.Substring(3);

			pathParts.AddRange(rest.Split(Path.DirectorySeparatorChar));

			var parent = root[root.Length - 1] == Path.DirectorySeparatorChar
							   ? root
							   : root + Path.DirectorySeparatorChar;

			foreach (var part in pathParts)
			{
				parent = Path.Combine(parent, part);

				if (!Directory.Exists(parent))
					Directory.CreateDirectory(parent);
			}
		}

        public static bool ArchiveFile(string fileName)
        {
            return ArchiveFile(fileName, true);
        }

        public static bool ArchiveFile(string fileName, bool overwrite)
        {
            // The archive copy is the same name plus ".bak", and any existing .bak is deleted
            // first by default.
            return RenameFile(fileName, fileName + ".bak", overwrite);
        }

        public static bool RenameFile(string fileName, string newFileName)
        {
            return RenameFile(fileName, newFileName, true);
        }

        /// <summary>
        /// Returns false when the source is missing. With overwrite false and an existing target,
        /// File.Move throws.
        /// </summary>
        public static bool RenameFile(string fileName, string newFileName, bool overwrite)
        {
            if (File.Exists(fileName))
            {
                if (overwrite)
                {
                    DeleteFile(newFileName);
                }

                File.Move(fileName, newFileName);
                 
                return true;
            }

            return false;
        }

		public static bool DeleteFile(string fileName)
		{
			if (File.Exists(fileName))
			{
				File.Delete(fileName);

				return true;
			}

			return false;
		}

		public static string GetFileName(string uri)
		{
			if (uri == null) { return null; }

			// The query is cut before the index is taken, so a separator within it is not counted.
			if (uri.Contains("?"))
				uri = uri.Substring(0, uri.IndexOf("?"));

			int index = uri.LastIndexOf("/", uri.Length, (uri.Length < 8) ? uri.Length : uri.Length - 8);

			if (index == -1)
				index = uri.LastIndexOf("\\", uri.Length, (uri.Length < 8) ? uri.Length : uri.Length - 8);

			uri = (index == -1) ? null : uri.Substring(index + 1);

			return uri;
		}

        public static string AppendDateTimeMark(string fileName)
        {
            var now = DateTime.Now;
            // Builds "-DD.MM.YYYY-hh.mm.ss.f", with the milliseconds unpadded. It goes before the
            // last dot, so "log.txt" becomes "log-DD.MM.YYYY-hh.mm.ss.f.txt", or it is appended
            // when there is no dot.
            var datetime = string.Format("-{0:D2}.{1:D2}.{2:D4}-{3:D2}.{4:D2}.{5:D2}.{6}", now.Day, now.Month, now.Year, now.Hour, now.Minute, now.Second, now.Millisecond);

            var index = fileName.LastIndexOf('.');

            if (index == -1)
            {
                fileName = fileName + datetime;
            }
            else
            {
                fileName = fileName.Substring(0, index) + datetime + fileName.Substring(index);
            }                            

            return fileName;
        }

		/// <summary>
		/// Generate a new filename with an appended incremental index when filename already exists.
		/// </summary>
		/// <param name="pathWithFilename">Fully qualified original filename.</param>
		/// <returns>Fully qualified path to a filename which does not already exist.</returns>
		public static string GetNextAvailableFilename(string pathWithFilename)
		{
			if (string.IsNullOrEmpty(pathWithFilename))
				return String.Empty;

			string folder = Path.GetDirectoryName(pathWithFilename);
			string filename = Path.GetFileNameWithoutExtension(pathWithFilename);
			string extension = Path.GetExtension(pathWithFilename);
			string newFileName;
			int indx = 0;

			// A root path has a null directory name, so the input is returned unchanged.
			if (string.IsNullOrEmpty(filename) || folder == null)
				return pathWithFilename;

			do
			{
				// The suffix always starts at 1, even when the original name is free, so "a.txt"
				// tries "a1.txt", then "a2.txt", and so on. Joining a one-element array yields
				// just the extension, including its dot.
				newFileName = string.Format("{0}{1}", filename, ++indx);

				if (!string.IsNullOrEmpty(extension))
					newFileName += String.Join(".", new[] { extension });
			} while (File.Exists(Path.Combine(folder, newFileName)) && indx < Int32.MaxValue);

			return Path.Combine(folder, newFileName);
		}

		#endregion Methods
	}
}
