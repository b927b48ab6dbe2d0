/*
 * Gets the shell's icon for a file extension through SHGetFileInfo and caches it per extension in
 * one dictionary for each size. Repeat lookups return the same cached Icon, and Dispose releases
 * every cached icon.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;

namespace Evrania.Services.Outlook.Extension.WindowsApi
{
	[SuppressUnmanagedCodeSecurity]
	public sealed class WindowsShellIcons : IDisposable
	{
		public enum IconSize
		{
			Small,
			Large
		}

		public struct SHFILEINFO
		{
			public IntPtr hIcon;

			public IntPtr iIcon;

			public uint dwAttributes;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}

		/// <summary>
		/// The flags are ORed per call: small is 256|16|1 = 273 and large is 256|16|0 = 272.
		/// </summary>
		private const uint SHGFI_ICON = 256u;

		private const uint SHGFI_LARGEICON = 0u;

		private const uint SHGFI_SMALLICON = 1u;

		private const uint SHGFI_USEFILEATTRIBUTES = 16u;

		/// <summary>
		/// Keys are dotted extensions and use the default case-sensitive comparer, so ".PDF" and
		/// ".pdf" are cached separately.
		/// </summary>
		private readonly Dictionary<string, Icon> smallIconList;

		private readonly Dictionary<string, Icon> largeIconList;

		[DllImport("shell32.dll", EntryPoint = "SHGetFileInfo")]
		private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

		public WindowsShellIcons()
		{
			smallIconList = new Dictionary<string, Icon>();
			largeIconList = new Dictionary<string, Icon>();
		}

		public Icon GetIcon(string extension, IconSize iconSize)
		{
			// "pdf" becomes ".pdf", while "a.pdf" is kept whole because it already contains a dot.
			if (!extension.Contains("."))
			{
				extension = "." + extension;
			}
			if (iconSize == IconSize.Small)
			{
				if (smallIconList.ContainsKey(extension))
				{
					return smallIconList[extension];
				}
				SHFILEINFO smallIconInfo = default(SHFILEINFO);
				// With USEFILEATTRIBUTES the shell answers from the extension alone, so no file
				// with that name has to exist.
				IntPtr smallIconLookup = SHGetFileInfo(extension, 0u, ref smallIconInfo, (uint)Marshal.SizeOf(smallIconInfo), SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | SHGFI_SMALLICON);
				// On failure nothing is cached, so a later call for the same extension asks the
				// shell again.
				if (smallIconLookup == IntPtr.Zero)
				{
					return null;
				}
				// Every caller gets this same instance, and Dispose disposes it while it is still
				// cached.
				Icon result = Icon.FromHandle(smallIconInfo.hIcon);
				smallIconList.Add(extension, result);
				return result;
			}
			if (largeIconList.ContainsKey(extension))
			{
				return largeIconList[extension];
			}
			SHFILEINFO largeIconInfo = default(SHFILEINFO);
			// Same as the small path, but with SHGFI_LARGEICON and the large cache.
			IntPtr largeIconLookup = SHGetFileInfo(extension, 0u, ref largeIconInfo, (uint)Marshal.SizeOf(largeIconInfo), SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | SHGFI_LARGEICON);
			if (largeIconLookup == IntPtr.Zero)
			{
				return null;
			}
			Icon icon = Icon.FromHandle(largeIconInfo.hIcon);
			largeIconList.Add(extension, icon);
			return icon;
		}

		public void Dispose()
		{
			if (smallIconList != null)
			{
				foreach (KeyValuePair<string, Icon> smallIcon in smallIconList)
				{
					smallIcon.Value.Dispose();
				}
			}
			if (largeIconList == null)
			{
				return;
			}
			foreach (KeyValuePair<string, Icon> largeIcon in largeIconList)
			{
				largeIcon.Value.Dispose();
			}
		}
	}
}
