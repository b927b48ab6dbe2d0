using System;
using System.Collections.Generic;
using System.IO;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Utility class for dealing with text.
	/// </summary>
	public static class TextUtils
	{
		#region Text file utils

		/// <summary>
		/// Creates a text file from an embedded resource.
		/// </summary>
		/// 
		/// <param name="outputFileName">Output file name.</param>
		/// <param name="assembly">Assembly where resource is embedded.</param>
		/// <param name="templateResourceName">Resource name in Assembly.</param>
		/// <param name="parameters">Collection of parameters to replace in the template.</param>
		public static void CreateTextFileFromTemplate(string outputFileName, System.Reflection.Assembly assembly, string templateResourceName, IEnumerable<KeyValuePair<string, string>> parameters)
		{
			// The resource stream is opened before the output file is created, so a missing
			// resource never leaves an empty output file behind.
			if (assembly == null)
				throw new ArgumentNullException("assembly");
			if (string.IsNullOrEmpty(templateResourceName))
				throw new ArgumentNullException("templateResourceName");

			Stream templateStream = assembly.GetManifestResourceStream(templateResourceName);
			if (templateStream == null)
				throw new FileNotFoundException(templateResourceName);

			// The resource stream is closed in finally, so it is released even when the output
			// file cannot be created.
			try
			{
				using (Stream outputStream = new FileStream(outputFileName, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					CreateTextFileFromTemplate(outputStream, templateStream, parameters);
				}
			}
			finally
			{
				templateStream.Close();
			}
		}

		/// <summary>
		/// Creates a text file from a text file template.
		/// </summary>
		/// 
		/// <param name="outputFileName">Output file name.</param>
		/// <param name="templateFileName">Template file name.</param>
		/// <param name="parameters">Collection of parameters to replace in the template.</param>
		public static void CreateTextFileFromTemplate(string outputFileName, string templateFileName, IEnumerable<KeyValuePair<string, string>> parameters)
		{
			// Both files are opened before any line is read; the output file is created or
			// truncated even if the template turns out to be empty.
			using (StreamReader template = new StreamReader(templateFileName))
			{
				using (StreamWriter output = new StreamWriter(outputFileName))
				{
					CreateTextFileFromTemplate(output, template, parameters);
				}
			}
		}

		/// <summary>
		/// Creates a text file from a text file template.
		/// </summary>
		/// 
		/// <param name="outputStream">Output file name.</param>
		/// <param name="templateStream">Template file name.</param>
		/// <param name="parameters">Collection of parameters to replace in the template.</param>
		public static void CreateTextFileFromTemplate(Stream outputStream, Stream templateStream, IEnumerable<KeyValuePair<string, string>> parameters)
		{
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");
			if (templateStream == null)
				throw new ArgumentNullException("templateStream");

			// Disposing these readers and writers also closes the caller's streams, so neither
			// stream can be used after this returns.
			using (StreamReader template = new StreamReader(templateStream))
			{
				using (StreamWriter output = new StreamWriter(outputStream))
				{
					CreateTextFileFromTemplate(output, template, parameters);
				}
			}
		}

		/// <summary>
		/// Creates a text file based off a template.
		/// </summary>
		/// 
		/// <param name="output">Text file to create.</param>
		/// <param name="template">Template to read.</param>
		/// <param name="parameters">Collection of parameters to replace in the template.</param>
		public static void CreateTextFileFromTemplate(TextWriter output, TextReader template, IEnumerable<KeyValuePair<string, string>> parameters)
		{
			// Substitution works line by line, so a key that spans a line break is never matched.
			String line = template.ReadLine();
			while (line != null)
			{
				// A null parameter list copies the template through unchanged.
				if (parameters != null)
				{
					// Replacements run in the order the pairs are given, and each one sees the
					// output of the ones before it. For example, the pairs ("A","B") then
					// ("B","C") turn "A" into "C".
					foreach (KeyValuePair<string, string> kvp in parameters)
						line = line.Replace(kvp.Key, kvp.Value);
				}

				// WriteLine adds the writer's own newline, so the output always ends with a line
				// break even when the template's last line did not.
				output.WriteLine(line);
				line = template.ReadLine();
			}
		}

		/// <summary>
		/// Save a text file.
		/// </summary>
		/// 
		/// <param name="lines">Lines to save.</param>
		/// <param name="outputFile">File to save lines to.</param>
		public static void SaveTextFile(IEnumerable<string> lines, string outputFile)
		{
			if (lines == null)
				throw new ArgumentNullException("lines");

			// Path.GetDirectoryName returns an empty string for a bare file name, and
			// CreateDirectory rejects that, so outputFile needs a directory part.
			Directory.CreateDirectory(Path.GetDirectoryName(outputFile));

			// Passing false for append overwrites any existing file instead of adding to it.
			TextWriter tw = new StreamWriter(outputFile, false);
			try
			{
				foreach (string line in lines)
				{
					tw.WriteLine(line);
				}
			}
			finally
			{
				tw.Close();
			}
		}

		/// <summary>
		/// Load a text file.
		/// </summary>
		/// 
		/// <param name="fileName">File to load.</param>
		/// <param name="startIndex">Starting Lines.</param>
		public static List<string> LoadTextFile(string fileName, int startIndex)
		{
			// An end index of -1 means read to the end of the file.
			return LoadTextFile(fileName, startIndex, -1);
		}

		/// <summary>
		/// Load a text file.
		/// </summary>
		/// 
		/// <param name="fileName">File to load.</param>
		/// <param name="startIndex">Starting Lines.</param>
		/// <param name="endIndex">Last Line.</param>
		public static List<string> LoadTextFile(string fileName, int startIndex, int endIndex)
		{
			using (StreamReader reader = new StreamReader(fileName))
			{
				return LoadTextFile(reader, startIndex, endIndex);
			}
		}

		/// <summary>
		/// Load a text file.
		/// </summary>
		/// 
		/// <param name="stream">Stream to load.</param>
		/// <param name="startIndex">Starting Lines.</param>
		public static List<string> LoadTextFile(Stream stream, int startIndex)
		{
			return LoadTextFile(stream, startIndex, -1);
		}

		/// <summary>
		/// Load a text file.
		/// </summary>
		/// 
		/// <param name="stream">Stream to load.</param>
		/// <param name="startIndex">Starting Lines.</param>
		/// <param name="endIndex">Last Line.</param>
		public static List<string> LoadTextFile(Stream stream, int startIndex, int endIndex)
		{
			using (StreamReader reader = new StreamReader(stream))
			{
				return LoadTextFile(reader, startIndex, endIndex);
			}
		}

		/// <summary>
		/// Load a text file.
		/// </summary>
		/// 
		/// <param name="reader">Reader to load text data from.</param>
		/// <param name="startIndex">Starting Lines.</param>
		public static List<string> LoadTextFile(TextReader reader, int startIndex)
		{
			return LoadTextFile(reader, startIndex, -1);
		}

		/// <summary>
		/// Load a text file.
		/// </summary>
		/// 
		/// <param name="reader">Reader to load text data from.</param>
		/// <param name="startIndex">Starting Lines.</param>
		/// <param name="endIndex">Last Line.</param>
		public static List<string> LoadTextFile(TextReader reader, int startIndex, int endIndex)
		{
			List<string> lines = new List<string>();

			int index = 0;
			string line = reader.ReadLine();
			while (line != null)
			{
				// Both indexes count from zero over raw lines, blank ones included, and the range
				// includes both ends. For example, start 2 and end 4 keep raw lines 2, 3 and 4.
				if (index >= startIndex && (endIndex < 0 || index <= endIndex))
				{
					// Lines are trimmed and blank lines are dropped after the range test, so the
					// result can hold fewer lines than the range covers.
					line = line.Trim();
					if (line.Length > 0)
						lines.Add(line);
				}

				// Reading goes on to the end of the input even after endIndex has passed.
				line = reader.ReadLine();
				index += 1;
			}

			return lines;
		}

		#endregion
	}
}
