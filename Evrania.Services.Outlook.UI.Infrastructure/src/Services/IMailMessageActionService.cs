/*
 * Contract for the actions a user can take on mail messages: reply, forward, save, print, block or
 * permit senders and domains, report spam, release or reject held items, act on attachments and
 * addresses, and recall or set expiry on secure messages. Messages are mostly addressed by token
 * strings, and several actions have a single-token and a token-list overload. Every method is
 * asynchronous and takes a cancellation token.
 */
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Archive;
using Evrania.Services.Outlook.Extension.AsyncOperations;
using Evrania.Services.Outlook.Extension.Gateway;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface IMailMessageActionService : IDisposable
	{
        /// <summary>
        /// Blocking a domain or sender and permitting a domain ask the user to confirm by default;
        /// pass false for askForUserConfirmation to skip the prompt.
        /// </summary>
        Task<NotifyingManagedSenderSubmitResult> BlockDomainAsync(string emailAddress, IEnumerable<MessageSource> items, System.Threading.CancellationToken ct, bool askForUserConfirmation = true);
        Task<NotifyingManagedSenderSubmitResult> BlockSenderAsync(string emailAddress, IEnumerable<string> messageTokenList, System.Threading.CancellationToken ct, bool askForUserConfirmation = true);
        Task<bool> ForwardAsync(string evraniaToken, bool forwardAsAttachment, System.Threading.CancellationToken ct);
        Task<bool> ForwardAsync(IEnumerable<string> tokenList, bool forwardAsAttachment, System.Threading.CancellationToken ct);
        /// <summary>
        /// Builds a print preview for the tokens, reporting into the given progress alert and
        /// honouring both the pause token and cancellation.
        /// </summary>
        Task<string> GetPrintPreviewAsync(IEnumerable<string> tokenList, ProgressAlert progressAlert, System.Threading.CancellationToken cancellationToken, PauseToken pauseToken);
        Task<NotifyingManagedSenderSubmitResult> PermitDomainAsync(string emailAddress, IEnumerable<HoldQueueItem> items, System.Threading.CancellationToken ct, bool askForUserConfirmation = true);
        /// <summary>
        /// This overload acts on held queue items, while the one taking a ManagedSource works from
        /// a managed sender entry.
        /// </summary>
        Task<NotifyingManagedSenderSubmitResult> PermitSenderAsync(string emailAddress, IEnumerable<HoldQueueItem> items, System.Threading.CancellationToken ct);
        Task<bool> DeleteSenderAsync(Models.DataContainerCategoryNames category, ManagedSource managedSource, string emailAddress, System.Threading.CancellationToken cancellationToken);
        Task<bool> PermitSenderAsync(ManagedSource managedSource, string emailAddress, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// The result is nullable, so callers must handle a null outcome as well as a value.
        /// </summary>
        Task<TrustedSenderResult?> TrustSenderAsync(string from, string emailAddress, System.Threading.CancellationToken cancellationToken);
		Task<bool> ProcessAttachmentActionAsync(MailAttachmentAction mailAttachmentAction, IEnumerable<MailAttachment> mailAttachments, System.Threading.CancellationToken ct);
		Task<bool> ProcessMailAddressActionAsync(IEnumerable<MailAddress> toMailAddresses, MailAddressAction mailAddressAction, System.Threading.CancellationToken ct);
		Task<bool> RejectOnHoldItemsAsync(IEnumerable<HoldQueueItem> items, string reasonCode, string narrative, bool sendRejectionNotice, System.Threading.CancellationToken ct);
		Task<bool> ReleaseOnHoldItemsAsync(IEnumerable<HoldQueueItem> items, System.Threading.CancellationToken ct);
		Task<bool> ReplyAsync(string evraniaToken, System.Threading.CancellationToken ct);
		Task<bool> ReplyAsync(IEnumerable<string> evraniaTokenList, System.Threading.CancellationToken ct);
		Task<bool> ReplyAllAsync(string evraniaToken, System.Threading.CancellationToken ct);
		Task<bool> ReplyAllAsync(IEnumerable<string> evraniaTokenList, System.Threading.CancellationToken ct);
		Task<NotifyingSpamSubmitResult> ReportSpamAsync(string emailAddress, IEnumerable<string> messageTokenList, ReportSpamType reportSpamType, System.Threading.CancellationToken ct);
		Task<bool> SaveAsync(string evraniaToken, System.Threading.CancellationToken ct);
        /// <summary>
        /// The list overload of SaveAsync also takes a callback that receives progress as a string,
        /// bool, int and Exception.
        /// </summary>
        Task<bool> SaveAsync(IEnumerable<string> tokenList, Action<string, bool, int, Exception> progressAction, System.Threading.CancellationToken ct);
        Task<ISaveAttachmentResult> SaveAttachmentAsync(string evraniaToken, System.Threading.CancellationToken ct);
        Task<ISaveAttachmentResult> SaveAttachmentAsync(IEnumerable<string> evraniaTokenList, System.Threading.CancellationToken ct);
		/// <summary>
		/// Both secure message calls take a secure message token rather than a mail token and
		/// return a SecureMessageDetail.
		/// </summary>
		Task<SecureMessageDetail> RecallSecureMessageAsync(string secureMessageToken, System.Threading.CancellationToken ct);
		Task<SecureMessageDetail> SetSecureMessageExpiryDateAsync(string secureMessageToken, DateTime dateTime, System.Threading.CancellationToken ct);
	}
}
