/*
 * Reads the Property and Directory tables of a Windows Installer package and writes customized
 * values into a copy of it. The constructor reads MsiBitness from the source package, and that
 * choice steers the 32- or 64-bit folder names and token maps. Every read opens the source path,
 * while StartWrite copies the source to a target path and every later write opens only that copy,
 * so StartWrite must run before WriteProperty, WriteCapabilities or WriteInstallDir. Empty values
 * travel as the literal "NULL" in both directions. The folder-token maps are built on first use
 * and cached in static fields shared by all instances of the same bitness.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Pahvant.MSI;
using Evrania.Services.Windows.Interfaces.Data;

namespace MSW_Customization_Tool
{
	public class MsiDao : IDisposable
	{
		
		
		/// <summary>
		/// Source package; all reads use this path and it is never modified.
		/// </summary>
		private readonly string _msiPath;
		/// <summary>
		/// Copy that receives writes; stays null until StartWrite sets it.
		/// </summary>
		private string _msiTargetPath ;

		private readonly bool _x64BitMsi;

		public MsiDao(string msiPath)
		{
			if (msiPath == null) throw new ArgumentNullException("msiPath");

			_msiPath= msiPath;

			// Only the exact value "x64" selects 64-bit; a missing property (read as null) or any
			// other value leaves the package treated as 32-bit.
			if ("x64" == ReadProperty("MsiBitness")) 
				_x64BitMsi = true;
		}

		#region Msi properties

		public bool Is64BitMsi
		{
			get
			{
				return _x64BitMsi;
			}
		}


		#endregion

		#region write

		public void StartWrite(string filename)
		{
			// File.Copy without the overwrite flag throws when the target exists, so an existing
			// target is deleted first.
			if (File.Exists(filename))
				File.Delete(filename);

			File.Copy(_msiPath,filename);
			_msiTargetPath = filename;
		}
	    /// <summary>
	    /// Substitutes the arguments into {n} placeholders before running the statement, e.g. "{0}"
	    /// with "FOLDER_1".
	    /// </summary>
	    private void Write(string sql, params object[] args)
		{
			Write(string.Format(sql, args));
		}
		private void Write(string sql)
		{
			// Each statement opens its own Direct-mode connection to the target and commits it, so
			// every statement is persisted before the next one runs.
			using (var db = new Database(_msiTargetPath, Database.OpenMode.Direct))
			{
				using (var view = new View(db, sql)) 
				{
					try
					{
						view.Execute();
					}
					catch
					{
					}

					db.Commit();
					view.Close();
				}
			}
		}

		/// <summary>
		/// Values in the record bind to the "?" markers in order: field 1 to the first marker,
		/// field 2 to the second.
		/// </summary>
		private void WriteWithParameters(string sql, Record parameters)
		{
			using (var db = new Database(_msiTargetPath, Database.OpenMode.Direct))
			{
				using (var view = new View(db, sql)) 
				{
					try
					{
						view.Execute(parameters);
					}
					catch
					{
					}

					db.Commit();
					view.Close();
				}
			}
		}

		#endregion

		public void ReadSettings(Settings settings)
		{
			using (var db = new Database(_msiPath, Database.OpenMode.ReadOnly))
			{
				using (var view = new View(db, "select * from `Property`"))
				{
					view.Execute();

					for (Record rec = view.Fetch(); rec != null; rec = view.Fetch())
					{
						var propertyName  = rec.GetString(1);
						var propertyValue= rec.GetString(2);

						ISetting setting ; 

						// A row "cap_Foo" with value "false" adds "Foo" to DisabledCaps, because
						// both tests ignore case and the prefix is stripped; CAP_ rows are never
						// matched against named settings.
						if (propertyName.StartsWith("CAP_", StringComparison.OrdinalIgnoreCase))
						{
							if (propertyValue.Equals("FALSE", StringComparison.OrdinalIgnoreCase))
								settings.DisabledCaps.Add(propertyName.Substring("CAP_".Length));

						}
                        else 
						if (settings.TryGetSetting(propertyName, out setting))
                        {
                            // treated as empty
                            setting.BaseText = propertyValue == "NULL" ? null : propertyValue;
                        }


					}


					view.Close();
				}
			}

			// Runs after the loop, so any value the loop gave InstallDir is replaced by the path
			// built from the Directory table.
			settings.InstallDir.BaseText = ReadInstallDir();
		}



		/// <summary>
		/// Unlike ReadSettings, the prefix and value tests here are case-sensitive and the full
		/// name is kept, e.g. "CAP_Foo" rather than "Foo".
		/// </summary>
		public List<string>  ReadDisbaledCaps() 
		{
			var result = new List<string>();
			using (var db = new Database(_msiPath, Database.OpenMode.ReadOnly))
			{
				using (var view = new View(db, "select * from `Property`"))
				{
					view.Execute();

					for (Record rec = view.Fetch(); rec != null; rec = view.Fetch())
					{
						var propertyName  = rec.GetString(1);
						var propertyValue= rec.GetString(2);

						if (propertyName.StartsWith("CAP_") && propertyValue.Equals ("FALSE"))
							result.Add (propertyName); 

					}


					view.Close();
				}
			}
			return result;
		}

		#region write
		/// <summary>
		/// Each pair becomes one property named prefix plus key, e.g. prefix "CAP_" and ("Foo",
		/// false) gives CAP_Foo = "FALSE".
		/// </summary>
		public void WriteCapabilities(IEnumerable<KeyValuePair<string, bool>> properties, string prefix)
		{
			if (properties == null) throw new ArgumentNullException("properties");

			foreach (var pair in properties)
			{
				var name = pair.Key;
				var val = "FALSE";
				if (pair.Value)
					val = "TRUE";

				WriteProperty(prefix + name, val );
			}
		}

		public void WriteProperty(string property, string value)
		{
			// Null or empty is stored as the literal "NULL", which ReadProperty turns back into
			// null.
			if (string.IsNullOrEmpty(value))
				value = "NULL";
			// An UPDATE changes only rows already present, so a property missing from the target's
			// Property table is left absent.
			var sql = "update `Property` set `Value`=? where `Property`=?";

			var parameters = new Record(2);
			parameters.SetString(1, value);
			parameters.SetString(2, property);

			this.WriteWithParameters(sql, parameters); 
		}
		#endregion 

		#region read 
		/// <summary>
		/// Returns null both when no row matches and when the stored value is the literal "NULL".
		/// </summary>
		private string ReadProperty(string property)
		{
			string resultValue = null;
			using (var db = new Database(_msiPath, Database.OpenMode.ReadOnly))
			{
				const string sqlSelectProperty = "select `Value` from `Property` where `Property`=?";
				var parameters = new Record(1);
				parameters.SetString(1, property);
				using (var view = new View(db, sqlSelectProperty))
				{
					view.Execute(parameters);

					var rec = view.Fetch();
					if (rec != null)
					{
						resultValue = rec.GetString(1);
						if (resultValue.Equals("NULL"))
							resultValue = null;
					}

					view.Close();
				}

				db.Commit(); // wait for unlock
			}
			return resultValue;

		}

		/// <summary>
		/// Missing values give false; only a case-insensitive "true" gives true.
		/// </summary>
		public bool ReadAsBoolean(string name)
		{
			var value = ReadProperty(name);
			return value != null && value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
		}
		/// <summary>
		/// Unlike ReadAsBoolean, a missing value gives null, so callers can tell "unset" from
		/// "false".
		/// </summary>
		public bool? ReadBoolean(string name)
		{
			var value = ReadProperty(name);
			if (value == null)
				return null;

			return value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
		}

		public string ReadString(string name)
		{
			return ReadProperty(name);
	
		}

        /// <summary>
        /// Missing or non-numeric values both give 0, e.g. "12a" returns 0, so 0 cannot be told
        /// apart from a failed parse.
        /// </summary>
        public int ReadInt(string name)
        {
            int result ;

            var value = ReadProperty(name);
            if (value == null)
                return 0;
            
            if (!int.TryParse(value, out result))
                    return 0;

            return result;
        }


		/// <summary>
		/// Builds "[Parent]\DefaultDir" from the INSTALLDIR row. For example, parent
		/// ProgramFilesFolder with DefaultDir Evrania gives "[ProgramFilesFolder]\Evrania". This
		/// assumes the row exists.
		/// </summary>
		public string ReadInstallDir()
		{
			using (var db = new Database(_msiPath, Database.OpenMode.ReadOnly))
			{
				using (var view = new View(db, "select `Directory_Parent`, `DefaultDir` from `Directory` where `Directory`='INSTALLDIR'"))
				{
					view.Execute();
					Record record = view.Fetch();
					view.Close();

					var parrentName = record.GetString(1);
					var dirName = record.GetString(2);
					var msiPath = "["+ parrentName + "]" + Path.DirectorySeparatorChar + dirName;
					return msiPath;

				}
			}
		}

		// write 
		internal Dictionary<string, string> WixToEnvMap 
		{
			get 
			{
				// For a 32-bit package "[ProgramFilesFolder]" maps to "%ProgramFiles%"; for a
				// 64-bit one it maps to "%ProgramFiles(x86)%" and "[ProgramFiles64Folder]" to
				// "%ProgramFiles%".
				if (!Is64BitMsi) 
				{
					var m = _wixToEnvMap32;
					if (m != null)
						return m;
					return _wixToEnvMap32 = GenerateWixToEnvMap(string.Empty, "W6432");
				} 

				var m64 = _wixToEnvMap64;
				if (m64 != null)
					return m64;
				return _wixToEnvMap64 = GenerateWixToEnvMap("(x86)", string.Empty);
			}
		}
		/// <summary>
		/// Values are format strings: {0} receives the 32-bit tag and {1} the 64-bit tag from
		/// GenerateWixToEnvMap; "[ServiceDir]" maps to an empty string.
		/// </summary>
		private static readonly KeyValuePair<string, string>[] _wixToEnvSrc = new[]
		{
			new KeyValuePair<string, string>("[ServiceDir]", string.Empty),
			new KeyValuePair<string, string>("[WindowsVolume]", "%SystemDrive%"),
			new KeyValuePair<string, string>("[WindowsFolder]", "%SystemRoot%"),
            new KeyValuePair<string, string>("[ProgramFilesFolder]", "%ProgramFiles{0}%"),
            new KeyValuePair<string, string>("[ProgramFiles64Folder]", "%ProgramFiles{1}%"),
            new KeyValuePair<string, string>("[CommonFilesFolder]", "%CommonProgramFiles{0}%"),
            new KeyValuePair<string, string>("[CommonFiles64Folder]", "%CommonProgramFiles{1}%"),
            new KeyValuePair<string, string>("[AppDataFolder]", "%AppData%"),
            new KeyValuePair<string, string>("[LocalAppDataFolder]", "%LocalAppData%"),
			new KeyValuePair<string, string>("[TempFolder]", "%Temp%")
		};

		private static Dictionary<string, string> GenerateWixToEnvMap(string x32Tag, string x64Tag)
		{
			// Keys match regardless of case, so "[programfilesfolder]" finds the same entry.
			var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (var pair in _wixToEnvSrc)
			{
				result.Add(pair.Key, string.Format(pair.Value, x32Tag, x64Tag));
			}
			return result;

		}

		private static Dictionary<string, string> _wixToEnvMap32 = null;
		private static Dictionary<string, string> _wixToEnvMap64 = null;


		// read 
		internal Dictionary<string, string> EnvToWixMap 
		{
			get 
			{
				// With bitness tag "64", "%ProgramFiles%" maps to "[ProgramFiles64Folder]"; with
				// an empty tag it maps to "[ProgramFilesFolder]".
				if (!Is64BitMsi) 
				{
					var m = _envToWixMap32;
					if (m != null)
						return m;
					return _envToWixMap32 = GenerateEnvToWixMap(string.Empty);
				} 

				var m64 = _envToWixMap64;
				if (m64 != null)
					return m64;

				return _envToWixMap64 = GenerateEnvToWixMap("64");
			}
		}

		/// <summary>
		/// Several variables share a target token, e.g. %Temp% and %Tmp% both give [TempFolder];
		/// keys must stay unique or Add throws while the map is built.
		/// </summary>
		private static readonly KeyValuePair<string, string>[] _envToWixSrc = new[]
		{
			new KeyValuePair<string, string>("%SystemDrive%", "[WindowsVolume]"),
			new KeyValuePair<string, string>("%SystemRoot%", "[WindowsFolder]"),
            new KeyValuePair<string, string>("%ProgramFiles%", "[ProgramFiles{0}Folder]"),
            new KeyValuePair<string, string>("%ProgramFiles(x86)%", "[ProgramFilesFolder]"),
            new KeyValuePair<string, string>("%ProgramW6432%", "[ProgramFiles{0}Folder]"),
            new KeyValuePair<string, string>("%CommonProgramFiles%", "[CommonFiles{0}Folder]"),
            new KeyValuePair<string, string>("%CommonProgramFiles(x86)%", "[CommonFilesFolder]"),
            new KeyValuePair<string, string>("%CommonProgramW6432%", "[CommonFiles{0}Folder]"),
            new KeyValuePair<string, string>("%AppData%", "[AppDataFolder]"),
            new KeyValuePair<string, string>("%LocalAppData%", "[LocalAppDataFolder]"),
			new KeyValuePair<string, string>("%Temp%", "[TempFolder]"),
			new KeyValuePair<string, string>("%Tmp%", "[TempFolder]")
		};

		private static Dictionary<string, string> GenerateEnvToWixMap(string bitnessTag)
		{
			var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (var pair in _envToWixSrc)
				result.Add(pair.Key, string.Format(pair.Value, bitnessTag));

			return result;
		}

		private static Dictionary<string, string> _envToWixMap32 = null;
		private static Dictionary<string, string> _envToWixMap64 = null;

        public void WriteInstallDir(string dir)
        {
            // Dropping a trailing separator keeps Split from yielding an empty last segment, which
            // the segment check below would reject.
            if (dir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                dir = dir.Substring(0, dir.Length-1);

            // Trace for a 64-bit package and "%ProgramFiles%\Foo\Bar": the root maps to
            // "[ProgramFiles64Folder]", idx becomes 1, FOLDER_1 is inserted under
            // ProgramFiles64Folder with DefaultDir Foo, and INSTALLDIR is updated to parent
            // FOLDER_1 with DefaultDir Bar.
            var path = dir.Split(Path.DirectorySeparatorChar);
            int idx = 0;

            string commonDirTarget = "TARGETDIR";
            string rootDrive = null; // this will be null unless we modify it later
			
            // sanitize these since this won't happen in InstallPropertyPage when we're running under WiXSW
            var commonRoot = path[0];
            // Translates an environment-variable root such as "%ProgramFiles%" into its bracketed
            // folder token, ignoring case.
            if (commonRoot != null && EnvToWixMap.ContainsKey(commonRoot))
                commonRoot = EnvToWixMap[commonRoot];

            var programFilesFolder = Is64BitMsi ? "ProgramFiles64Folder" : "ProgramFilesFolder";
            // A path starting with a separator, e.g. "\Apps\X", gives an empty first segment;
            // ROOTDRIVE is then written as the literal "NULL".
            if (string.IsNullOrEmpty(commonRoot))
            {
                rootDrive = "NULL";
                idx++; // the drive spec is not really another dir level, it's a const
            }
            else if (ValidationController.IsDriveSpec(commonRoot))
            {
                // For "D:\Apps\X" ROOTDRIVE becomes "D:\" and the tree hangs under TARGETDIR; for
                // "C:" no ROOTDRIVE is written.
                if (!commonRoot.Equals("C:", StringComparison.OrdinalIgnoreCase))
                    rootDrive = commonRoot + Path.DirectorySeparatorChar;
                idx++;
                // this is NOT another directory level since we can't add directories
                // on the root of drive ROOTDRIVE, they have to be inside something like C:\Evrania
            }
            else if (commonRoot.StartsWith("[") && commonRoot.EndsWith("]") && commonRoot.Length > 2)
            {
                // Strips the brackets and spaces, so "[ ProgramFilesFolder ]" gives
                // "ProgramFilesFolder".
                var folderName = commonRoot.Substring(1, commonRoot.Length - 2).Trim();
                // If the string is a common directory, generate a custom directory tree back
                // to that common root.

                // We're only defining the INSTALLDIR (Evrania), and NOT our Evrania\Outlook
                // subdirectory for now, leaving WiX to install to Evrania\Outlook\version\.

                // If the default path used [ProgramFilesFolder]\Evrania, our
                // Directory table will look like this:
                //   Directory,     Directory_Parent, DefaultDir
                //   TARGETDIR,     None,             SourceDir
                //   ROOTDIR,       TARGETDIR,        .
                //   EvraniaDir,   ROOTDIR,          Evrania:.    --> [ProgramFilesFolder]\Evrania

                if (programFilesFolder.Equals(folderName, StringComparison.OrdinalIgnoreCase))
                {
                    commonDirTarget = programFilesFolder;
                    idx++; // the [SpecialFotlder] is not really another dir level, it's a const
                }
                else if ("WindowsVolume".Equals(folderName, StringComparison.OrdinalIgnoreCase)) // "WindowsVolume" == "%SystemDrive%" == "C:\"
                {
                    throw new NotSupportedException();
                    // Windows Installer does not allow us to change the default folder for TARGETDIR, and we're
                    // not allow to create a subfolder in TARGETDIR either.
                }
                else
                {
                    // The folder name goes inside a quoted SQL literal, so a single quote is
                    // rejected before the INSERT.
                    if (folderName.Contains("'"))
                        throw new ArgumentException("Invalid path");

                    Write($"INSERT INTO `Directory` (`Directory`, `Directory_Parent`, `DefaultDir`) VALUES ('{folderName}', 'TARGETDIR', '.')");
                    commonDirTarget = folderName;
                    idx++; // the [SpecialFotlder] is not really another dir level, it's a const
                }

            }


            // Only a root with no subfolder reaches this, e.g. "[ProgramFilesFolder]" alone or
            // "D:\", where idx equals the segment count.
            if (idx >= path.Length)
            {
                throw new ArgumentException("Cannot install to well-known folder or to the root folder of a drive. Please specify a sub-folder.");
            }

            for (int i = idx; i < path.Length; i++)
            {
                var dirName = path[i];
                // Every remaining segment is checked before the DELETE and the FOLDER_ inserts
                // below run.
                if (string.IsNullOrWhiteSpace(dirName) || dirName == ".." || dirName == "." || dirName.Contains("'"))
                {
                    throw new ArgumentException("Invalid path");
                }
            }

            if (commonDirTarget != programFilesFolder)
            {
                // original ProgramFilesFolder would have been misinterpreted since it's already defined as a special directory
                Write($"DELETE FROM `Directory` WHERE `Directory`='{programFilesFolder}'");
            }

            // Stops one short of the end: each middle segment becomes a FOLDER_i row chained under
            // the previous one, and the last segment is written into INSTALLDIR instead; the index
            // suffix keeps the row names distinct within one call.
            for (int i = idx; i < path.Length - 1; i++)
            {
                var dirName = path[i];
                var temp = $"FOLDER_{i}";
                Write($"INSERT INTO `Directory` (`Directory`, `Directory_Parent`, `DefaultDir`) VALUES ('{temp}', '{commonDirTarget}', '{dirName}')");
                commonDirTarget = temp;
            }

            string lastDir = path[path.Length - 1];

            // this will make it match the original wizard behavior, and only modify Directory_Parent and DefaultDir if the the installation
            // is actually different from Evrania, and doesn't have a common directory path (default) we don't modify the
            // Directory table at all, or the ROOTDRIVE

            if (lastDir != "Evrania" || commonDirTarget != programFilesFolder)
            {
                // Re-parents the existing INSTALLDIR row onto the last chained folder rather than
                // inserting a new row.
                Write("UPDATE `Directory` SET `Directory_Parent`='{0}', `DefaultDir`='{1}' WHERE `Directory`='INSTALLDIR'",
                    commonDirTarget, lastDir);
            }

            // Set only for an empty root or a drive other than C:.
            if (rootDrive != null)
            {
                WriteProperty("ROOTDRIVE", rootDrive);
            }

        }

        public void WriteInstallerValidator()
		{
			this.WriteProperty("EvraniaInstaller", "Custom");
		}
		#endregion




        public void Dispose()
        {
            
        }

	}
}
