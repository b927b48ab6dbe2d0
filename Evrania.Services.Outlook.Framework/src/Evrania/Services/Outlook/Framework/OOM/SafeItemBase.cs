/*
 * Base wrapper that holds an Outlook COM object and releases it on Dispose unless release is
 * suppressed. It also has a factory that wraps recognised items, and helpers that turn key/value
 * string lists into Base64 text and back. Subclasses supply window opening and the container
 * folder. The suppress flag lets a caller wrap an object it does not own, and Reassign overrides
 * the flag for a moment so a replaced object is still released.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using Evrania.Logging;
using Evrania.Services.Outlook.Framework.Mapi;

namespace Evrania.Services.Outlook.Framework.OOM
{
    public abstract class SafeItemBase: IDisposable
    {
        private static readonly ILog log = Log.Default.GetLogger<SafeItemBase>();
        public const string NoteClassName = "IPM.Note";
        public const string PostClassName = "IPM.Post";
        public const string MeetingClassName = "IPM.Schedule.Meeting";
        public const string SmtpAddrType = "SMTP";

        protected string _entryId;
        private object _original;
        private bool _suppressRelease;
        protected OutlookProfile _outlookProfile;

        protected SafeItemBase(object obj, bool suppressRelease)
        {
            _outlookProfile = null;
            _original = obj;
            _suppressRelease = suppressRelease;
        }

        protected SafeItemBase(OutlookProfile outlookProfile, object obj, bool suppressRelease)
        {
            _outlookProfile = outlookProfile;
            _original = obj;
            _suppressRelease = suppressRelease;
        }

        /// <summary>
        /// Only a MailItem is wrapped, as a SafeMailItem. Any other non-null object yields null and
        /// is released unless releaseUnrecognized is false, so with the default the caller must not
        /// use an unrecognised object afterwards.
        /// </summary>
        public static SafeItemBase CreateFromObject(object obj, bool releaseUnrecognized = true)
        {
            if (obj != null)
            {
                if (obj is Microsoft.Office.Interop.Outlook.MailItem)
                {
                    return new SafeMailItem(null, obj as Microsoft.Office.Interop.Outlook.MailItem);
                }
                if (releaseUnrecognized)
                {
                    ComObj<object>.SafeRelease(obj);
                }
            }
            return null;
        }

        public virtual string EntryId => _entryId;

        public virtual object UnsafeItemBase => _original;

        public virtual bool IsValid => _original != null;

        /// <summary>
        /// Setting _original to null after release makes repeated Dispose calls do nothing and
        /// makes IsValid return false.
        /// </summary>
        public virtual void Dispose()
        {
            if (_original != null && !_suppressRelease)
            {
                ComObj<object>.SafeRelease(_original);
                _original = null;
            }
        }

        public virtual void Dispose(bool garbageCollect)
        {
            if (_original != null && !_suppressRelease)
            {
                ComObj<object>.SafeRelease(_original, garbageCollect);
                _original = null;
            }
        }

        /// <summary>
        /// Example: with suppress set to true, the flag is cleared, Dispose releases the old
        /// object, the new one is stored, and the flag goes back to true. The new object is then
        /// still not released by this wrapper.
        /// </summary>
        protected void Reassign(object newObj)
        {
            // reset suppress flag so that we clean up older wrapping object
            bool originalSuppressFlagValue = _suppressRelease;
            _suppressRelease = false;
            Dispose();
            _original = newObj;
            _suppressRelease = originalSuppressFlagValue;
        }

        public bool SuppressRelease
        {
            get { return _suppressRelease; }
            set { _suppressRelease = value; }
        }

        /// <summary>
        /// Decodes text made by ToString. Empty input, bad Base64, a type refused by the binder, or
        /// a payload that is not a key/value sequence all return null, and any exception is logged.
        /// </summary>
        protected List<KeyValuePair<string, string>> FromString(string s)
        {
            if (!String.IsNullOrEmpty(s))
            {
                try
                {
                    MemoryStream memory = new MemoryStream(Convert.FromBase64String(s));
                    BinaryFormatter binary = new BinaryFormatter();
                    binary.Binder = new KeyValueListBinder();
                    IEnumerable<KeyValuePair<string, string>> collection = binary.Deserialize(memory) as IEnumerable<KeyValuePair<string, string>>;
                    return collection == null ? null : new List<KeyValuePair<string, string>>(collection);
                }
                catch (Exception exc)
                {
                    log.Error("failed to convert from string", exc);
                }
            }
            return null;
        }

        /// <summary>
        /// Serializes the collection with BinaryFormatter and Base64-encodes the bytes. A null
        /// collection returns null.
        /// </summary>
        protected string ToString(IEnumerable<KeyValuePair<string, string>> collection)
        {
            if (collection != null)
            {
                MemoryStream memory = new MemoryStream();
                BinaryFormatter binary = new BinaryFormatter();
                binary.Serialize(memory, collection);
                byte[] buffer = memory.ToArray();
                return Convert.ToBase64String(buffer);
            }
            return null;
        }

        public abstract void OpenItemWindow();

        public abstract SafeFolder GetContainerFolder();

        /// <summary>
        /// Limits deserialization to types from the assembly that defines object, matched only when
        /// the stream names an assembly starting with mscorlib, and only when IsAllowed accepts the
        /// type. Any other type throws a SerializationException, which FromString logs.
        /// </summary>
        private sealed class KeyValueListBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = assemblyName != null && assemblyName.StartsWith("mscorlib", StringComparison.Ordinal)
                    ? typeof(object).Assembly.GetType(typeName)
                    : null;
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Unexpected type: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Accepts string, arrays of accepted types, and System.Collections.Generic types whose
            /// generic arguments are all accepted, checked recursively. For example,
            /// List&lt;KeyValuePair&lt;string,string&gt;&gt; passes, while int or List&lt;int&gt;
            /// fails because int's namespace is System.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type == typeof(string))
                    return true;
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.Namespace != "System.Collections.Generic")
                    return false;
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                        return false;
                }
                return true;
            }
        }
    }
}
