namespace Evrania.Services.Outlook.Extension.Cache
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Cache to save objects into local disk first in the 
    /// user account and then a specific assembly.
    /// </summary>
    public class IsoCache : ICache
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IsoCache"/> class.
        /// </summary>
        /// <param name="profile">The profile.</param>
        public IsoCache(string profile = null)
        {
            // All profiles with blank names share the single "empty" folder.
            if (!string.IsNullOrWhiteSpace(profile))
            {
                this.Profile = profile;
                this.ProfilePath = PathSafe(profile);
            }
            else
            {
                this.Profile = "empty";
                this.ProfilePath = "empty";
            }
        }

        /// <summary>
        /// Gets the profile.
        /// </summary>
        public string Profile { get; private set; }

        /// <summary>
        /// Gets the profile path.
        /// </summary>
        private string ProfilePath { get; set; }

        /// <summary>
        /// Reads the value of the given key.
        /// </summary>
        /// <param name="key">The key representing the value.</param>
        /// <param name="fallback">The fallback in case of the save did not match or succeed.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">key</exception>
        public string ReadValue(string key, string fallback = null)
        {
            // Every read swallows its exceptions and returns the fallback, so a missing, locked or
            // corrupt file looks the same as an unset key.
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            try
            {
                string keyFile = this.GetKeyFile(key);

                using (var ifile = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    if (ifile.FileExists(keyFile))
                    {
                        string result = string.Empty;
                        using (var istream = new IsolatedStorageFileStream(keyFile, FileMode.Open, FileAccess.Read, ifile))
                        {
                            using (var sr = new StreamReader(istream))
                            {
                                // Surrounding whitespace is trimmed, so a value written with
                                // trailing spaces or newlines reads back without them.
                                result = sr.ReadToEnd().Trim();
                                sr.Close();
                            }

                            istream.Close();
                        }

                        return result;
                    }
                }
            }
            catch
            {
                // Suppress
            }

            return fallback;
        }

        /// <summary>
        /// Writes the value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentNullException">key</exception>
        public void WriteValue(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            try
            {
                string keyFile = this.GetKeyFile(key);

                using (var ifile = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    // The profile folder must exist before a file can be created inside it. Reads
                    // skip this step because FileExists is false when the folder is missing.
                    this.EnsureProfilePath(ifile);
                    
                    // Delete the existing file
                    if (ifile.FileExists(keyFile))
                    {
                        // The old file is deleted first, so OpenOrCreate always starts from an
                        // empty file and no bytes are left over from a longer previous value.
                        ifile.DeleteFile(keyFile);
                    }

                    using (var istream = new IsolatedStorageFileStream(keyFile, FileMode.OpenOrCreate, FileAccess.Write, ifile))
                    {
                        using (var sw = new StreamWriter(istream))
                        {
                            sw.Write(value);
                            sw.Flush();
                            sw.Close();
                        }

                        istream.Close();
                    }
                }
            }
            catch
            {
                // Suppress
            }
        }

        /// <summary>
        /// Reads the values.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="fallback">The fallback.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">key</exception>
        public IEnumerable<string> ReadValues(string key, IEnumerable<string> fallback = null)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            try
            {
                string keyFile = this.GetKeyFile(key);
                
                using (var ifile = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    if (ifile.FileExists(keyFile))
                    {
                        List<string> values = new List<string>();
                        using (var istream = new IsolatedStorageFileStream(keyFile, FileMode.Open, FileAccess.Read, ifile))
                        {
                            using (var sr = new StreamReader(istream))
                            {
                                // One line is read per entry. Values that contain line breaks come
                                // back as several entries.
                                while (!sr.EndOfStream)
                                {
                                    values.Add(sr.ReadLine());
                                }

                                sr.Close();
                            }

                            istream.Close();
                        }

                        return values;
                    }
                }
            }
            catch
            {
                // Suppress
            }

            return fallback;
        }

        /// <summary>
        /// Writes the values.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="values">The values.</param>
        public void WriteValues(string key, IEnumerable<string> values)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            if (values == null)
            {
                // Writing null removes the key instead of storing an empty file.
                this.Clear(key);
                return;
            }

            try
            {
                string keyFile = this.GetKeyFile(key);
                using (var ifile = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    this.EnsureProfilePath(ifile);

                    // FileMode.Create truncates any existing file, so no old lines are left
                    // behind.
                    using (var istream = new IsolatedStorageFileStream(keyFile, FileMode.Create, FileAccess.Write, ifile))
                    {
                        using (var sw = new StreamWriter(istream))
                        {
                            foreach (var value in values)
                            {
                                sw.WriteLine(value);
                            }

                            sw.Close();
                        }

                        istream.Close();
                    }
                }
            }
            catch
            {
                // Suppress
            }
        }

        /// <summary>
        /// Reads the data from the given key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>byte[] data.</returns>
        /// <exception cref="System.ArgumentNullException">key</exception>
        public byte[] ReadData(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            try
            {
                string keyFile = this.GetKeyFile(key);

                using (var ifile = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    if (ifile.FileExists(keyFile))
                    {
                        byte[] result = null;
                        using (var istream = new IsolatedStorageFileStream(keyFile, FileMode.Open, FileAccess.Read, ifile))
                        {
                            using (var reader = new BinaryReader(istream))
                            {
                                // The data is prefixed with its length as a 32-bit integer, so
                                // only that many bytes are returned whatever follows in the file.
                                int length = reader.ReadInt32();
                                result = reader.ReadBytes(length);
                            }

                            istream.Close();
                        }

                        return result;
                    }
                }
            }
            catch
            {
                // Suppress
            }

            return null;
        }

        /// <summary>
        /// Writes the data to the given key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="data">The data.</param>
        /// <exception cref="System.ArgumentNullException">key</exception>
        public void WriteData(string key, byte[] data)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            if (data == null)
            {
                // Writing null removes the key, so ReadData will then return null.
                Clear(key);
                return;
            }

            try
            {
                string keyFile = this.GetKeyFile(key);
                using (var ifile = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    this.EnsureProfilePath(ifile);

                    using (var istream = new IsolatedStorageFileStream(keyFile, FileMode.OpenOrCreate, FileAccess.Write, ifile))
                    {
                        using (var writer = new BinaryWriter(istream))
                        {
                            // The length is written first so that ReadData knows how many bytes to
                            // take.
                            writer.Write(data.Length);
                            writer.Write(data);
                            writer.Close();
                        }

                        istream.Close();
                    }
                }
            }
            catch
            {
                // Suppress
            }
        }

        /// <summary>
        /// Reads the values pairs from the key given.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="fallback">The fallback.</param>
        /// <returns>Dictionary of string,string key-value pairs.</returns>
        /// <exception cref="System.ArgumentNullException">key</exception>
        public Dictionary<string, string> ReadValuePairs(string key, Dictionary<string, string> fallback = null)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            // ReadData has already swallowed its errors, so a null here covers a missing,
            // unreadable or cleared key.
            byte[] data = this.ReadData(key);

            if (data == null)
            {
                return fallback;
            }

            try
            {
                using (MemoryStream ms = new MemoryStream(data))
                {
                    using (var reader = new BinaryReader(ms))
                    {
                        // The layout is a 32-bit count followed by length-prefixed key and value
                        // strings, as written by WriteValuePairs.
                        int count = reader.ReadInt32();
                        var result = new Dictionary<string, string>(count);
                        for (int x = 0; x < count; x++)
                        {
                            string k = reader.ReadString();
                            string v = reader.ReadString();
                            // Add throws on a repeated key. That exception is caught below and the
                            // fallback is returned instead.
                            result.Add(k, v);
                        }

                        return result;
                    }
                }
            }
            catch
            {
                // Suppress
            }

            return fallback;
        }

        /// <summary>
        /// Writes the value pairs.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="vpairs">The vpairs.</param>
        /// <exception cref="System.ArgumentNullException">key</exception>
        public void WriteValuePairs(string key, IDictionary<string, string> vpairs)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            if (vpairs == null)
            {
                this.Clear(key);
                return;
            }

            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (var wr = new BinaryWriter(ms))
                    {
                        // The count comes before the pairs so that ReadValuePairs can size the
                        // dictionary and know when to stop.
                        wr.Write(vpairs.Count);
                        foreach (var item in vpairs)
                        {
                            wr.Write(item.Key);
                            wr.Write(item.Value);
                        }
                    }

                    this.WriteData(key, ms.ToArray());
                }
            }
            catch
            {
                // Suppress
            }
        }

        /// <summary>
        /// Purpose of this method is to clear the value of the given key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <exception cref="System.ArgumentNullException">key</exception>
        public void Clear(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            // Unlike the read and write methods, Clear has no catch, so storage errors reach the
            // caller.
            string keyFile = this.GetKeyFile(key);
            using (var ifile = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                // Delete the key file
                if (ifile.FileExists(keyFile))
                {
                    ifile.DeleteFile(keyFile);
                }
            }
        }

        /// <summary>
        /// Ensures the profile path has been set.
        /// </summary>
        /// <param name="ifile">The ifile.</param>
        /// <exception cref="System.ArgumentNullException">ifile</exception>
        private void EnsureProfilePath(IsolatedStorageFile ifile)
        {
            if (ifile == null)
            {
                throw new ArgumentNullException("ifile");
            }

            if (!ifile.DirectoryExists(this.ProfilePath))
            {
                ifile.CreateDirectory(this.ProfilePath);
            }
        }

        /// <summary>
        /// Purpose of this method is to ensure the given name
        /// is safe to use as a file or directory on the local disk.
        /// </summary>
        /// <param name="name">The name being used as a directory or file name.</param>
        /// <returns>directory or file safe name.</returns>
        private string PathSafe(string name)
        {
            // Every character that is not a word character becomes '_'. Different keys can
            // therefore share a file: "a.b" and "a-b" both map to "a_b".
            return Regex.Replace(name, @"\W", "_");
        }

        /// <summary>
        /// Purpose of this method is to retrieve the key as a file
        /// that can be used when reading back or writing a value
        /// to the disk.
        /// </summary>
        /// <param name="key">The key being converted.</param>
        /// <returns>file path for key</returns>
        private string GetKeyFile(string key)
        {
            // The key file sits in the profile folder, for example
            // "John_Smith_x_com\recent_subjects".
            return string.Format("{0}{1}{2}", this.ProfilePath, Path.DirectorySeparatorChar, PathSafe(key));
        }

        /// <summary>
        /// Gets or sets the <see cref="System.String"/> with the specified key.
        /// </summary>
        /// <value>
        /// The <see cref="System.String"/>.
        /// </value>
        /// <param name="key">The key.</param>
        /// <returns>The value of the key given, else null</returns>
        public string this[string key]
        {
            get
            {
                return this.ReadValue(key);
            }

            set
            {
                this.WriteValue(key, value);
            }
        }
    }
}
