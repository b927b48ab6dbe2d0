/*
 * Rebuilds an HTML mail body so that inline images referenced through cid: sources point at local
 * temporary files instead. RebuildBodyAsync first picks the body, switching to the signed or
 * encrypted alternate body when one is present. It then uses HtmlInlineAttachmentFinder to pair
 * each cid with an attachment, downloads that attachment through the retriever service into a temp
 * folder, and substitutes a file URI for the cid. Both the body and the list of written paths are
 * instance state that the rebuild mutates, and GetGeneratedFilePaths exposes that list.
 */
namespace Evrania.Services.Outlook.Extension.Common
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    using Evrania.Logging;
    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Outlook.Extension.Server.Interfaces;

    /// <summary>
    /// A class to build html body containing inline attachments after refresh.
    /// </summary>
    public class HtmlInlineAttachmentsBuilder
    {
        private readonly MailMessage _msg;

        private readonly IServiceAgentMessageRetriever _service;

        private const string EvraniaAttachFolder = "EvraniaAttachments";

        private ILog _log = Log.Default.GetLogger<HtmlInlineAttachmentsBuilder>();

        /// <summary>
        /// Not readonly because the rebuild replaces it with an alternate body and then rewrites
        /// its cid references in place.
        /// </summary>
        private string _htmlBody;

        /// <summary>
        /// Receives the full path of every file the rebuild writes.
        /// </summary>
        private List<string> _paths = new List<string>(); 

        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlInlineAttachmentsBuilder"/> class.
        /// </summary>
        /// <param name="msg"><see cref="MailMessage"/> instance.</param>
        /// <param name="htmlBody">Html body.</param>
        /// <param name="service"><see cref="IServiceAgentMessageRetriever"/> instance for retrieving attachments.</param>
        public HtmlInlineAttachmentsBuilder(MailMessage msg, string htmlBody, IServiceAgentMessageRetriever service)
        {
            if (msg == null)
            {
                throw new ArgumentNullException("msg");
            }

            if (service == null)
            {
                throw new ArgumentNullException("service");
            }

            _msg = msg;
            _htmlBody = htmlBody;
            _service = service;
        }

        /// <summary>
        /// Gets the list of file paths that have been saved as attachments.
        /// </summary>
        /// <returns><see cref="IEnumerable{T}"/> for paths</returns>
        public IEnumerable<string> GetGeneratedFilePaths()
        {
            // Hands out the live list rather than a copy, so it is complete only once the rebuild
            // task has finished.
            return _paths;
        } 

        /// <summary>
        /// Create html object asynchronous.
        /// </summary>
        /// <param name="ct"><see cref="CancellationToken"/> instance for the ability to cancel the task.</param>
        /// <returns><see cref="Task{T}"/> returning the HTML string.</returns>
        public Task<string> RebuildBodyAsync(CancellationToken ct)
        {
            // This check runs on the constructor-supplied body, before any alternate is chosen, so
            // an empty outer body yields an empty result even for signed or encrypted messages.
            if (string.IsNullOrEmpty(_htmlBody))
            {
                return Task.FromResult<string>(string.Empty);
            }

            // Attachments always come from the outer message, even when an alternate body is used.
            var attachments = _msg.Attachments;

            // For encapsulated messages, use the appropriate alternate html body
            if (_msg.IsSigned && _msg.SignedMailMessageInfo != null)
            {
                // Signed takes precedence when a message is flagged both signed and encrypted.
                _htmlBody = _msg.SignedMailMessageInfo.HtmlBody;
            }
            else if (_msg.IsEncrypted && _msg.EncryptedMailMessageInfo != null)
            {
                _htmlBody = _msg.EncryptedMailMessageInfo.HtmlBody;
            }

            if (attachments == null || attachments.Length == 0)
            {
                // With nothing to download, the chosen body is returned unchanged without starting
                // a task.
                return Task.FromResult<string>(_htmlBody);
            }

            // Download the attachments from the server.

            return Task.Run(
                () =>
                    {
                        // Encapsulated messages fetch attachments by Sha256 with the encapsulated
                        // flag set; others fetch by Token.
                        var isEncap = _msg.IsSigned || _msg.IsEncrypted;

                        var htmlAttachmentFinder = new HtmlInlineAttachmentFinder();

                        IEnumerable<string> cids = htmlAttachmentFinder.FindCids(_htmlBody);
                        foreach (string cid in cids)
                        {
                            // Cancellation yields null rather than a partially rewritten body.
                            if (ct.IsCancellationRequested)
                            {
                                return null;
                            }

                            // A cid with no matching attachment is left untouched in the body.
                            MailAttachment attachment = htmlAttachmentFinder.GetMailAttachmentFromCid(cid, attachments);
                            if (attachment == null)
                            {
                                continue;
                            }

                            // A failure on one attachment is logged and the loop moves on, leaving
                            // that cid unreplaced.
                            try
                            {
                                using (Stream stream = _service.GetMailMessageAttachment(
                                    isEncap ? attachment.Sha256 : attachment.Token,
                                    isEncap))
                                {
                                    string directory = Path.Combine(Path.GetTempPath(), EvraniaAttachFolder);

                                    // Check if directory already exists, otherwise create that directory
                                    if (!Directory.Exists(directory))
                                    {
                                        try
                                        {
                                            Directory.CreateDirectory(directory);
                                        }
                                        catch (System.Exception)
                                        {
                                            // Falls back to the temp root when the subfolder
                                            // cannot be created.
                                            directory = Path.GetTempPath();
                                        }
                                    }

                                    // The Guid prefix keeps attachments that share a name apart.
                                    // GetFileName drops any directory part of the name, so
                                    // "a\b.png" becomes "<guid>b.png".
                                    string fileName = Guid.NewGuid() + Path.GetFileName(attachment.Name);
                                    // From here the variable holds the full file path rather than
                                    // the folder.
                                    directory = Path.Combine(directory, fileName);

                                    using (FileStream fs = new FileStream(directory, FileMode.Create))
                                    {
                                        stream.CopyTo(fs);
                                    }

                                    // Format broken file paths, e.g. convert "C:\path" to "file:///C:/path"
                                    var uri = new Uri(directory);
                                    var uriString = uri.AbsoluteUri;

                                    // The cid includes its "cid:" prefix, and Replace swaps every
                                    // occurrence of it in the body.
                                    _htmlBody = _htmlBody.Replace(cid, uriString);

                                    // Recorded only after the file has been fully written.
                                    _paths.Add(directory);
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Warn(
                                    "Error while rebuilding body for attachment: {0}, token id: {1}, warning message: {2}, exception: {3}",
                                    attachment.Name,
                                    attachment.Token,
                                    ex.Message,
                                    ex.StackTrace);
                            }
                        }

                        // Returns the body with every resolved cid replaced by its file URI.
                        return _htmlBody;
                    },
                ct);
        }
    }
}
