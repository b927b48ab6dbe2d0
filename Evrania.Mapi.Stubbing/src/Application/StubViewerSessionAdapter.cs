/*
 * Connects one remote application-server session to a stub viewer session. Each incoming command
 * is read from the header's command number, its protobuf request is decoded, the matching stub
 * session call is made, and the reply is encoded into ResponseData. Logon should come first. It
 * sets the handling thread's cultures and builds the localized resource dictionary that the detail
 * and body calls pass on; before logon those calls get an empty dictionary. A Disconnected event
 * shuts the stub session down.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ProtoBuf;
using Evrania.Mapi.Remote;
using evrania.mapi.stubbing;
using Evrania.Logging;
using Evrania.Mapi.Stubbing.Model;
using System.Threading;

namespace Evrania.Mapi.Stubbing.Application
{
    /// <summary>
    /// StubViewerServer creates one adapter per client identity in BindSession and keeps it until
    /// that session disconnects.
    /// </summary>
    internal class StubViewerSessionAdapter : IDisposable
    {
        #region Members
        private readonly ILog _log = Log.Default.GetLogger(typeof(StubViewerSessionAdapter));

        private readonly IAppServerSession _appSession = null;
        private readonly IStubViewerSession _stubSession = null;
        /// <summary>
        /// Starts empty and is replaced as a whole at each logon, so detail and body calls made
        /// before logon pass an empty dictionary.
        /// </summary>
        private Dictionary<string, string> _resources = new Dictionary<string, string>();
        /// <summary>
        /// Replaced at logon by the culture the client asked for, or reset to the installed UI
        /// culture if that lookup fails.
        /// </summary>
        private CultureInfo _uiCulture = CultureInfo.InstalledUICulture;
        #endregion

        #region Constructors
        /// <summary>
        /// Both arguments are checked before any handler is attached, so a failed construction
        /// leaves the app session unsubscribed.
        /// </summary>
        public StubViewerSessionAdapter(IAppServerSession appSession, IStubViewerSession stubSession)
        {
            if (appSession == null) { throw new ArgumentNullException("appSession"); }
            if (stubSession == null) { throw new ArgumentNullException("stubSession"); }

            _appSession = appSession;
            _stubSession = stubSession;

            // Client commands.
            _appSession.ExecuteCommand += ExecuteAppServerCommand;

            // Notifications.
            _appSession.Disconnected += SessionDisconnected;

            if (_log.IsDebugEnabled) { _log.Debug("STUB: Adapter Connected, Client = {0}", appSession.ClientIdentity); }
        }
        #endregion

        #region Mediators
        /// <summary>
        /// Subscribed in the constructor, before BindSession adds its own Disconnected handler, so
        /// the stub session is shut down and then the server drops its entry for this client.
        /// </summary>
        private void SessionDisconnected(object sender, DisconnectedEventArgs e)
        {
            if (_log.IsDebugEnabled) { _log.Debug("STUB: Adapter Disconnected, Client = {0}.", _appSession.ClientIdentity); }
            _stubSession.Shutdown();
        }
        #endregion

        #region RPC Commands
        /// <summary>
        /// Executes a command on hte remove application server.
        /// </summary>
        private void ExecuteAppServerCommand(object sender, ExecuteCommandEventArgs e)
        {
            // Always start with no response.
            e.ResponseData = null;

            if (_log.IsDebugEnabled) { _log.Debug("STUB: ExecuteAppServerCommand, Command = {0}.", e.Header.Command); }

            // The header's command number is cast straight to the enum; any value without a case
            // goes to default and throws, leaving ResponseData null.
            switch ((stub_viewer_method)e.Header.Command)
            {
                case stub_viewer_method.logon:
                    {
                        msg_logon_request logonData = Deserialize<msg_logon_request>(e.RequestData);
                        if (_log.IsDebugEnabled)
                        {
                            // Logs the thread's culture as it was before the client's language is
                            // applied below.
                            _log.Debug("STUB: Logon, CurrentUICulture = {0}.", Thread.CurrentThread.CurrentUICulture);
                        }

                        try
                        {
                            // language_id is treated as a culture identifier number; an unknown
                            // number makes GetCultureInfo throw, and the catch falls back rather
                            // than failing the logon.
                            _uiCulture = CultureInfo.GetCultureInfo(logonData.language_id);
                        }
                        catch
                        {
                            _uiCulture = CultureInfo.InstalledUICulture;
                            if (_log.IsErrorEnabled)
                            {
                                _log.Error("STUB: Logon, failed to resolve culture for language ID: 0x{0:X8}.  Using InstalledUICulture = {1}", logonData.language_id, _uiCulture);
                            }
                        }

                        // Both cultures are set on the thread handling this command before
                        // GetMessageDetailResources runs, so the strings it reads are taken while
                        // the logon culture is current.
                        Thread.CurrentThread.CurrentUICulture = _uiCulture;
                        Thread.CurrentThread.CurrentCulture = _uiCulture;
                        _resources = GetMessageDetailResources();
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("STUB: Logon, Culture-specific resources loaded for CurrentUICulture = {0}.", Thread.CurrentThread.CurrentUICulture);
                        }

                        // The resolved culture, not the raw language_id, is what the stub session
                        // receives.
                        _stubSession.Logon(e.UserName, logonData.profile_name, _uiCulture, logonData.process_id);
                    }
                    break;
                case stub_viewer_method.get_stubbed_message_details:
                    {
                        msg_get_stubbed_message_detail_request data = Deserialize<msg_get_stubbed_message_detail_request>(e.RequestData);
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("STUB: GetMessageDetail, Mailbox = {0}, Smash = {1}.", data.mailbox, data.message_smash);
                        }

                        // The two signed 32-bit halves from the request are placed unchanged into
                        // the FILETIME's high and low words.
                        StubMessageDetail detail = _stubSession.GetMessageDetail(data.mailbox, data.message_smash, new System.Runtime.InteropServices.ComTypes.FILETIME() { dwHighDateTime = data.message_date_high, dwLowDateTime = data.message_date_low }, _resources);
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("STUB: GetMessageDetail, returned Token = {0}, Attachment count = {1}.", detail.EvraniaId, detail.Attachments != null ? detail.Attachments.Length.ToString() : "N/A");
                        }

                        // The model's BodyFormats enum travels as its numeric value in an int
                        // field.
                        stub_message_detail msgdetail = new stub_message_detail { evrania_id = detail.EvraniaId, body_formats = (int)detail.BodyFormats };
                        // A null or empty attachment array leaves the reply's list empty, so no
                        // attachment entries are written.
                        if ((detail.Attachments != null) && (detail.Attachments.Length > 0))
                        {
                            // Copies each attachment field by field; EvraniaId becomes the token
                            // the client later sends back as attachment_id.
                            msgdetail.attachments.AddRange(detail.Attachments.Select(attachment => new stub_attachment_detail
                            {
                                md5 = attachment.Md5,
                                evrania_id = attachment.EvraniaId,
                                content_id = attachment.ContentId,
                                name = attachment.Name,
                                attach_size = attachment.Size
                            }));
                        }

                        e.ResponseData = Serialize(new msg_get_stubbed_message_detail_response
                        {
                            message_detail = msgdetail
                        });
                    }
                    break;
                case stub_viewer_method.get_message_body:
                    {
                        var data = Deserialize<msg_get_message_body_request>(e.RequestData);
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("STUB: GetMessageBody, Mailbox = {0}, Token = {1}.", data.mailbox, data.message_id);
                        }

                        // The wire format value is cast to MessageBodyFormat by number. A null
                        // body is not written, so a reader sees the response field's default empty
                        // string.
                        string body = _stubSession.GetMessageBody(data.mailbox, data.message_id, (MessageBodyFormat)data.format, _resources);
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("STUB: GetMessageBody, returned body size = {0}.", body != null ? body.Length.ToString() : "N/A");
                        }

                        e.ResponseData = Serialize(new msg_get_message_body_response
                        {
                            body = body
                        });
                    }
                    break;
                case stub_viewer_method.fetch_attachment:
                    {
                        var data = Deserialize<msg_fetch_attachment_request>(e.RequestData);
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("STUB: FetchAttachment, Mailbox = {0}, Token = {1}.", data.mailbox, data.attachment_id);
                        }

                        // FetchAttachment produces no reply data, so ResponseData stays null for
                        // this command.
                        _stubSession.FetchAttachment(data.mailbox, data.attachment_id);
                    }
                    break;
                case stub_viewer_method.read_attachment_bytes:
                    {
                        var data = Deserialize<msg_read_attachment_bytes_request>(e.RequestData);
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("STUB: ReadAttachment, Mailbox = {0}, Size = {1}, Token = {2}.", data.mailbox, data.count, data.attachment_id);
                        }

                        // A negative count is rejected before any buffer is sized from it.
                        if (data.count < 0)
                        {
                            throw new ArgumentOutOfRangeException("count", "Requested byte count must not be negative: " + data.count.ToString());
                        }

                        // Read the attachment in blocks, so the buffer only grows with the data actually read.
                        const int readBlockSize = 81920;
                        byte[] buffer;
                        int bytesRead = 0;
                        using (var received = new MemoryStream())
                        {
                            // The block is capped at the requested count, so small reads allocate
                            // small buffers. A count of 0 gives an empty block, skips the loop and
                            // returns an empty array.
                            byte[] block = new byte[Math.Min(data.count, readBlockSize)];
                            while (bytesRead < data.count)
                            {
                                // For a count of 200000 the requests are 81920, 81920 and then
                                // 36160 bytes.
                                int requested = Math.Min(block.Length, data.count - bytesRead);
                                // Each call reads from the client's starting position plus the
                                // bytes already gathered, so successive blocks continue where the
                                // last one ended.
                                int read = _stubSession.ReadAttachment(data.mailbox, data.attachment_id, data.pos + bytesRead, block, 0, requested);
                                // A zero or negative return ends the read with whatever has been
                                // gathered.
                                if (read <= 0) { break; }

                                received.Write(block, 0, read);
                                bytesRead += read;

                                // A read shorter than requested is taken as the end of the data,
                                // so no further call is made.
                                if (read < requested) { break; }
                            }

                            // The array holds exactly bytesRead bytes, which may be fewer than the
                            // count asked for.
                            buffer = received.ToArray();
                        }

                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("STUB: ReadAttachment, returned {0} bytes.", bytesRead);
                        }

                        // Pack the byte data for transmission to the client.
                        e.ResponseData = Serialize(new msg_read_attachment_bytes_response
                        {
                            bin = buffer
                        });
                    }
                    break;
                default:
                    throw new ArgumentException("Unknown command: " + e.Header.Command.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Maps fixed keys to localized message texts. It is rebuilt on each logon and handed to
        /// the stub session with every detail and body request.
        /// </summary>
        private Dictionary<string, string> GetMessageDetailResources()
        {
            return new Dictionary<string, string>
            {
                { "Stub_Timeout", MapiStubbingResources.GettingStubMessageTimedOut },
                { "Stub_AuthRequired", MapiStubbingResources.PleaseAuthenticateWithEvraniaAccountToViewYourStubbedMessages },
                { "Stub_DetailedDetailsError", MapiStubbingResources.UnableToLoadStubbedMessageDetailsIfThisProblemPersistsPleaseContact_T },
                { "Stub_ExpiredMessage", MapiStubbingResources.StubbedMessageHasExpired },
                { "Stub_UnknownError", MapiStubbingResources.AnErrorHasOccurredWhileLoadingTheStubbedMessage },

                { "Stub_DetailedBodyError", MapiStubbingResources.UnableToLoadStubbedMessageBodyIfThisProblemPersistsPleaseContactYour_T },
            };
        }

        #region Proto Buffer Serialization
        /// <summary>
        /// The MemoryStream wraps the request bytes without copying them; a null array makes its
        /// constructor throw ArgumentNullException.
        /// </summary>
        private static T Deserialize<T>(byte[] messageData)
        {
            using (var stream = new MemoryStream(messageData))
            {
                return Serializer.Deserialize<T>(stream);
            }
        }

        /// <summary>
        /// A null instance yields null. Otherwise the message is written to a fresh stream and
        /// returned as a new array; every caller here passes a newly built response.
        /// </summary>
        private static byte[] Serialize<T>(T instance) where T : class
        {
            return (instance == null) ? null : new Func<byte[]>(() =>
            {
                using (var stream = new MemoryStream())
                {
                    Serializer.Serialize(stream, instance);
                    return stream.ToArray();
                }
            })();
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// StubViewerServer.Dispose calls this for each bound adapter. Event handlers stay attached
        /// and the stub session keeps running; only SessionDisconnected shuts it down.
        /// </summary>
        public void Dispose()
        {
            // Nothing to do here.
        }
        #endregion
    }
}
