/*
 * Resolves assemblies by simple name for the current application domain. The static constructor
 * hooks AssemblyResolve and ReflectionOnlyAssemblyResolve once, so failed normal loads in the
 * domain reach LoadByName. LoadByName reuses an assembly already loaded under that name; otherwise
 * GetPath probes folders in a fixed order and Assembly.LoadFrom loads the file found. A failure is
 * wrapped together with the paths tried.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Web;

namespace Evrania.Services.Common
{
	public static class AssemblyLoader
	{
		#region Static constructor and fields

		private const string SharedFolderName = "Shared";
		private static bool _initialised;

		/// <summary>
		/// Both flags are set false in the static constructor and nothing else assigns them, so
		/// GetPath never runs the shared-folder or parent-folder searches.
		/// </summary>
		private readonly static bool SearchSharedFolders;
		private readonly static bool SearchParentFolder;

		static AssemblyLoader()
		{
			SearchSharedFolders = false;
			SearchParentFolder = false;
			InitializeResolvers();
		}
		#endregion

		#region Public methods

		[Obsolete("Not needed. Call automatically from the class constructor")]
		public static void InitializeResolvers()
		{
			// The flag keeps the handlers from being added twice. Because the static constructor
			// already calls this method, later calls do nothing.
			if (!_initialised)
			{
				AppDomain current = AppDomain.CurrentDomain;
				current.AssemblyResolve += AssemblyResolve;
				current.ReflectionOnlyAssemblyResolve += ReflectionOnlyAssemblyResolve;
				_initialised = true;
			}
		}
		#endregion

		#region Private methods

		private static Assembly AssemblyResolve(object sender, ResolveEventArgs args)
		{
			string name = args.Name;
			int i = name.IndexOf(',');
			string sname = i != -1 ? name.Substring(0, i).Trim() : name;
			Assembly asm = null;
			try
			{
				asm = LoadByName(sname);
			}
			catch (Exception)
			{
			}
			return asm;
		}

		private static Assembly ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
		{
			return Assembly.ReflectionOnlyLoad(args.Name);
		}

		private static string FindSharedLibrary(string assemblyFileName)
		{
			// Look for a "Shared" folder in the base directory and each of its parents.
			DirectoryInfo current = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			// Walks upward from the base directory and returns the first Shared subfolder that
			// holds the file, so the nearest ancestor wins. Returns null once the root has been
			// passed with no match.
			while (current != null)
			{
				string candidateSharedFolder = Path.Combine(current.FullName, SharedFolderName);
				if (Directory.Exists(candidateSharedFolder))
				{
					string candidatePath = Path.Combine(candidateSharedFolder, assemblyFileName);

					if (File.Exists(candidatePath))
					{
						return candidatePath;
					}
				}
				current = current.Parent;
			}
			return null;
		}

		private static string FindInParentFolder(string assemblyName)
		{
			// Look for the assembly in the parent folder of the base directory.
			DirectoryInfo current = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			if (current.Parent != null)
			{
				string candidatePath = Path.Combine(current.Parent.FullName, assemblyName);

				if (!File.Exists(candidatePath))
				{
					return null;
				}
				return candidatePath;
			}
			else
			{
				return null;
			}
		}

		private static string GetPath(string name, out string [] pathCandidates)
		{
			string fn = name;
			// A name without .dll or .exe gets .dll appended: "Foo" probes for "Foo.dll", while
			// "Tool.exe" is kept as it is.
			if (!fn.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) && !fn.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
			{
				fn += ".dll";
			}

			List<string> candidates = new List<string>();
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fn);

			// Probe order is the base directory, then the entry assembly's folder, then this
			// assembly's CodeBase folder, then the optional searches. Each step runs only while
			// the current path does not exist. candidates records the paths tried after the base
			// directory.
			if (path == null || !File.Exists(path))
			{
				Assembly asm = Assembly.GetEntryAssembly();

				if (asm != null)
				{
					string dir = Path.GetDirectoryName(asm.Location);
					path = Path.Combine(dir, fn);
					candidates.Add(path);
				}
			}

			if (path == null || !File.Exists(path))
			{
				Uri uri = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
				if (uri.IsFile)
				{
					// CodeBase is a URI, so its path is URL-decoded (for example %20 back to a
					// space) before the folder is taken.
					FileInfo fileInfo = new FileInfo(HttpUtility.UrlDecode(uri.AbsolutePath));

					if (fileInfo.Directory != null)
					{
						path = Path.Combine(fileInfo.Directory.FullName, fn);
					}
					candidates.Add(path);
				}
			}

			if (path == null || !File.Exists(path))
			{
				if (SearchSharedFolders)
				{
					path = FindSharedLibrary(fn);
					candidates.Add(path);

				}
				if (path == null && SearchParentFolder)
				{
					path = FindInParentFolder(fn);
					candidates.Add(path);
				}
			}
			
			pathCandidates = candidates.ToArray();

			return path;
		}

		private static Assembly GetFromLoadedAssemblies(string name)
		{
			Assembly asm = null;

			var asms = AppDomain.CurrentDomain.GetAssemblies();

			foreach (var assembly in asms)
			{
				// Simple names are compared case-insensitively, and the first loaded assembly in
				// domain order wins, whatever its version.
				if (String.Compare(assembly.GetName().Name, name, true) == 0)
				{
					asm = assembly;
					break;
				}
			}

			return asm;
		}

		private static bool IsSystemAssembly(string name)
		{
			// mscorlib, System and System.* are never searched on disk. LoadByName returns them
			// only if they are already loaded, and null otherwise.
			return (name != null) && 
				(String.Equals("mscorlib", name, StringComparison.OrdinalIgnoreCase) || 
				String.Equals("System", name, StringComparison.OrdinalIgnoreCase) || 
				name.StartsWith("System.", StringComparison.OrdinalIgnoreCase) );
		}

		public static Assembly ReflectionOnlyLoadAssembly(string name)
		{
			Assembly asm;
			string path;
			if (File.Exists(name))
			{
				path = name;
			}
			else
			{
				string [] pathCandidates;
				path = GetPath(name, out pathCandidates);
			}			
			asm = Assembly.ReflectionOnlyLoadFrom(path);

			return asm;
		}

		#endregion

		#region LoadByName

		public static Assembly LoadByName(string name)
		{
			return LoadByName(name, false, false);
		}

		public static Assembly LoadByName(string name, bool loadDependants)
		{
			return LoadByName(name, loadDependants, false);
		}

		private static string GetShortAssemblyName(string name)
		{
			int i = name.IndexOf(',');

			if (i != -1)
			{
				return name.Substring(0, i);
			}
			else
			{
				return name;
			}
		}

		private static Assembly LoadByName(string name, bool loadDependants, bool isDependant)
		{
			name = GetShortAssemblyName(name);

			if (IsSystemAssembly(name))
			{
				return GetFromLoadedAssemblies(name);
			}

			Assembly asm = GetFromLoadedAssemblies(name);
			Exception ex = null;
			string[] pathCandidates = null;

			if (asm == null)
			{
				try
				{
					// pathCandidates is filled before LoadFrom runs, so a failed load reports the
					// probed paths. It stays null only if GetPath itself threw. A null path makes
					// LoadFrom throw, which is caught here as well.
					string path = GetPath(name, out pathCandidates);
					asm = Assembly.LoadFrom(path);
				}
				catch (Exception x)
				{
					ex = x;
				}
			}

			if (asm == null && ex != null)
			{
				throw new ApplicationException("could not load assembly " + name + (pathCandidates == null ? " (not found on any path)" : 
					(" from [" + String.Join(", ", pathCandidates) + "]")), ex);
			}

			// Referenced assemblies are loaded one level deep, since loadDependants is false for
			// them. Each failure is ignored, so a missing reference does not fail the main load.
			if (loadDependants && asm != null)
			{
				var names = asm.GetReferencedAssemblies();

				foreach (var assemblyName in names)
				{
					try
					{
						LoadByName(assemblyName.Name, false, true);
					}
					catch (Exception)
					{
					}
				}
			}

			return asm;
		}
		#endregion
	}
}
