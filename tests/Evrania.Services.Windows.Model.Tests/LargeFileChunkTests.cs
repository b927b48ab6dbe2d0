using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.ServiceModel;
using Castle.DynamicProxy;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using Evrania.Services.Windows.Interfaces.Faults;
using Evrania.Services.Windows.Model.LargeFileSend;
using Xunit;

namespace Evrania.Services.Windows.Model.Tests
{
    public class LargeFileChunkTests
    {
        /// <summary>
        /// The cloud service as far as a chunk upload goes: keeps what UploadChunk is sent, and
        /// answers with the fault it is given.
        /// </summary>
        private class UploadRecorder : IInterceptor
        {
            public object[] Arguments;
            public byte[] Content;
            public FaultException<McFault> Fault;

            public void Intercept(IInvocation invocation)
            {
                Assert.Equal(nameof(IMsoService.UploadChunk), invocation.Method.Name);
                Arguments = invocation.Arguments;
                var content = new MemoryStream();
                ((Stream)invocation.Arguments[3]).CopyTo(content);
                Content = content.ToArray();
                if (Fault != null)
                    throw Fault;
            }
        }

        [Fact]
        public void ChunkCarriesItsSha256AndUploadsItsWholeContent()
        {
            var data = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
            var recorder = new UploadRecorder();
            var msoService = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IMsoService>(recorder);

            var stream = new MemoryStream(data);
            var chunk = LargeFileChunk.GetChunk(stream, 1000, data.Length);
            chunk.Upload(msoService, "file-hash", stream);

            var sha256 = string.Concat(SHA256.Create().ComputeHash(data).Select(b => b.ToString("x2")));
            Assert.Equal(sha256, chunk.Sha256, ignoreCase: true);
            Assert.Equal(new object[] { "file-hash", chunk.Sha256, (long)data.Length }, recorder.Arguments.Take(3));
            Assert.Equal(data, recorder.Content);
            Assert.Equal(1000 + data.Length, chunk.EndPosition);

            // A lost upload id is no error for the chunk; any other fault is.
            stream.Position = 0;
            recorder.Fault = McFault.CreateFault(McFault.FaultReason.INVALID_UPLOADID, "gone");
            chunk.Upload(msoService, "file-hash", stream);
            stream.Position = 0;
            recorder.Fault = McFault.CreateFault(McFault.FaultReason.GeneralError, "failed");
            Assert.Throws<FaultException<McFault>>(() => chunk.Upload(msoService, "file-hash", stream));
        }

        /// <summary>
        /// The cloud service as far as sending a message goes: keeps the Bcc it is sent and
        /// answers that the send completed at once. Any other call (the repository's) does nothing.
        /// </summary>
        private class SendRecorder : IInterceptor
        {
            public IEnumerable<MailAddress> Bcc;

            public void Intercept(IInvocation invocation)
            {
                if (invocation.Method.Name != nameof(IMsoService.SendLargeFileMessage))
                    return;
                Bcc = (IEnumerable<MailAddress>)invocation.Arguments[6];
                invocation.Arguments[15] = "";
                invocation.Arguments[16] = true;
                invocation.ReturnValue = "token";
            }
        }

        [Fact]
        public void AReceiptWithoutASenderGoesToTheSessionMailbox()
        {
            // The message reads its chunk size through ConfigMgr, and the tool feed behind it is
            // read once per run: ConfigMgrTests must write that feed first.
            RuntimeHelpers.RunClassConstructor(typeof(ConfigMgrTests).TypeHandle);
            var recorder = new SendRecorder();
            var generator = new ProxyGenerator();
            var message = new LargeFileMessage(null, "subject", new[] { MailAddress.FromAddress("to@example.com") }, null, null,
                null, "body", BodyType.PlainText, new List<ILargeFileAttachment>(), "entry",
                new LfsMetaData(LfsMetaData.FileShareMode.TransferExpire, sendReceipt: true));

            Assert.True(message.Send(generator.CreateInterfaceProxyWithoutTarget<IMsoService>(recorder),
                ClientSessionId.Create("user", "profile", "me@example.com", 1), 1,
                generator.CreateInterfaceProxyWithoutTarget<ILargeFileSendRepository>(recorder), ""));
            Assert.Equal(new[] { "me@example.com" }, recorder.Bcc.Select(a => a?.Address));
        }
    }
}
