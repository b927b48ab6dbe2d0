/*
 * Reads an assembly's version either from its name or from the file version resource at its
 * location.
 */
using System;
using System.Reflection;
using System.Diagnostics;

namespace System.Reflection
{
	public static class AssemblyExtensions
	{
		public static Version GetProductVersion(this Assembly asm)
		{
			return asm.GetName().Version;
		}

		public static Version GetFileVersion(this Assembly asm)
		{
			var file = FileVersionInfo.GetVersionInfo(asm.Location);
			// Throws if FileVersion is null or not in dotted numeric form.
			return new Version(file.FileVersion);
		}
	}
}
