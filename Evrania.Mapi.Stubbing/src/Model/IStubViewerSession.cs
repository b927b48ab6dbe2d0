using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices.ComTypes;

namespace Evrania.Mapi.Stubbing.Model {
    /// <summary>
    ///     Specifies the format in which the body is returned.
    /// </summary>
    [Flags]
    public enum MessageBodyFormat {
        /// <summary>
        /// None is zero, the default for this type. The wire enum has no zero member.
        /// </summary>
        None,
        /// <summary>
        /// PlainText and Html take the implicit values 1 and 2, the same numbers as
        /// body_format_plain and body_format_html on the wire. Reordering or inserting members
        /// would shift them.
        /// </summary>
        PlainText,
        Html,
        /// <summary>
        /// The name the stub session (027) uses for PlainText.
        /// </summary>
        Text = PlainText
    }

    /// <summary>
    ///     Provides methods allowing the logging in and user identification with the stub viewer, and
    ///     opening, fetching and viewing stubbed messages.
    /// </summary>
    public interface IStubViewerSession {
        void Logon(string windowsUserName, string profileName, CultureInfo uiCulture, int processId);
        void Shutdown();
        StubMessageDetail GetMessageDetail(string mailbox, string messageSmash, FILETIME messageDate, IEnumerable<KeyValuePair<string, string>> resources);
        string GetMessageBody(string mailbox, string messageId, MessageBodyFormat format, IEnumerable<KeyValuePair<string, string>> resources);
        void FetchAttachment(string mailbox, string attachmentId);
        int ReadAttachment(string mailbox, string attachmentId, int position, byte[] buffer, int offset, int count);
    }
}
