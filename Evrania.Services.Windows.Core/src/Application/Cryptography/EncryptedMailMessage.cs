/*
 * Turns an S/MIME message into readable parts. The bytes are first decoded as CMS enveloped data
 * and decrypted with a local key; if that fails, they are decrypted through the client's
 * IOutlookCallback channel. Any signed layers are then unwrapped, and the inner MIME is parsed for
 * the subject, bodies and attachments. All of this runs in the constructor, and the public members
 * only read the state it leaves. The raw-message constructor first pulls the enveloped attachment
 * out of the outer MIME and sends its body down the same byte path. Bytes that are not enveloped
 * data are tried as signed CMS instead, and that result goes into MailSignatureInfo.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Core.Application.Cryptography.MimeProtocol;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Cryptography;

namespace Evrania.Services.Windows.Core.Application.Cryptography
{
    /// <summary>
    /// Every property setter is private and used only on the constructor path, so nothing changes
    /// after construction. EncryptedMailMessageInfo is a snapshot of these values taken at the end
    /// of DecryptEnvelopedCms.
    /// </summary>
    public class EncryptedMailMessage : IEncryptedMailMessage
    {
        #region Properties

        private readonly ILog _log = LogFactory.GetLogger<EncryptedMailMessage>();

        /// <summary>
        /// Kept so GetAttachmentContent can fetch attachment bodies later. It is null when
        /// decryption never reached the MIME parse.
        /// </summary>
        private MailMimeEntityReader _mailMimeEntityReader;
        /// <summary>
        /// Holds the whole decrypted CMS content, before signed layers are unwrapped. SaveContent
        /// returns false and GetStringContent returns null while this field is null.
        /// </summary>
        private byte[] _content;

        /// <summary>
        /// Gets a value indicating whether this instance has been decrypted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is decrypted; otherwise, <c>false</c>.
        /// </value>
        public bool IsDecrypted { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance has been decoded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is decoded; otherwise, <c>false</c>.
        /// </value>
        public bool IsDecoded { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance has attachments.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has attachments; otherwise, <c>false</c>.
        /// </value>
        public bool HasAttachments { get; private set; }

        /// <summary>
        /// Gets the type of the content of the mail message.
        /// </summary>
        /// <value>
        /// The type of the content.
        /// </value>
        public string ContentType { get; private set; }

        /// <summary>
        /// Gets the plain content of the mail message.
        /// </summary>
        /// <value>
        /// The plain body.
        /// </value>
        public string PlainBody { get; private set; }

        /// <summary>
        /// Gets the HTML content of the mail message.
        /// </summary>
        /// <value>
        /// The HTML body.
        /// </value>
        public string HtmlBody { get; private set; }

        /// <summary>
        /// Gets the subject of the mail message.
        /// </summary>
        /// <value>
        /// The subject.
        /// </value>
        public string Subject { get; private set; }

        /// <summary>
        /// Gets the attachments contained within the mail message.
        /// </summary>
        /// <value>
        /// The attachments.
        /// </value>
        public MailAttachment[] Attachments { get; private set; }

        /// <summary>
        /// Gets the encrypted mail message information.
        /// </summary>
        /// <value>
        /// The encrypted mail message information.
        /// </value>
        public EncryptedMailMessageInfo EncryptedMailMessageInfo { get; private set; }

        /// <summary>
        /// Gets the mail message signature information.
        /// </summary>
        /// <value>
        /// The mail message signature information.
        /// </value>
        public MailSignatureInfo MailSignatureInfo { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptedMailMessage"/> class.
        /// </summary>
        /// <param name="mailMessageContent">Content of the mail message.</param>
        public EncryptedMailMessage(byte[] mailMessageContent)
        {
            // Both info objects get defaults first, so they are set even when decryption fails
            // early.
            Initialize();

            // The boolean result is discarded; callers learn what happened from IsDecrypted,
            // IsDecoded and MailSignatureInfo.IsDecoded.
            DecryptEnvelopedCms(mailMessageContent);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptedMailMessage"/> class.
        /// </summary>
        /// <param name="rawMessage">The raw message.</param>
        public EncryptedMailMessage(string rawMessage)
        {
            Initialize();

            // Subject may be set here from the outer headers before the inner message is parsed,
            // and it then takes precedence over the inner subject.
            DecryptEnvelopedCmsFromRawMessage(rawMessage);
        }

        private void Initialize()
        {
            EncryptedMailMessageInfo = new EncryptedMailMessageInfo();
            MailSignatureInfo = new MailSignatureInfo();
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Returns false for blank input, a parse failure, no attachment flagged
        /// IsEnvelopedAttachment, or any exception. Otherwise it returns DecryptEnvelopedCms for
        /// the first flagged attachment and ignores any later ones.
        /// </summary>
        private bool DecryptEnvelopedCmsFromRawMessage(string rawMessage)
        {
            if (string.IsNullOrWhiteSpace(rawMessage))
            {
                return false;
            }

            try
            {
                var mimeEntityParser = new MimeEntityParser(Encoding.UTF8.GetBytes(rawMessage));
                if (mimeEntityParser.IsMessageParsed)
                {
                    var message = mimeEntityParser.MailMessage;
                    // Set before decryption, because DecryptEnvelopedCms fills Subject only while
                    // it is still blank.
                    Subject = mimeEntityParser.MailMessage.Headers.Subject;

                    var attachments = message.FindAllAttachments();
                    foreach (var attachment in attachments)
                    {
                        if (attachment.IsEnvelopedAttachment)
                        {
                            return DecryptEnvelopedCms(attachment.Body);
                        }
                    }

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("The email does not contain an encrypted attachment message");
                    }
                }
                else
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Unable to parse raw mail message rfc822");
                    }
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to decrypt enveloped email from raw message", ex);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true once enveloped data was decoded and no exception escaped, even when
        /// ContentInfo was null or the inner MIME did not parse, so true does not mean the bodies
        /// were filled. Returns false for null input, for bytes that are not enveloped data, and
        /// for failures after decoding.
        /// </summary>
        private bool DecryptEnvelopedCms(byte[] mailMessageContent)
        {
            if (mailMessageContent == null)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Unable to decrypt because mail message content is null.");
                }
                return false;
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("Decrypting Enveloped Cms");
            }

            var envelopedCms = new EnvelopedCms();

            var plainBody = string.Empty;
            var htmlBody = string.Empty;
            // SafeDecryption writes this through an out parameter, which is by reference. After an
            // exception it therefore still shows whether Decode had succeeded, and the catch and
            // finally blocks rely on that.
            var isAlreadyDecoded = false;

            try
            {
                var decryptedContent = SafeDecryption(envelopedCms, mailMessageContent, out isAlreadyDecoded);

                if (envelopedCms.ContentInfo != null)
                {
                    // SafeDecryption returns bytes only from the client path. After a local
                    // Decrypt it returns null, and the plaintext is read from ContentInfo, which
                    // EnvelopedCms.Decrypt replaces with the decrypted content.
                    _content = decryptedContent ?? envelopedCms.ContentInfo.Content;
                    // ContentType is only ever assigned null, so the info snapshot carries null
                    // for it.
                    ContentType = null;

                    // Signed layers inside the decrypted MIME are peeled off recursively. A null
                    // result leaves the reader unparsed and the bodies empty.
                    var mimeEntityMailMessage = UnpackSignedCms(_content);
                    _mailMimeEntityReader = new MailMimeEntityReader(mimeEntityMailMessage);

                    if (_mailMimeEntityReader.IsMessageParsed)
                    {
                        if (string.IsNullOrWhiteSpace(Subject))
                        {
                            Subject = _mailMimeEntityReader.Subject;
                        }

                        _mailMimeEntityReader.GetMessageBody(out plainBody, out htmlBody);
                        HtmlBody = htmlBody;
                        PlainBody = plainBody;

                        HasAttachments = _mailMimeEntityReader.HasAttachments;
                        Attachments = _mailMimeEntityReader.MailAttachments;
                    }
                }
                else
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Decrypted Enveloped Content was null.");
                    }
                }

                // Built even when nothing parsed; in that case plainBody and htmlBody stay empty
                // strings and Attachments stays null.
                EncryptedMailMessageInfo = new EncryptedMailMessageInfo(IsDecrypted, isAlreadyDecoded, HasAttachments, ContentType, Subject, plainBody, htmlBody, Attachments);

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Decrypted Enveloped Cms Successfully.");
                }

                return true;
            }
            catch (Exception ex)
            {
                // Decode never succeeded, so the bytes are tried as signed CMS. If Decode had
                // succeeded, the failure came later (for example from SignedCms.Decode in
                // UnpackSignedCms), and the signature attempt is skipped.
                if (!isAlreadyDecoded)
                {
                    MailSignatureInfo = DecryptSignedCms(mailMessageContent);
                }

                // A successful signature decode counts as an expected outcome, so it returns false
                // without logging an error.
                if (MailSignatureInfo.IsDecoded)
                {
                    return false;
                }

                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to decrypt enveloped email message.", ex);
                }
            }
            finally
            {
                // Runs on every exit from the try block, so IsDecoded reports whether
                // EnvelopedCms.Decode accepted the bytes; the null-input return skips it and
                // leaves IsDecoded false.
                IsDecoded = isAlreadyDecoded;
            }

            return false;
        }

        /// <summary>
        /// Signals three outcomes. A CryptographicException from Decode is rethrown with isDecoded
        /// false. A successful local decryption returns null with IsDecrypted set. A failed local
        /// Decrypt falls back to the client and returns its bytes, or null. Exceptions of other
        /// types pass through.
        /// </summary>
        private byte[] SafeDecryption(EnvelopedCms envelopedCms, byte[] mailMessageContent, out bool isDecoded)
        {
            isDecoded = false;

            try
            {
                envelopedCms.Decode(mailMessageContent);
                // Set between Decode and Decrypt so the catch can tell which of the two threw.
                isDecoded = true;
                envelopedCms.Decrypt();
                IsDecrypted = true;
            }
            catch (System.Security.Cryptography.CryptographicException ex)
            {
                // Content that is not enveloped data goes to the caller, which tries it as signed.
                if (!isDecoded)
                {
                    throw;
                }

                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to decrypt enveloped email message. Attempting to decrypt on client via outlook service.", ex);
                }

                // can't decrypt because this server doesn't have the corresponding private certificate. 
                // Decrypt on the client where we will have the private key via outlook.
                var decryptionResult = DecryptEnvelopedCmsOnClient(mailMessageContent);
                // When the client returns null, IsDecrypted stays false and the caller falls back
                // to envelopedCms.ContentInfo.Content, which Decrypt has not replaced.
                if (decryptionResult != null)
                {
                    IsDecrypted = true;
                }
                return decryptionResult;
            }

            return null;
        }

        /// <summary>
        /// Asks the connected client, through the WCF duplex callback channel of the current
        /// operation, to decrypt the bytes, and waits at most 120000 ms (two minutes). Returns null
        /// for null input, on any exception (including when there is no operation context), or when
        /// the call has not finished in time.
        /// </summary>
        private byte[] DecryptEnvelopedCmsOnClient(byte[] encryptedMailMessageContent)
        {
            if (encryptedMailMessageContent == null)
            {
                return null;
            }

            byte[] result = null;
            try
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Requesting digital certificates from outlook service.");
                }

                var outlook = OperationContext.Current.GetCallbackChannel<IOutlookCallback>();
                var cancellationTokenSource = new System.Threading.CancellationTokenSource();
                // The token serves as both state and task token, so cancelling stops the delegate
                // only if it has not yet started; a callback call already in progress is not
                // interrupted.
                var task = Task.Factory.StartNew(state =>
                {
                    ((CancellationToken)state).ThrowIfCancellationRequested();

                    // Written from the worker thread into the captured local and read below after
                    // Wait returns.
                    result = outlook.DecryptEnvelopedCms(encryptedMailMessageContent);

                }, cancellationTokenSource.Token, cancellationTokenSource.Token);

                // An exception thrown inside the task surfaces here as an AggregateException and
                // is caught below.
                var completed = task.Wait(120000, cancellationTokenSource.Token);
                if (!completed)
                {
                    // After a timeout, result is returned as it stands, which is null unless the
                    // callback has already finished.
                    cancellationTokenSource.Cancel();
                }

            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to retrieve certificates from outlook service", ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Parses the bytes as MIME; if a part is flagged IsEnvelopedAttachment, it decodes that
        /// part as SignedCms and recurses on its content. Example: decrypted MIME whose only
        /// attachment carries signed data yields the MIME inside that data, not the outer wrapper.
        /// A message with no flagged part is returned as is, a parse failure returns null, and a
        /// decode failure throws.
        /// </summary>
        private MimeEntityMailMessage UnpackSignedCms(byte[] content)
        {
            if (content == null)
            {
                return null;
            }

            MimeEntityMailMessage message = null;

            if (_log.IsDebugEnabled)
            {
                _log.Debug("Parsing decoded signed cms message.");
            }

            var mailMessage = new MimeEntityParser(content);
            if (mailMessage.IsMessageParsed)
            {
                message = mailMessage.MailMessage;
                var messageParts = message.FindAllAttachments();
                if (messageParts == null || !messageParts.Any())
                {
                    return message;
                }

                foreach (var part in messageParts)
                {
                    if (part.IsEnvelopedAttachment)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("Decoding signed cms message.");
                        }

                        var signedCms = new SignedCms();
                        signedCms.Decode(part.Body);
                        message = UnpackSignedCms(signedCms.ContentInfo.Content);
                        // Only the first flagged part is unwrapped.
                        break;
                    }
                }
            }
            else
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Unable to parse decrypted signed cms message.");
                }
            }

            return message;
        }

        /// <summary>
        /// Returns the MailSignatureInfo built by MailSignature, or a fresh default one if
        /// constructing MailSignature throws.
        /// </summary>
        private MailSignatureInfo DecryptSignedCms(byte[] signatureContent)
        {
            var signatureInfo = new MailSignatureInfo();

            try
            {
                var mailSignature = new MailSignature(signatureContent);
                signatureInfo = mailSignature.MailSignatureInfo;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to decode signature content.", ex);
                }
            }

            return signatureInfo;
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Saves the in-memory binary content to file.
        /// </summary>
        /// <param name="file">The file.</param>
        public bool SaveContent(string file)
        {
            // A blank path or missing decrypted content returns false before the file system is
            // touched.
            if (string.IsNullOrWhiteSpace(file)
                || _content == null)
            {
                return false;
            }

            try
            {
                // File.WriteAllBytes creates the file or overwrites an existing one.
                File.WriteAllBytes(file, _content);
                return true;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error(string.Format("Unable to save decrypted content content to {0}", file), ex);
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the stream content of the decrypted mime message.
        /// </summary>
        /// <returns></returns>
        public string GetStringContent()
        {
            if (_content == null)
            {
                return null;
            }
            try
            {
                // Encoding.UTF8 replaces invalid byte sequences with U+FFFD instead of throwing,
                // so binary content yields altered text rather than null.
                return Encoding.UTF8.GetString(_content);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to get string content from byte array.", ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the attachment content specified by a given sha256
        /// </summary>
        /// <param name="sha256"></param>
        /// <returns></returns>
        public byte[] GetAttachmentContent(string sha256)
        {
            // Null when no reader was built. The reader also returns null for a blank or unknown
            // hash, and it searches only the attachments it cached when DecryptEnvelopedCms read
            // MailAttachments.
            return _mailMimeEntityReader?.GetAttachmentContent(sha256);
        }

        #endregion

    }
}
