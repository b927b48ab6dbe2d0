using System.Collections.Specialized;

namespace Evrania.Services.Outlook.Forms.Common {
    /// <summary>
    /// Values shared by the forms, taken once from the host's configuration before any form is
    /// built.
    /// </summary>
    public static class FormConstants {

        private static NameValueCollection s_values = new NameValueCollection();

        /// <summary>
        /// Keeps a copy of the given values; a later call replaces them.
        /// </summary>
        public static void Initialize(NameValueCollection values) {
            s_values = values == null ? new NameValueCollection() : new NameValueCollection(values);
        }
    }
}
