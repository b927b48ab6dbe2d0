namespace Evrania.Services.Outlook.Extension.Capabilities
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Windows.Interfaces.Data;

    /// <summary>
    /// Purpose of this class is to represent all of the possible prospective capabilities
    /// that may exist for the Exchange service.
    /// </summary>
    public class ExtensionCapabilities : IEnumerable<KeyValuePair<string, bool>>, IEquatable<ExtensionCapabilities>
    {
        /// <summary>
        /// All of the capabilities
        /// </summary>
        private Dictionary<string, bool> c_caps = new Dictionary<string, bool>();

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ExtensionCapabilities"/> class.
        /// </summary>
        public ExtensionCapabilities()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtensionCapabilities"/> class.
        /// </summary>
        /// <param name="capabilities">Capabilities to be copied to this instance.</param>
        public ExtensionCapabilities(IEnumerable<ClientCapability> capabilities)
        {
            // A null sequence gives an empty set. A later entry with the same name overwrites an
            // earlier one, so the last value wins.
            if (capabilities != null)
            {
                foreach (ClientCapability cap in capabilities)
                {
                    c_caps[cap.Name] = cap.Enabled;
                }
            }
        }

        /// <summary>
        /// Assigns the <see cref="ExtensionCapabilities"/> given
        /// to this instance.
        /// </summary>
        /// <param name="extensionCapabilities">The extension capabilities.</param>
        protected void AssignCapabilities(ExtensionCapabilities extensionCapabilities)
        {
            if (extensionCapabilities == null)
            {
                return;
            }

            // This shares the other instance's dictionary rather than copying it. After this call,
            // changes made through either instance are seen by both.
            c_caps = extensionCapabilities.c_caps;
        }

        /// <summary>
        /// Adds or overwrites the current capability.
        /// </summary>
        /// <param name="cap">The capability which represents a key to be stored.</param>
        /// <exception cref="ArgumentNullException">capability;capability cannot be null.</exception>
        public void AddCapability(string cap, bool enabled)
        {
            // Blank names are rejected, because lookups by dotted path split on '.' and a blank
            // key could never be reached.
            if (string.IsNullOrWhiteSpace(cap))
            {
                throw new ArgumentNullException("cap");
            }

            this.c_caps[cap] = enabled;
        }

        /// <summary>
        /// Removes the capability.
        /// </summary>
        /// <param name="cap">The capability which represents a key to be removed.</param>
        public void RemoveCapability(string cap)
        {
            // A missing or unknown key is ignored, so removing twice does nothing.
            if (this.c_caps.ContainsKey(cap))
            {
                this.c_caps.Remove(cap);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="bool"/> with the specified capability.
        /// </summary>
        /// <value>
        /// The <see cref="System.Boolean"/>.
        /// </value>
        /// <param name="cap">The capability.</param>
        /// <returns>true if inferred enabled value is true, else false when not found.</returns>
        public bool this[string cap]
        {
            get
            {
                // Read-only indexer. It uses inferred lookup, so an unset key takes the value of
                // its nearest set parent.
                return this.IsEnabled(cap);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the specified capability is enabled.
        /// </summary>
        /// <param name="cap">The cap.</param>
        /// <returns>
        ///   <c>true</c> if the specified cap is enabled; otherwise, <c>false</c>.
        /// </returns>
        public bool IsEnabled(string cap)
        {
            return this.GetInferredValue(cap);
        }

        /// <summary>
        /// Purpose of this method is to determine whether a capability has been enabled
        /// using the full path of the key.
        /// </summary>
        /// <param name="capabilityName">The name of the capability.</param>
        /// <returns>true if key is enabled, else false.</returns>
        /// <exception cref="ArgumentException">cap must be specified.</exception>
        /// <exception cref="System.ArgumentNullException">capabilityName</exception>
        public bool IsEnabledFullPath(string capabilityName)
        {
            // Unlike IsEnabled, this never looks at parents. With only "Common" set to true,
            // asking about "Common.Options" returns false, because TryGetValue leaves value at its
            // default.
            if (string.IsNullOrWhiteSpace(capabilityName))
            {
                throw new ArgumentNullException("capabilityName");
            }

            bool value;
            this.c_caps.TryGetValue(capabilityName, out value);
            return value;
        }


        /// <summary>
        /// Purpose of this method is to determine whether or not a capability is enabled
        /// including all of its parent and child elements.
        /// </summary>
        /// <param name="cap">The fully qualified capability name.</param>
        /// <returns>true if a capability has been enabled, else false.</returns>
        public bool IsHeirarchyEnabled(string cap)
        {
            return this.CheckHeirarchyInferred(cap);
        }

        /// <summary>
        /// Purpose of this method is to recurse all the way to the top of the
        /// capability hierarchy to determine whether a capability is specifically
        /// enabled.
        /// </summary>
        /// <param name="cap">The capability.</param>
        /// <returns>true if enabled, else false.</returns>
        private bool CheckHeirarchyInferred(string cap)
        {
            // The elements run from the most specific to the least specific, so every level on the
            // path is checked.
            IEnumerable<string> cs = GetElements(cap);

            bool found = false;
            foreach (string s in cs)
            {
                // Every level of the path is consulted. Any level set to false makes the result
                // false, and the result is true only if at least one level is set true. With
                // "Common"=true and "Common.Options"=false, "Common.Options.Network" gives false.
                bool? val = this.GetSpecificInternal(s);
                if (val.HasValue)
                {
                    // If it's false, then there's no use in looking further up
                    // the chain. It's false for a reason.
                    if (!val.Value)
                    {
                        return false;
                    }

                    found = val.Value;
                }
            }

            return found;
        }

        /// <summary>
        /// Determines whether any of the caps passed in are enabled.
        /// </summary>
        /// <param name="caps">The caps.</param>
        /// <returns>true if one of them are enabled, else false.</returns>
        /// <exception cref="ArgumentNullException">caps</exception>
        public bool IsAnyEnabled(IEnumerable<string> caps)
        {
            // The check stops at the first enabled name. An empty sequence gives false.
            if (caps == null)
            {
                throw new ArgumentNullException("caps");
            }

            foreach (string cap in caps)
            {
                if (this.IsEnabled(cap))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether all the caps given are enabled.
        /// </summary>
        /// <param name="caps">The caps.</param>
        /// <returns>
        ///   <c>true</c> if all are enabled, else <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">caps</exception>
        public bool AreAllEnabled(IEnumerable<string> caps)
        {
            // The check stops at the first disabled name. An empty sequence gives true.
            if (caps == null)
            {
                throw new ArgumentNullException("caps");
            }

            foreach (string cap in caps)
            {
                if (!this.IsEnabled(cap))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Purpose of this method is to retrieve the 
        /// specific inferred value of the cap given.
        /// </summary>
        /// <param name="key">The cap key.</param>
        /// <returns>value of key, else null if not found.</returns>
        /// <exception cref="ArgumentException">key must be specified.</exception>
        private bool? GetSpecificInternal(string key)
        {
            // Exact lookup only. Null means "not specified", which callers use to tell an unset
            // key from one set to false.
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            bool value;
            if (this.c_caps.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Purpose of this method is to retrieve a non-null value
        /// for the cap given.
        /// </summary>
        /// <param name="key">The cap key.</param>
        /// <returns>value of key or inferred value of closest parent key.</returns>
        /// <exception cref="ArgumentException">key must be specified.</exception>
        private bool GetInferredValue(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            // Check to see if the key exists
            bool? val = this.GetSpecificInternal(key);
            if (val.HasValue)
            {
                return val.Value;
            }

            // Nope.. check on parents
            IEnumerable<string> cs = GetElements(key);

            // The first element is the key itself, already checked above, so the parent search
            // effectively starts one level up. The nearest set ancestor decides the result.
            foreach (string s in cs)
            {
                val = this.GetSpecificInternal(s);
                if (val.HasValue)
                {
                    return val.Value;
                }
            }

            // Nothing on the path is set, so an unknown capability counts as disabled.
            return false;
        }

        /// <summary>
        /// Purpose of this method is to determine whether the capability
        /// given has bee specified in the capability set exactly.
        /// </summary>
        /// <param name="cap">The fully qualified capability.</param>
        /// <returns>true if found in capabilities, else false.</returns>
        public bool IsSpecified(string cap)
        {
            // A blank name returns false here instead of throwing, unlike IsInferred.
            if (string.IsNullOrWhiteSpace(cap))
            {
                return false;
            }

            return this.c_caps.ContainsKey(cap);
        }

        /// <summary>
        /// Purpose of this method is to determine whether the capability 
        /// given was inferred from the parent specification. This means
        /// that the parent element of the capability given was fully
        /// specified, however, the current leaf is not specified.
        /// </summary>
        /// <param name="cap">The cap.</param>
        /// <returns>true of inferred, else false.</returns>
        public bool IsInferred(string cap)
        {
            if (string.IsNullOrWhiteSpace(cap))
            {
                throw new ArgumentNullException("cap");
            }

            // The elements include the key itself, so a key that is set exactly also returns true
            // here.
            IEnumerable<string> cs = GetElements(cap);
            foreach (string s in cs)
            {
                if (this.c_caps.ContainsKey(s))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Purpose of this method is to determine whether this set of capabilities 
        /// is a subset of the set of capabilities supplied.
        /// </summary>
        /// <param name="capabilities">The capabilities.</param>
        /// <returns>true if all keys in this instance exists in capablities or inferred as having same value, else false</returns>
        /// <exception cref="ArgumentNullException">capabilities</exception>
        public bool IsContainedIn(ExtensionCapabilities capabilities)
        {
            if (capabilities == null)
            {
                throw new ArgumentNullException("capabilities");
            }

            // Each key set in this instance must get the same value from the other instance's
            // inferred lookup. Keys that only the other instance sets are not checked here.
            foreach (KeyValuePair<string, bool> element in this.c_caps)
            {
                // Retrieve the inferred value the other instance has for this key
                bool? other = capabilities.GetInferredValue(element.Key);

                // Do their inferred values match up?
                if (other != element.Value)
                {
                    // The values differ, therefore return false
                    return false;
                }
            }

            // All keys contained in caps passed in
            return true;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is empty; otherwise, <c>false</c>.
        /// </value>
        public bool IsEmpty
        {
            get
            {
                return this.c_caps.Count == 0;
            }
        }

        /// <summary>
        /// Purpose of this method is to return all of the elements that make up
        /// a given key.
        /// </summary>
        /// <param name="key">The key being dissected.</param>
        /// <returns>resulting list of keys</returns>
        private static IEnumerable<string> GetElements(string key)
        {
            // Ensure no trailing / leading dots
            if (string.IsNullOrWhiteSpace(key))
            {
                // A blank key cannot be split into path elements.
                throw new ArgumentNullException("key");
            }

            // Leading and trailing dots are removed so that no element comes out empty. ".A.B."
            // gives the same elements as "A.B".
            string trimmed = key.Trim(new[] { '.' });

            List<string> all = new List<string>();
            // The dotted path is cut one segment at a time from the right.
            // "Common.Options.Credentials" gives "Common.Options.Credentials", then
            // "Common.Options", then "Common".
            while (!string.IsNullOrWhiteSpace(trimmed))
            {
                all.Add(trimmed);
                int index = trimmed.LastIndexOf('.');
                // An index of 0 only occurs when the remaining text starts with '.', and that is
                // treated as having no parent.
                if (index > 0)
                {
                    trimmed = trimmed.Substring(0, index);
                }
                else
                {
                    trimmed = string.Empty;
                }
            }

            return all;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<KeyValuePair<string, bool>> GetEnumerator()
        {
            return this.c_caps.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.c_caps.GetEnumerator();
        }

        /// <summary>
        /// Gets the empty.
        /// </summary>
        /// <value>
        /// The empty.
        /// </value>
        public static ExtensionCapabilities Empty
        {
            get
            {
                // A new instance is returned on every read, so callers can change it without
                // affecting others.
                return new ExtensionCapabilities();
            }
        }


        /// <summary>
        /// Gets the only configuration options capability.
        /// </summary>
        /// <value>
        /// The only configuration option capability.
        /// </value>
        public static ExtensionCapabilities ConfigurationOnly
        {
            get
            {
                ExtensionCapabilities caps = new ExtensionCapabilities();
                // Setting only the parent enables every "Common.Options.*" capability through
                // inference.
                caps.AddCapability("Common.Options", true);
                return caps;
            }
        }

        /// <summary>
        /// Only the credential and network options are enabled. Their sibling options, and "Common"
        /// itself, stay disabled.
        /// </summary>
        public static ExtensionCapabilities PreAuthentication
        {
            get
            {
                ExtensionCapabilities caps = new ExtensionCapabilities();
                caps.AddCapability("Common.Options.Credentials", true);
                caps.AddCapability("Common.Options.Network", true);
                return caps;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Derived types never compare equal to the base type, or to each other.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            // Equality is by inferred values, not by the exact set of keys.
            return this.Equals(obj as ExtensionCapabilities);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Equality compares inferred values, so instances with different key sets can be equal;
            // only the type is shared by every pair of equal instances.
            return this.GetType().GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified <see cref="ExtensionCapabilities" />, is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="ExtensionCapabilities" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="ExtensionCapabilities" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(ExtensionCapabilities other)
        {
            if (other == null)
            {
                return false;
            }

            // Check that this instance is contained in other and other is contained in this,
            // since <key> could be the key in other, and vice-versa <key> could be the key in this..
            return this.IsContainedIn(other) && other.IsContainedIn(this);
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The output starts with a newline so that the numbered list begins on its own line
            // when appended to a log message.
            sb.Append(Environment.NewLine);
            int index = 0;
            foreach (var item in this.c_caps)
            {
                index += 1;
                sb.Append(index.ToString());
                sb.Append(": ");
                sb.Append(item.Key);
                sb.Append(": [");
                sb.Append(item.Value);
                sb.Append("]; ");
                sb.Append(Environment.NewLine);
            }

            return sb.ToString();
        }
    }
}
