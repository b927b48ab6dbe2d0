using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Evrania.Services.Outlook.Extension.Gateway;
using Evrania.Services.Outlook.Extension.Views;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Outlook.Extension.Server.Interfaces
{
    /// <summary>
    /// The mail client as the UI reaches it through <see cref="ServiceAgent.MailApplication"/>: its folders and new
    /// mail, and its state; the other faces (<see cref="IMailWriter"/>, <see cref="IMailComposer"/>, <see cref="IAttachmentHandler"/>,
    /// <see cref="IMailSenders"/>) are reached by casting the same object.
    /// </summary>
    public interface IMailApplication : IFolderProvider, IMailApplicationState
    {
        void NewMail();
    }

    /// <summary>
    /// The state of the mail client's connection and profile.
    /// </summary>
    public interface IMailApplicationState
    {
        bool IsCachedMode { get; }
        bool IsConnected { get; }
        bool IsNetworkConnected { get; }
        bool IsProfileValid { get; }
    }

    /// <summary>
    /// The mail client's folder tree: the stores at the top, then the folders under a folder.
    /// </summary>
    public interface IFolderProvider
    {
        IEnumerable<PathItem> GetRoots(bool sort);
        IEnumerable<PathItem> GetFolders(string id, string emailaddress = null);
        int GetFolderCount(string parentFolderId);
    }

    /// <summary>
    /// Writes a message into a mail client folder; returns the new item's id.
    /// </summary>
    public interface IMailWriter
    {
        string WriteMailMessage(MailMessage message, PathItem destination);
    }

    /// <summary>
    /// Opens the mail client's compose windows.
    /// </summary>
    public interface IMailComposer
    {
        void NewMail(IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, string subject = null, string body = null);
        void Reply(MailMessage message);
        void ReplyAll(MailMessage message);
        void Forward(MailMessage message, bool includeAttachments);
        void ForwardMailMessages(IEnumerable<MailMessage> messages, bool forwardAsAttachment);
        string CreateDraftLfs(IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc, string subject, string body, IEnumerable<LargeFileAttachmentInfo> attachments = null);
    }

    /// <summary>
    /// Opens and saves the attachments of archive and online messages.
    /// </summary>
    public interface IAttachmentHandler
    {
        IEnumerable<FileInfo> SaveAttachment(IEnumerable<MailAttachment> attachments, IServiceAgentMessageRetriever agent, bool wait = true, bool askForEachSave = true, SaveAttachmentProgress progressDelegate = null);
        IEnumerable<FileInfo> SaveAttachments(IEnumerable<MailAttachment> attachments, IServiceAgentMessageRetriever agent, IFileFolderOperationsView view, bool wait, bool askForEachSave, SaveAttachmentProgress progressDelegate = null);
        void OpenAttachment(IEnumerable<MailAttachment> attachments, IServiceAgentMessageRetriever agent, bool wait = true);
        FileInfo SaveAttachmentToPath(string filePath, MailAttachment attachment, IServiceAgentMessageRetriever agent);
    }

    /// <summary>
    /// Blocks the senders of messages and reports messages as spam, asking the user first.
    /// </summary>
    public interface IMailSenders
    {
        Task<NotifyingManagedSenderSubmitResult> BlockSenderAsync(string emailAddress, IEnumerable<MailMessage> messageList, bool askForUserConfirmation = true);
        Task<NotifyingSpamSubmitResult> ReportSpamAsync(string emailAddress, IEnumerable<MailMessage> messageList, ReportSpamType reportSpamType, CancellationToken ct);
        Task<NotifyingSpamSubmitResult> ReportSpamTokensAsync(string emailAddress, IEnumerable<MailMessage> mailMessageList, ReportSpamType reportSpamType, CancellationToken ct);
    }

    /// <summary>
    /// Runs the add-in's exit work: an update installer to start once the mail client has closed.
    /// </summary>
    public interface IAddinExitInvoker
    {
        string MsiUpdateToInvokeOnExit { get; set; }
    }

    /// <summary>
    /// A folder (or, without a parent, a store) of the mail client. <see cref="Default"/> stands for the default
    /// save folder, which the writer resolves itself.
    /// </summary>
    public class PathItem
    {
        public static readonly PathItem Default = new PathItem();

        private PathItem()
        {
            IsDefaultLocation = true;
        }

        public PathItem(string name, string id, string parentId, bool isPst)
        {
            Name = name;
            Id = id;
            ParentId = parentId;
            IsPst = isPst;
        }

        public string Name { get; }

        public string Id { get; }

        public string ParentId { get; }

        public bool IsPst { get; }

        public bool IsRoot => !IsDefaultLocation && ParentId == null;

        public bool IsDefaultLocation { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
