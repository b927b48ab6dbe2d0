using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using evrania.mapi.stubbing;
using Evrania.Mapi.Remote;
using Evrania.Mapi.Stubbing;
using Evrania.Mapi.Stubbing.Model;
using ProtoBuf;
using Xunit;

namespace Evrania.Mapi.Stubbing.Tests
{
    /// <summary>
    /// The stub-viewer protocol as the service (027 StubServiceHost) joins it: a StubViewerServer whose
    /// SessionConnected hands in the session, fed 12-byte MessageHeader frames with protobuf bodies. The framing
    /// alone: NamedPipesServer cannot open its pipe under Mono (its pipe ACL reads WindowsIdentity.User, and its
    /// session thread reads the client's name with WindowsIdentity.GetCurrent(false): both unimplemented there).
    /// </summary>
    public class StubViewerProtocolTests
    {
        [Fact]
        public void HeaderIsTwelveLittleEndianBytesReadBackAsWritten()
        {
            var ms = new MemoryStream();
            new MessageHeader(0x01020304, 5, true, 0x10).Send(new BinaryWriter(ms));
            Assert.Equal(new byte[] { 4, 3, 2, 1, 5, 0, 1, 0, 0x10, 0, 0, 0 }, ms.ToArray());

            var header = MessageHeader.Receive(new BinaryReader(new MemoryStream(ms.ToArray())));
            Assert.Equal(new object[] { 0x01020304u, (ushort)5, true, 0x10u }, new object[] { header.SequenceIndex, header.Command, header.IsError, header.MessageLength });
        }

        [Fact]
        public void LogonDetailAndBodyFramesAreDecodedAndAnswered()
        {
            var session = new RecordingSession();
            session.Detail = new StubMessageDetail
            {
                EvraniaId = "msg-1",
                BodyFormats = MessageBodyFormat.Text | MessageBodyFormat.Html,
                Attachments = new[] { new StubAttachmentDetail { EvraniaId = "att-1", Md5 = "abc", ContentId = "cid", Name = "a.txt", Size = 12 } }
            };
            using (var client = new FrameLoopback(session))
            {
                var logon = client.Call(1, stub_viewer_method.logon, new msg_logon_request { profile_name = "Work", language_id = 1031, process_id = 77 });
                Assert.Equal(0u, logon.Header.MessageLength);
                Assert.Equal(@"DOMAIN\user|Work|de-DE|77", session.WindowsUserName + "|" + session.ProfileName + "|" + session.Culture.Name + "|" + session.ProcessId);

                var date = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc).ToFileTimeUtc();
                var detail = client.Call(2, stub_viewer_method.get_stubbed_message_details, new msg_get_stubbed_message_detail_request
                {
                    mailbox = "me@example.test", message_smash = "smash", message_date_low = unchecked((int)date), message_date_high = (int)(date >> 32)
                });
                var reply = detail.Body<msg_get_stubbed_message_detail_response>().message_detail;
                Assert.Equal("msg-1", reply.evrania_id);
                Assert.Equal(3, reply.body_formats);
                Assert.Equal(new[] { "att-1|abc|cid|a.txt|12" }, reply.attachments.Select(a => a.evrania_id + "|" + a.md5 + "|" + a.content_id + "|" + a.name + "|" + a.attach_size));
                Assert.Equal("me@example.test|smash", session.Requested);
                Assert.Equal(date, ((long)session.Date.dwHighDateTime << 32) | (uint)session.Date.dwLowDateTime);
                // The localized texts the session reports errors with come from the stubbing resources.
                Assert.Equal("Getting stubbed message timed out.", session.Resources["Stub_Timeout"]);
                Assert.Equal(6, session.Resources.Count(r => !string.IsNullOrEmpty(r.Value)));

                var body = client.Call(3, stub_viewer_method.get_message_body, new msg_get_message_body_request { mailbox = "me@example.test", message_id = "msg-1", format = message_body_format.body_format_plain });
                Assert.Equal("Text body of msg-1", body.Body<msg_get_message_body_response>().body);

                client.Close();
                Assert.True(session.ShutDown);
            }
        }

        [Fact]
        public void UnknownLanguageFallsBackAndUnknownCommandsFail()
        {
            var session = new RecordingSession();
            using (var client = new FrameLoopback(session))
            {
                client.Call(1, stub_viewer_method.logon, new msg_logon_request { profile_name = "Work", language_id = -5, process_id = 1 });
                Assert.Equal(CultureInfo.InstalledUICulture, session.Culture);

                var ex = Assert.Throws<ArgumentException>(() => client.Call(2, (stub_viewer_method)99, null));
                Assert.Contains("99", ex.Message);
            }
        }

        [Fact]
        public void AttachmentBytesAreReadInBlocksFromThePositionUntilAShortRead()
        {
            var session = new RecordingSession { Attachment = Enumerable.Range(0, 90010).Select(i => (byte)i).ToArray() };
            using (var client = new FrameLoopback(session))
            {
                var read = client.Call(1, stub_viewer_method.read_attachment_bytes, new msg_read_attachment_bytes_request { mailbox = "m", attachment_id = "att-1", pos = 10, count = 200000 });
                Assert.Equal(session.Attachment.Skip(10).ToArray(), read.Body<msg_read_attachment_bytes_response>().bin);
                Assert.Equal(new[] { 10, 81930 }, session.ReadPositions);
            }
        }

