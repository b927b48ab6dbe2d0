/*
 * Reads, writes, checks and deletes named text user properties on one Outlook mail item that the
 * caller supplies and keeps owning. Each operation fetches UserProperties, then the named
 * UserProperty, afresh and wraps both in ComObj. They are released when the using blocks end, and
 * each release also requests an optimized garbage collection. A lookup that yields nothing usable
 * as a UserProperty leaves its wrapper invalid, and every member treats that as a missing
 * property.
 */
using System;
using System.Reflection;
using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.Framework.Mapi;
using Exception = System.Exception;

namespace Evrania.Services.Outlook.Framework.OOM
{
    public class SafeUserPropertiesContainer
    {
        private readonly MailItem _unsafeMailItem;
        private static readonly ILog Logger = Logging.Log.Default.GetLogger<SafeUserPropertiesContainer>();

        public SafeUserPropertiesContainer(MailItem unsafeMailItem)
        {
            if (unsafeMailItem == null) 
            {
                throw new ArgumentNullException(nameof(unsafeMailItem));
            }

            _unsafeMailItem = unsafeMailItem;
        }

        public bool Exists(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            using (ComObj<UserProperties> up = new ComObj<UserProperties>(_unsafeMailItem.UserProperties)) 
            {
                using (ComObj<UserProperty> cup = new ComObj<UserProperty>(up.Value[key]))
                {
                    // True only when the lookup returned a UserProperty; the property's value is
                    // not examined.
                    return cup.IsValid;
                }
            }
        }

        /// <summary>
        /// Delete a given key and its value
        /// </summary>
        /// <param name="key">The key of the property</param>
        public void Delete(string key) 
        {
            if (key == null) 
            {
                throw new ArgumentNullException(nameof(key));
            }

            using (ComObj<UserProperties> up = new ComObj<UserProperties>(_unsafeMailItem.UserProperties))
            {
                using (ComObj<UserProperty> cup = new ComObj<UserProperty>(up.Value[key]))
                {
                    if (cup.IsValid)
                    {
                        cup.Value.Delete();
                    }
                }
            }
        }

        public string this[string key] {
            get {
                if (key == null) {
                    throw new ArgumentNullException(nameof(key));
                }

                using (ComObj<UserProperties> up = new ComObj<UserProperties>(_unsafeMailItem.UserProperties)) {
                    using (var cup = new ComObj<UserProperty>(up.Value[key]))
                    {
                        if (cup.IsValid)
                        {
                            // Returns the property's current value. An absent key gives null
                            // rather than an exception.
                            return cup.Value.Value;
                        }
                    }
                }

                return null;
            }
            
            set {
                if (key == null) {
                    throw new ArgumentNullException(nameof(key));
                }

                using (ComObj<UserProperties> up = new ComObj<UserProperties>(_unsafeMailItem.UserProperties)) {
                    using (var cup = new ComObj<UserProperty>(up.Value[key])) {
                        // An existing property keeps its type and is updated in place.
                        if (cup.IsValid) {
                            cup.Value.Value = value;
                            HideValueInOutlookUi(cup);
                            // Returns before Save, so only the add path below saves the mail item.
                            return;
                        }
                    }
                    // New properties are created as olText, and passing false as the third
                    // argument keeps them out of the folder fields.
                    using (var nup = new ComObj<UserProperty>(up.Value.Add(key, OlUserPropertyType.olText, false))) {
                        nup.Value.Value = value;
                        HideValueInOutlookUi(nup);
                    }

                    _unsafeMailItem.Save();
                }
            }
        }

        private static void HideValueInOutlookUi(ComObj<UserProperty> nuprop) {
            if (nuprop == null || nuprop.Value == null) {
                return;
            }
            try {
                var t = nuprop.Value.GetType();
                var value = t.InvokeMember("[DispID=107]", BindingFlags.GetProperty, null, nuprop.Value, null);
                // Clears bit 0x4 of the value read through dispatch ID 107 and leaves the other
                // bits alone, so 7 becomes 3 and 3 stays 3.
                var newValue = (long.Parse(value.ToString()) & (~0x4));
                t.InvokeMember("[DispID=107]", BindingFlags.SetProperty, null, nuprop.Value, new object[] { newValue });
            } catch(Exception exc) {
                if(Logger.IsErrorEnabled) {
                    Logger.Error("Failed to hide user property.", exc);
                }
            }
        }
    }
}
