/*
 * Stores string, line-list, byte-array and name/value data for a profile, with each key saved as
 * its own file under a profile directory in the per-user, per-assembly isolated store. Every call
 * opens and disposes the store itself and maps the key to a file path through GetKeyFile, so no
 * file handle or store is held between calls. Only ReadValue, WriteValue and the indexer pass data
 * through SymmetricEncryption. Name/value pairs are packed into bytes and then stored through
 * WriteData and ReadData. Most read and write failures are swallowed: reads return the fallback or
 * null, and writes leave nothing changed or partly written.
 */
using Evrania.Services.Outlook.SmartCompose.Encryption;
using System.Collections.Generic;

namespace Evrania.Services.Outlook.SmartCompose.Persistence
{
    using System;
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Simple Isolated storage library wrapper that encrypts and decrypts the value on Get and Set.
    /// </summary>
    public class EncryptedIsoCache : IIsoCache
    {
        /// <summary>
        /// Created once per instance and used only by ReadValue and WriteValue, which makes them
        /// the only encrypting paths.
        /// </summary>
        private readonly SymmetricEncryption _symmetricEncryption;

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptedIsoCache"/> class.
        /// </summary>
        /// <param name="profile">
        /// The profile.
        /// </param>
        public EncryptedIsoCache(string profile = null)
        {
            // A non-blank profile is made path-safe, so "my.profile" becomes the directory
            // "my_profile"; a null or blank profile shares the single directory "empty".
            if (!string.IsNullOrWhiteSpace(profile))
            {
                this.Profile = profile;
                this.ProfilePath = this.PathSafe(profile);
            }
            else
            {
                this.Profile = "empty";
                this.ProfilePath = "empty";
            }

            _symmetricEncryption = new SymmetricEncryption();
        }

        /// <summary>
        /// Gets the profile.
        /// </summary>
        public string Profile { get; private set; }

        /// <summary>
        /// Gets or sets the profile path.
        /// </summary>
        private string ProfilePath { get; set; }

        /// <summary>
        /// The read value.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <param name="fallback">
        /// The fallback.
        /// </param>
        /// <returns>
        /// </returns>
        public string ReadValue(string key, string fallback = null)
        {
            // A blank key returns null, not the fallback, and throws nothing, unlike the other
            // read methods.
            if (string.IsNullOrWhiteSpace(key))
            {
                return null;
            }

            try
            {
                var keyFile = this.GetKeyFile(key);

                using (IsolatedStorageFile ifile = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    // A missing file skips the read and falls through to return the fallback.
                    if (ifile.FileExists(keyFile))
                    {
                        string ret;
                        using (var stream = new IsolatedStorageFileStream(keyFile, FileMode.Open, FileAccess.Read, ifile))
                        {
                            using (var reader = new StreamReader(stream))
                            {
                                // Trim drops surrounding whitespace or newlines before decryption,
                                // so only the stored ciphertext reaches Decrypt.
                                ret = reader.ReadToEnd().Trim();
                                reader.Close();
                            }

                            stream.Close();
                        }

                        // A decryption failure throws into the empty catch, so the caller gets the
                        // fallback instead of an exception.
                        ret = _symmetricEncryption.Decrypt(ret);

                        return ret;
                    }
                }
            }
            catch
            {
            }

            return fallback;
        }