        [Fact]
        public void AClientThatDisconnectedIsBoundAgainWhenItReconnects()
        {
            using (var client = new FrameLoopback(new RecordingSession()))
            {
                client.Close();
                client.Connect();
                // A rejected session is disposed by the server.
                Assert.False(client.Disposed);
            }
        }

        private sealed class Reply
        {
            public MessageHeader Header;
            public byte[] Data;

            public T Body<T>()
            {
                using (var ms = new MemoryStream(Data))
                {
                    return Serializer.Deserialize<T>(ms);
                }
            }
        }

        /// <summary>
        /// Stands where NamedPipesServer and its session thread stand: the client's frame is read back with
        /// MessageHeader.Receive and raised as ExecuteCommand, and the reply is framed with MessageHeader.Send, with
        /// the request's sequence index and command, as the session thread does.
        /// </summary>
        private sealed class FrameLoopback : IAppServer, IAppServerSession
        {
            private readonly StubViewerServer _server;
            // Logon sets the calling thread's cultures (in the service, the session's own thread); put back on Dispose.
            private readonly CultureInfo _culture = CultureInfo.CurrentCulture, _uiCulture = CultureInfo.CurrentUICulture;

            public FrameLoopback(IStubViewerSession session)
            {
                _server = new StubViewerServer(this);
                _server.SessionConnected += (s, e) => e.Session = session;
                Connect();
            }

            public bool Disposed;

            public void Connect()
            {
                ClientConnected(this, new ClientConnectedEventArgs(this));
            }

            public event EventHandler<ClientConnectedEventArgs> ClientConnected;
            public event EventHandler<DisconnectedEventArgs> Disconnected;
            public event EventHandler<ExecuteCommandEventArgs> ExecuteCommand;

            public string ClientIdentity { get { return "client-1"; } }

            public Reply Call(uint sequence, stub_viewer_method method, object request)
            {
                var frame = new MemoryStream();
                var writer = new BinaryWriter(frame);
                var data = new byte[0];
                if (request != null)
                {
                    var body = new MemoryStream();
                    Serializer.NonGeneric.Serialize(body, request);
                    data = body.ToArray();
                }
                new MessageHeader(sequence, (ushort)method, false, (uint)data.Length).Send(writer);
                writer.Write(data);

                var reader = new BinaryReader(new MemoryStream(frame.ToArray()));
                var header = MessageHeader.Receive(reader);
                var args = new ExecuteCommandEventArgs(header, @"DOMAIN\user", reader.ReadBytes((int)header.MessageLength));
                ExecuteCommand(this, args);
                var response = args.GetResponseData() ?? new byte[0];

                var replyFrame = new MemoryStream();
                writer = new BinaryWriter(replyFrame);
                new MessageHeader(header.SequenceIndex, header.Command, false, (uint)response.Length).Send(writer);
                writer.Write(response);

                reader = new BinaryReader(new MemoryStream(replyFrame.ToArray()));
                var reply = new Reply { Header = MessageHeader.Receive(reader) };
                reply.Data = reader.ReadBytes((int)reply.Header.MessageLength);
                Assert.Equal(sequence, reply.Header.SequenceIndex);
                return reply;
            }

            public void Close()
            {
                Disconnected(this, new DisconnectedEventArgs());
            }

            public void Start()
            {
            }

            public void Stop()
            {
            }

            public void ThrowEvent(ushort commandIndex, byte[] eventData)
            {
            }

            public void Disconnect()
            {
            }

            public void Dispose()
            {
                Disposed = true;
                _server.Dispose();
                CultureInfo.CurrentCulture = _culture;
                CultureInfo.CurrentUICulture = _uiCulture;
            }
        }

        private sealed class RecordingSession : IStubViewerSession
        {
            public string WindowsUserName, ProfileName, Requested;
            public CultureInfo Culture;
            public int ProcessId;
            public FILETIME Date;
            public Dictionary<string, string> Resources;
            public StubMessageDetail Detail;
            public byte[] Attachment;
            public readonly List<int> ReadPositions = new List<int>();

            public void Logon(string windowsUserName, string profileName, CultureInfo uiCulture, int processId)
            {
                WindowsUserName = windowsUserName;
                ProfileName = profileName;
                Culture = uiCulture;
                ProcessId = processId;
            }

            public bool ShutDown;

            public void Shutdown()
            {
                ShutDown = true;
            }

            public StubMessageDetail GetMessageDetail(string mailbox, string messageSmash, FILETIME messageDate, IEnumerable<KeyValuePair<string, string>> resources)
            {
                Requested = mailbox + "|" + messageSmash;
                Date = messageDate;
                Resources = resources.ToDictionary(r => r.Key, r => r.Value);
                return Detail;
            }

            public string GetMessageBody(string mailbox, string messageId, MessageBodyFormat format, IEnumerable<KeyValuePair<string, string>> resources)
            {
                switch (format)
                {
                    case MessageBodyFormat.Text:
                        return "Text body of " + messageId;
                    case MessageBodyFormat.Html:
                        return "Html body of " + messageId;
                }
                throw new ArgumentException("format");
            }

            public void FetchAttachment(string mailbox, string attachmentId)
            {
            }

            public int ReadAttachment(string mailbox, string attachmentId, int position, byte[] buffer, int offset, int count)
            {
                ReadPositions.Add(position);
                var n = Math.Max(0, Math.Min(count, Attachment.Length - position));
                Array.Copy(Attachment, position, buffer, offset, n);
                return n;
            }
        }
    }
}