        /// <summary>
        /// The write value.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public void WriteValue(string key, string value)
        {
            // Blank keys or values are ignored silently; a blank value does not clear an existing
            // entry, so Clear must be called to remove one.
            if (string.IsNullOrWhiteSpace(key) || string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            // Encryption runs before the try block, so an exception from Encrypt reaches the
            // caller instead of being swallowed.
            value = _symmetricEncryption.Encrypt(value);

            try
            {
                string keyFile = this.GetKeyFile(key);

                using (IsolatedStorageFile ifile = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    this.EnsureProfilePath(ifile);

                    // The old file is deleted first because OpenOrCreate does not truncate;
                    // without this, a shorter new value would leave trailing bytes of the old
                    // ciphertext in the file.
                    if (ifile.FileExists(keyFile))
                    {
                        ifile.DeleteFile(keyFile);
                    }

                    using (var stream = new IsolatedStorageFileStream(keyFile, FileMode.OpenOrCreate, FileAccess.Write, ifile))
                    {
                        using (var writer = new StreamWriter(stream))
                        {
                            writer.Write(value);

                            writer.Flush();
                            writer.Close();
                        }

                        stream.Close();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The read values.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <param name="fallback">
        /// The fallback.
        /// </param>
        /// <returns>
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public IEnumerable<string> ReadValues(string key, IEnumerable<string> fallback = null)
        {
            // Unlike ReadValue, this method and the other list, data and pair methods throw on a
            // blank key.
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            try
            {
                var keyFile = this.GetKeyFile(key);

                using (IsolatedStorageFile ifile = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    if (ifile.FileExists(keyFile))
                    {
                        var list = new List<string>();

                        using (var stream = new IsolatedStorageFileStream(keyFile, FileMode.Open, FileAccess.Read, ifile))
                        {
                            using (var reader = new StreamReader(stream))
                            {
                                // Each line becomes one element and no decryption is applied, so
                                // this reads exactly what WriteValues wrote; an empty file gives
                                // an empty list, not the fallback.
                                while (!reader.EndOfStream)
                                {
                                    list.Add(reader.ReadLine());
                                }

                                reader.Close();
                            }

                             stream.Close();
                        }

                        return list;
                    }
                }
            }
            catch
            {
            }

            return fallback;
        }

        /// <summary>
        /// The write values.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <param name="values">
        /// The values.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public void WriteValues(string key, IEnumerable<string> values)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            // A null list removes the key's file; an empty list instead writes an empty file,
            // which reads back as an empty list.
            if (values == null)
            {
                this.Clear(key);
                return;
            }

            try
            {
                string keyFile = this.GetKeyFile(key);

                using (var ifile = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    this.EnsureProfilePath(ifile);

                    // FileMode.Create truncates an existing file, so no delete is needed here,
                    // unlike in WriteValue and WriteData.
                    using (var stream = new IsolatedStorageFileStream(keyFile, FileMode.Create, FileAccess.Write, ifile))
                    {
                        using (var writer = new StreamWriter(stream))
                        {
                            // Values are written one per line, so a value containing a line break
                            // reads back as several elements, and a null element reads back as an
                            // empty string.
                            foreach (var v in values)
                            {
                                writer.WriteLine(v);
                            }

                            writer.Close();
                        }

                        stream.Close();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The read data.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <returns>
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public byte[] ReadData(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            try
            {
                var keyFile = this.GetKeyFile(key);

                using (IsolatedStorageFile ifile = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    if (ifile.FileExists(keyFile))
                    {
                        byte[] data = null;

                        using (var stream = new IsolatedStorageFileStream(keyFile, FileMode.Open, FileAccess.Read, ifile))
                        {
                            using (var reader = new BinaryReader(stream))
                            {
                                // The file layout is a four-byte length followed by that many
                                // bytes, and only those bytes are read. A negative or corrupt
                                // length throws into the catch, and the method returns null.
                                int size = reader.ReadInt32();
                                data = reader.ReadBytes(size);
                            }

                             stream.Close();
                        }

                        return data;
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// The write data.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public void WriteData(string key, byte[] data)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            // Null data removes the key's file, while an empty array is stored as a zero length
            // prefix.
            if (data == null)
            {
                this.Clear(key);
                return;
            }

            try
            {
                string keyFile = this.GetKeyFile(key);

                using (IsolatedStorageFile ifile = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    this.EnsureProfilePath(ifile);

                    // OpenOrCreate does not truncate, but the length prefix bounds what ReadData
                    // returns. For example, 10 old bytes (14 in the file) overwritten by 3 new
                    // bytes leaves the file at 14 bytes, and ReadData still returns only the first
                    // 3.
                    using (var stream = new IsolatedStorageFileStream(keyFile, FileMode.OpenOrCreate, FileAccess.Write, ifile))
                    {
                        using (var writer = new BinaryWriter(stream))
                        {
                            writer.Write(data.Length);
                            writer.Write(data);

                            writer.Close();
                        }

                        stream.Close();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The read value pairs.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <param name="fallback">
        /// The fallback.
        /// </param>
        /// <returns>
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public Dictionary<string, string> ReadValuePairs(string key, Dictionary<string, string> fallback = null)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            // Pairs are stored as one byte blob, so a missing or unreadable file returns the
            // fallback.
            var data = this.ReadData(key);
            if (data == null)
            {
                return fallback;
            }

            try 
            {
                using (var stream = new MemoryStream(data))
                {
                    using (var reader = new BinaryReader(stream))
                    {
                        // The blob holds an Int32 count followed by that many length-prefixed name
                        // and value strings, as written by WriteValuePairs.
                        int count = reader.ReadInt32();

                        var pairs = new Dictionary<string, string>(count);
                        for (var i = 0; i < count; i++)
                        {
                            var name  = reader.ReadString();
                            var value = reader.ReadString();

                            // A duplicate name makes Add throw, and a negative count makes the
                            // constructor throw; both land in the catch and return the fallback
                            // instead of a partial dictionary.
                            pairs.Add(name, value);
                        }

                        return pairs;
                    }
                }
            }
            catch
            {
            }

            return fallback;
        }

        /// <summary>
        /// The write value pairs.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <param name="vpairs">
        /// The vpairs.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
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
                // The pairs are first built in memory as count, then key and value for each entry;
                // WriteData then adds its own length prefix, so the file holds two Int32 headers
                // before the strings.
                using (var stream = new MemoryStream())
                {
                    using (var writer = new BinaryWriter(stream))
                    {
                        writer.Write(vpairs.Count);

                        foreach (var pair in vpairs)
                        {
                            writer.Write(pair.Key);
                            writer.Write(pair.Value);
                        }
                    }

                    // ToArray is called after the writer's using block, so all written data is
                    // flushed into the stream; MemoryStream still returns its contents after the
                    // writer closes it. A null pair value makes BinaryWriter throw, which is
                    // caught, and nothing is written.
                    this.WriteData(key, stream.ToArray());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The clear.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public void Clear(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            // Clear has no try/catch, so store or IO errors reach the caller, including callers
            // that clear by passing null to WriteValues, WriteData or WriteValuePairs.
            string keyFile = this.GetKeyFile(key);

            using (IsolatedStorageFile ifile = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (ifile.FileExists(keyFile))
                {
                    ifile.DeleteFile(keyFile);
                }
            }
        }

        /// <summary>
        /// The ensure profile path.
        /// </summary>
        /// <param name="ifile">
        /// The ifile.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        private void EnsureProfilePath(IsolatedStorageFile ifile)
        {
            if (ifile == null)
            {
                throw new ArgumentNullException("ifile");
            }

            // Write methods call this before opening a file, because creating a file inside a
            // directory that does not exist fails; reads skip it because FileExists is simply
            // false then.
            if (!ifile.DirectoryExists(this.ProfilePath))
            {
                ifile.CreateDirectory(this.ProfilePath);
            }
        }

        /// <summary>
        /// The path safe.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string PathSafe(string name)
        {
            return Regex.Replace(name, @"\W", "_");
        }

        /// <summary>
        /// The get key file.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string GetKeyFile(string key)
        {
            // Example: profile "smcomposesettings" with key "UserSettings" maps to
            // "smcomposesettings\UserSettings" on Windows.
            return string.Format("{0}{1}{2}", this.ProfilePath, Path.DirectorySeparatorChar, this.PathSafe(key));
        }

        /// <summary>
        /// The this.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <value>
        /// The this.
        /// </value>
        public string this[string key]
        {
            get
            {
                // A missing or unreadable key yields null, since no fallback is passed.
                return this.ReadValue(key);
            }

            set
            {
                // Assigning null or a blank string is ignored by WriteValue, so it does not clear
                // the entry.
                this.WriteValue(key, value);
            }
        }
    }
}
