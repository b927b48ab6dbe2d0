/*
 * Carries out user-triggered mail actions (blocking, permitting and trusting senders or domains,
 * forwarding, replying, saving messages and attachments, reporting spam, handling on-hold items,
 * building print previews, and recalling secure messages or changing their expiry) by calling the
 * service instance reached through the injected service agent. Most token-based actions first
 * resolve tokens to messages through GetMessageDetailsAsync, which counts fetch failures instead
 * of throwing, so callers can alert and go on with what was fetched. Domain blocks and permits,
 * and permits of held senders, go through NotifyingManagedSenderSubmitter. Blocking work runs in
 * Task.Run. Most failures are logged, shown using GenerateFriendlyExceptionText, and returned as
 * false, null or an empty result.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    using Evrania.Logging;
    using Evrania.Services.Outlook.Assets;
    using Evrania.Services.Outlook.Extension;
    using Evrania.Services.Outlook.Extension.Archive;
    using Evrania.Services.Outlook.Extension.AsyncOperations;
    using Evrania.Services.Outlook.Extension.Common;
    using Evrania.Services.Outlook.Extension.Gateway;
    using Evrania.Services.Outlook.Extension.HeaderProvider;
    using Evrania.Services.Outlook.Extension.Server.Exceptions;
    using Evrania.Services.Outlook.Extension.Server.Interfaces;
    using Evrania.Services.Outlook.UI.Infrastructure.Models;
    using Evrania.Services.Windows.Interfaces.Data;

    #endregion

    /// <summary>
    /// Exported to MEF as one shared IMailMessageActionService, so every importer gets the same
    /// instance. Its fields may be read by calls running on several pool threads at once. None of
    /// them is reassigned after construction except the disposal flag.
    /// </summary>
    [Export(typeof(IMailMessageActionService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    // ReSharper disable once InheritdocConsiderUsage
    public class MailMessageActionService : IMailMessageActionService, IDisposable
    {
        /// <summary>
        /// Every error entry is guarded by IsErrorEnabled, so the concatenated log messages are
        /// only built when error logging is on.
        /// </summary>
        private readonly ILog _log = Log.Default.GetLogger<MailMessageActionService>();
        /// <summary>
        /// Every operation reads Instance afresh at call time rather than caching it. Each one then
        /// casts Instance.MailApplication to the role interface it needs, such as IMailSenders,
        /// IMailComposer, IAttachmentHandler or IMailWriter.
        /// </summary>
        private IServiceAgent _serviceAgent;
        private IWindowService _windowService;
        private IAlertService _alertService;
        /// <summary>
        /// Only Dispose(bool) reads or sets this flag.
        /// </summary>
        private bool _disposedValue;

        /// <summary>
        /// Throws ArgumentNullException for a null service agent or window service, because nearly
        /// every action uses both; the alert service is stored as passed.
        /// </summary>
        [ImportingConstructor]
        public MailMessageActionService(IServiceAgent serviceAgent, IWindowService windowService, IAlertService alertService)
        {
            if (serviceAgent == null)
            {
                throw new ArgumentNullException(nameof(serviceAgent));
            }

            if (windowService == null)
            {
                throw new ArgumentNullException(nameof(windowService));
            }

            _serviceAgent = serviceAgent;
            _windowService = windowService;
            _alertService = alertService;
        }

        /// <summary>
        /// Block the Domain
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <param name="items"></param>
        /// <param name="ct"></param>
        /// <param name="askForUserConfirmation"></param>
        /// <returns></returns>
        public async Task<NotifyingManagedSenderSubmitResult> BlockDomainAsync(string emailAddress, IEnumerable<MessageSource> items, CancellationToken ct, bool askForUserConfirmation = true)
        {
            // A null list falls through to the empty result at the end, with no prompt and no
            // submission.
            if (items != null)
            {
                #region Extract Domains

                // sources keeps one entry per distinct domain, carrying the token of the first
                // message seen from that domain. senders keeps that same message's full address
                // and is used only to list the affected senders in the confirmation prompt. For
                // example, two senders in one domain and one in another yield two sources, each
                // with the token of the first message from its domain.
                var sources = new List<MessageSource>();
                var senders = new List<string>();
                foreach (var item in items)
                {
                    // Cancellation during extraction returns the result type's default value, not
                    // the empty result that the other exits produce, so callers see two different
                    // shapes of "nothing done".
                    if (ct.IsCancellationRequested)
                    {
                        return default(NotifyingManagedSenderSubmitResult);
                    }

                    // Senders that are blank or fail MailUtils.IsEmail are skipped silently and
                    // never reach the prompt or the submission.
                    if (!string.IsNullOrWhiteSpace(item.From) && MailUtils.IsEmail(item.From))
                    {
                        var domain = MailUtils.GetAddressDomain(item.From, item.From);
                        // The domains are compared with string.Equals, which is ordinal and
                        // case-sensitive, so two returned domains that differ only in letter case
                        // become separate entries.
                        if (!sources.Any(source => source.From.Equals(domain)))
                        {
                            // The new MessageSource keeps the message token but replaces From with
                            // the bare domain, which is what a Domain rule is submitted against.
                            sources.Add(new MessageSource(item.MToken, domain));
                            senders.Add(item.From);
                        }
                    }
                }

                #endregion

                // When no valid sender remained, nothing is prompted or sent.
                if (!sources.Any())
                {
                    return new NotifyingManagedSenderSubmitResult(null, null);
                }

                // The prompt is skipped when askForUserConfirmation is false. A declined prompt
                // returns the same empty result as having nothing to block, so the result alone
                // does not tell the caller which of the two happened.
                if (askForUserConfirmation && SpamAndBlockConfirmation.GetUserConfirmation(
                        _windowService,
                        BlockPart.Domain,
                        senders.ToArray(),
                        IntPtr.Zero) == false)
                {
                    return new NotifyingManagedSenderSubmitResult(null, null);
                }

                // Submitted with BlockPart.Domain and BlockType.Block through
                // AddManagedSendersAsync. A submit error is reported in result.Error, which is
                // logged and shown below.
                var result = await AddManagedSendersAsync(emailAddress, BlockPart.Domain, BlockType.Block, sources, ct);
                if (result.Error != null)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("An error occured while trying to block domain", result.Error);
                    }

                    // The dialog uses the on-hold items title and the result's own friendly
                    // message; the failed result is still returned, so the caller sees the error
                    // as well.
                    _windowService.ShowError(null, Resources.OnHoldItemsTitle, result.GetFriendlyErrorMessage());
                }
                return result;
            }

            return new NotifyingManagedSenderSubmitResult(null, null);
        }

        /// <summary>
        /// Block the sender of the message
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <param name="messageTokenList"></param>
        /// <param name="ct"></param>
        /// <param name="askForUserConfirmation"></param>
        /// <returns></returns>
        public async Task<NotifyingManagedSenderSubmitResult> BlockSenderAsync(string emailAddress, IEnumerable<string> messageTokenList, CancellationToken ct, bool askForUserConfirmation = true)
        {
            // Starts as an empty result, so the null-list exit and the catch block hand back this
            // object when nothing was submitted.
            var result = new NotifyingManagedSenderSubmitResult(null, null);
            if (messageTokenList == null)
            {
                return result;
            }

            try
            {
                // Messages are fetched with CancellationToken.None, so ct has no effect on the
                // fetch; ct is not passed to the block call below either.
                var messagesResult = await GetMessageDetailsAsync(CancellationToken.None, null, messageTokenList);
                // Tokens that could not be fetched are reported in one alert carrying their count,
                // and the block goes ahead with the messages that were fetched.
                if (messagesResult.FailedMailMessagesCount > 0)
                {
                    _alertService.CreateErrorAlert(
                        Resources.Emailbar_BlockSender,
                        string.Format(
                            Resources.MailActionBlockFetchOneOrMoreMessagesFailed,
                            messagesResult.FailedMailMessagesCount),
                        null);
                }

                // The mail application blocks from the full messages and receives
                // askForUserConfirmation as given, instead of this method prompting the way the
                // domain methods do.
                result = await ((IMailSenders)_serviceAgent.Instance.MailApplication).BlockSenderAsync(
                             emailAddress,
                             messagesResult.Messages,
                             askForUserConfirmation);

                if (result.Error != null)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("An error occured while trying to block sender", result.Error);
                    }

                    _windowService.ShowError(
                        null,
                        Resources.BlockSendersAddress_Confirm_Title,
                        result.GetFriendlyErrorMessage());
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any exception from fetching or blocking is logged and shown below a generic
                // failed-to-block text, then swallowed. The result last assigned is returned,
                // normally the empty one.
                if (_log.IsErrorEnabled)
                {
                    _log.Error("An error occured while trying to block a sender", ex);
                }

                var friendlytext = GenerateFriendlyExceptionText(ex, Resources.FailedToBlockSender);
                _windowService.ShowError(null, Resources.BlockSendersAddress_Confirm_Title, friendlytext);
                return result;
            }
        }

        /// <summary>
        /// Forwards the Messages
        /// </summary>
        /// <param name="evraniaToken"></param>
        /// <param name="forwardAsAttachment"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public Task<bool> ForwardAsync(string evraniaToken, bool forwardAsAttachment, CancellationToken ct)
        {
            // A blank token completes synchronously with false, without touching the service.
            // Otherwise the token is wrapped in a one-element array for the list overload.
            return string.IsNullOrWhiteSpace(evraniaToken) ? Task.FromResult(false) : ForwardAsync(
                new[]
                {
                    evraniaToken
                },
                forwardAsAttachment,
                ct);
        }

        /// <summary>
        /// Forwards the Messages specified
        /// </summary>
        /// <param name="messageList"></param>
        /// <param name="forwardAsAttachment"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task<bool> ForwardAsync(IEnumerable<string> messageList, bool forwardAsAttachment, CancellationToken ct)
        {
            // Only an empty list is turned away here. For null, messageList?.Any() evaluates to
            // null, which is not equal to false, so a null list continues to the fetch.
            if (messageList?.Any() == false)
            {
                return false;
            }

            // Fetch failures are counted rather than thrown. Cancellation of ct during the fetch
            // reaches the caller as an OperationCanceledException when the task is awaited.
            var messagesResult = await GetMessageDetailsAsync(ct, null, messageList);
            if (messagesResult.FailedMailMessagesCount > 0)
            {
                _alertService.CreateErrorAlert(
                    Resources.Emailbar_Forward,
                    string.Format(
                        Resources
                            .MailActionForwardFetchOneOrMoreMessagesFailed,
                        messagesResult.FailedMailMessagesCount),
                    null);
            }


            // The forward runs through Task.Run with ct, so a token that is already cancelled
            // before the task starts makes the await throw instead of returning false.
            if (messagesResult.MessageCount > 0)
            {
                return await Task.Run(
                           () =>
                           {
                               // All fetched messages go to the mail application in one
                               // ForwardMailMessages call, inline or as attachments depending on
                               // forwardAsAttachment. A failure shows one error for the whole
                               // batch and yields false.
                               try
                               {
                                   ((IMailComposer)_serviceAgent.Instance.MailApplication).ForwardMailMessages(
                                       messagesResult.Messages,
                                       forwardAsAttachment);
                               }
                               catch (Exception ex)
                               {
                                   if (_log.IsErrorEnabled)
                                   {
                                       _log.Error("Failed to forward mail message.", ex);
                                   }

                                   var friendlytext = GenerateFriendlyExceptionText(
                                       ex,
                                       Resources.FailedToForwardThisMessage);
                                   _windowService.ShowError(null, Resources.Error, friendlytext);
                                   return false;
                               }

                               return true;
                           },
                           ct);
            }

            // Reached when every token failed to fetch, so the alert above is the only feedback
            // the user gets.
            return false;
        }

        /// <summary>
        /// Permits the Domain
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <param name="items"></param>
        /// <param name="ct"></param>
        /// <param name="askForUserConfirmation"></param>
        /// <returns></returns>
        public async Task<NotifyingManagedSenderSubmitResult> PermitDomainAsync(string emailAddress, IEnumerable<HoldQueueItem> items, CancellationToken ct, bool askForUserConfirmation = true)
        {
            // Unlike BlockDomainAsync, this method fetches the full messages first and builds its
            // sources from their From addresses, not from fields on the held items.
            if (items == null)
            {
                return new NotifyingManagedSenderSubmitResult(null, null);
            }

            // A deferred query that is enumerated once, inside GetMessageDetailsAsync, which
            // copies it to a list.
            var tokenList = items.Select(item => item.Token);

            try
            {
                var messagesResult = await GetMessageDetailsAsync(ct, null, tokenList);
                if (messagesResult.MessageCount > 0)
                {
                    // Each fetched message contributes its token and its From address; blank or
                    // invalid addresses are then dropped by the extraction below.
                    var messageSources = messagesResult.Messages.Select(m => new MessageSource(m.Token, m.From.Address));

                    #region Extract Domains

                    // Same de-duplication as in BlockDomainAsync: one source per distinct domain,
                    // carrying the first message's token, plus that message's full address for the
                    // prompt.
                    var sources = new List<MessageSource>();
                    var senders = new List<string>();
                    foreach (var item in messageSources)
                    {
                        if (!string.IsNullOrWhiteSpace(item.From) && MailUtils.IsEmail(item.From))
                        {
                            var domain = MailUtils.GetAddressDomain(item.From, item.From);
                            if (!sources.Any(source => source.From.Equals(domain)))
                            {
                                sources.Add(new MessageSource(item.MToken, domain));
                                senders.Add(item.From);
                            }
                        }
                    }

                    #endregion

                    if (!sources.Any())
                    {
                        return new NotifyingManagedSenderSubmitResult(null, null);
                    }

                    // A declined prompt returns an empty result, exactly as an empty selection
                    // does.
                    if (askForUserConfirmation && SpamAndBlockConfirmation.GetUserConfirmation(
                            _windowService,
                            BlockPart.Domain,
                            senders.ToArray(),
                            IntPtr.Zero) == false)
                    {
                        return new NotifyingManagedSenderSubmitResult(null, null);
                    }

                    // Submitted as BlockPart.Domain with BlockType.Permit through the same helper
                    // that a domain block uses.
                    var result = await AddManagedSendersAsync(
                        emailAddress,
                        BlockPart.Domain,
                        BlockType.Permit,
                        sources,
                        ct);
                    if (result.Error != null)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("An error occured while trying to permit domain", result.Error);
                        }

                        _windowService.ShowError(null, Resources.OnHoldItemsTitle, result.GetFriendlyErrorMessage());
                    }

                    return result;
                }

                // Every token failed to fetch, so nothing is prompted or submitted.
                return new NotifyingManagedSenderSubmitResult(null, null);
            }
            catch (Exception ex)
            {
                // Any failure, cancellation included, is only logged with its message. No dialog
                // is shown, and the caller gets an empty result.
                if (_log.IsErrorEnabled)
                {
                    _log.Error("MessageService.PermitDomains() - Error occurred: " + ex.Message);
                }
            }

            return new NotifyingManagedSenderSubmitResult(null, null);
        }

        /// <summary>
        /// Permitss the Sender
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <param name="items"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task<NotifyingManagedSenderSubmitResult> PermitSenderAsync(
            string emailAddress,
            IEnumerable<HoldQueueItem> items,
            CancellationToken ct)
        {
            // A null items list returns this empty result without calling the service.
            var result = new NotifyingManagedSenderSubmitResult(null, null);
            if (items != null)
            {
                // The items are materialised once, so the same items are both turned into sources
                // and, after a successful permit, released from hold.
                var holdQueueItems = items.ToList();
                // A held item without a From yields a source with a null address, which is passed
                // to the submitter as is.
                var messageSources = holdQueueItems.Select(ms => new MessageSource(ms.Token, ms.From?.Address));

                try
                {
                    var messageSender = new NotifyingManagedSenderSubmitter(
                        _windowService,
                        _serviceAgent.Instance);
                    // Permits the senders (BlockPart.Sender) of the held messages. This method
                    // shows no confirmation prompt of its own, and the final argument is false, as
                    // in AddManagedSendersAsync.
                    result = await messageSender.SubmitAndNotifyAsync(
                                 emailAddress,
                                 BlockPart.Sender,
                                 BlockType.Permit,
                                 messageSources,
                                 ct,
                                 false);

                    // Only a successful permit releases the held items. If the release throws, the
                    // catch below reports it and returns an empty result, even though the permit
                    // has already been submitted.
                    if (result.Success)
                    {
                        _serviceAgent.Instance.ReleaseOnHoldItems(holdQueueItems);
                        return result;
                    }

                    // A failed submit leaves the items on hold. Its error is logged and shown, and
                    // the failed result is returned at the end.
                    if (result.Error != null)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error(
                                "An error occured while trying to Permit a Hold Item",
                                result.Error);
                        }

                        _windowService.ShowError(
                            null,
                            Resources.OnHoldItemsTitle,
                            result.GetFriendlyErrorMessage());
                    }
                }
                catch (Exception ex)
                {
                    // Because the text passed is empty, GenerateFriendlyExceptionText produces the
                    // bare exception message with no lead-in.
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("An error occured while trying to Permit a Hold Item", ex);
                    }

                    var friendlyText = GenerateFriendlyExceptionText(ex, string.Empty);
                    _windowService.ShowError(null, Resources.OnHoldItemsTitle, friendlyText);
                    return new NotifyingManagedSenderSubmitResult(null, null);
                }
            }

            return result;
        }

    /// <summary>
    /// Delete's a Sender
    /// </summary>
    /// <param name="category"></param>
    /// <param name="managedSource"></param>
    /// <param name="emailAddress"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public Task<bool> DeleteSenderAsync(
            DataContainerCategoryNames category,
            ManagedSource managedSource,
            string emailAddress,
            CancellationToken cancellationToken)
        {
            // Runs on a pool thread. A token cancelled before the task starts cancels the task
            // itself. Cancellation noticed inside the try is caught below like any other error and
            // gives false.
            return Task.Run(
                () =>
                {
                    // A blank emailAddress gives false without calling the service.
                    if (string.IsNullOrWhiteSpace(emailAddress))
                    {
                        return false;
                    }

                    try
                    {
                        cancellationToken.ThrowIfCancellationRequested();

                        // Trusted senders are removed through RemoveTrustedSender using only their
                        // From value. Every other category deletes the whole ManagedSource through
                        // DeleteManagedSenders.
                        if (category == DataContainerCategoryNames.ManagedSendersTrusted)
                        {
                            _serviceAgent.Instance.RemoveTrustedSender(emailAddress, managedSource.From);
                        }
                        else
                        {
                            _serviceAgent.Instance.DeleteManagedSenders(emailAddress, new[] { managedSource });
                        }

                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged only; no dialog or alert is shown.
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("Failed to Delete Managed Sender '{0}'. {1}", managedSource.From, ex);
                        }
                    }

                    // The method returns false after an exception, so callers can detect a
                    // failed delete from the result.
                    return false;
                },
                cancellationToken);
        }

        /// <summary>
        /// Permits an Previously blocked sender
        /// </summary>
        /// <param name="managedSource"></param>
        /// <param name="emailAddress"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public Task<bool> PermitSenderAsync(
            ManagedSource managedSource,
            string emailAddress,
            CancellationToken cancellationToken)
        {
            // Re-adds an existing managed source as allowed, on a pool thread. Returns false for a
            // null source, a blank address or any caught failure, cancellation inside the try
            // included.
            return Task.Run(
                () =>
                {
                    if (managedSource == null)
                    {
                        return false;
                    }
                    if (string.IsNullOrWhiteSpace(emailAddress))
                    {
                        return false;
                    }

                    try
                    {
                        cancellationToken.ThrowIfCancellationRequested();

                        // BlockType is changed on the caller's own object before the add, so the
                        // object stays marked Allow even if AddManagedSenders then fails.
                        managedSource.BlockType = BlockType.Allow;
                        _serviceAgent.Instance.AddManagedSenders(emailAddress, new[] { managedSource });
                        return true;
                    }
                    catch (Exception ex)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("Failed to Delete Managed Sender '{0}'. {1}", managedSource.From, ex);
                        }
                    }

                    return false;
                },
                cancellationToken);
        }

        /// <summary>
        /// Trust's the Sender
        /// </summary>
        /// <param name="from"></param>
        /// <param name="emailAddress"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public Task<TrustedSenderResult?> TrustSenderAsync(string from, string emailAddress, CancellationToken cancellationToken)
        {
            // There are three outcomes: OtherSingleItemFailure for blank input, whatever
            // AddTrustedSender returns on success, and null after any caught exception, including
            // cancellation inside the try.
            return Task.Run<TrustedSenderResult?>(() =>
            {
                if (string.IsNullOrWhiteSpace(emailAddress))
                {
                    return TrustedSenderResult.OtherSingleItemFailure;
                }

                if (string.IsNullOrWhiteSpace(from))
                {
                    return TrustedSenderResult.OtherSingleItemFailure;
                }

                try
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    return _serviceAgent.Instance.AddTrustedSender(from, emailAddress);
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("Failed to Delete Managed Sender '{0}'. {1}", from, ex);
                    }
                }

                return null;
            }, cancellationToken);
        }

        /// <summary>
        /// Process Attachment Action
        /// </summary>
        /// <param name="mailAttachmentAction"></param>
        /// <param name="mailAttachments"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public Task<bool> ProcessAttachmentActionAsync(MailAttachmentAction mailAttachmentAction, IEnumerable<MailAttachment> mailAttachments, CancellationToken ct)
        {
            // An empty list completes with false straight away. A null list is not caught by this
            // check and reaches the handler.
            if (mailAttachments?.Any() == false)
            {
                return Task.FromResult(false);
            }

            return Task.Run(
                () =>
                {
                    // Cancellation is checked once before the action; after that, the open or save
                    // runs to completion.
                    if (ct.IsCancellationRequested)
                    {
                        return false;
                    }

                    // Without a mail application nothing happens and the result is false. With
                    // one, the result is true for any action value, including values that match
                    // neither case.
                    if (_serviceAgent.Instance.MailApplication != null)
                    {
                        switch (mailAttachmentAction)
                        {
                            case MailAttachmentAction.Open:
                                ((IAttachmentHandler)_serviceAgent.Instance.MailApplication).OpenAttachment(
                                    mailAttachments,
                                    _serviceAgent.Instance,
                                    false);
                                break;

                            // Save passes false, false and a null callback, where
                            // SaveAttachmentAsync passes true, false and a progress callback to
                            // the same handler method.
                            case MailAttachmentAction.Save:
                                ((IAttachmentHandler)_serviceAgent.Instance.MailApplication).SaveAttachment(
                                    mailAttachments,
                                    _serviceAgent.Instance,
                                    false,
                                    false,
                                    null);
                                break;
                        }

                        return true;
                    }

                    return false;
                },
                ct);
        }

        /// <summary>
        /// Process
        /// </summary>
        /// <param name="toMailAddresses"></param>
        /// <param name="mailAddressAction"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public Task<bool> ProcessMailAddressActionAsync(IEnumerable<MailAddress> toMailAddresses, MailAddressAction mailAddressAction, CancellationToken ct)
        {
            // Empty input completes with false without starting a task.
            if (toMailAddresses?.Any() == false)
            {
                return Task.FromResult(false);
            }

            return Task.Run(
                () =>
                {
                    if (ct.IsCancellationRequested)
                    {
                        return false;
                    }

                    // An action other than NewEmail or CopyAddress throws
                    // ArgumentOutOfRangeException inside the task, so it surfaces when the caller
                    // awaits the returned task, not from this call.
                    switch (mailAddressAction)
                    {
                        case MailAddressAction.NewEmail:
                            // With no mail application, the NewEmail case does nothing but still
                            // returns true.
                            if (_serviceAgent.Instance.MailApplication != null)
                            {
                                ((IMailComposer)_serviceAgent.Instance.MailApplication).NewMail(
                                    toMailAddresses,
                                    null,
                                    null,
                                    null);
                            }
                            break;

                        case MailAddressAction.CopyAddress:
                            // This runs on a pool thread, so CopyToClipboard hands the clipboard
                            // write over to the UI scheduler.
                            CopyToClipboard(toMailAddresses);
                            break;

                        default:
                            throw new ArgumentOutOfRangeException(nameof(mailAddressAction));
                    }

                    return true;
                },
                ct);
        }

        /// <summary>
        /// Reject the OnHold Items
        /// </summary>
        /// <param name="items"></param>
        /// <param name="reasonCode"></param>
        /// <param name="narrative"></param>
        /// <param name="sendRejectionNotice"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public Task<bool> RejectOnHoldItemsAsync(IEnumerable<HoldQueueItem> items, string reasonCode, string narrative, bool sendRejectionNotice, CancellationToken ct)
        {
            // Empty input gives false without a task. Otherwise the service rejects all items in
            // one call with the reason code, narrative and notice flag; a failure is shown to the
            // user and gives false.
            return items?.Any() == false ? Task.FromResult(false) : Task.Run(
                       () =>
                       {
                           // Cancellation is checked only before the call; once RejectOnHoldItems
                           // has started, ct has no further effect here.
                           if (ct.IsCancellationRequested)
                           {
                               return false;
                           }

                           try
                           {
                               _serviceAgent.Instance.RejectOnHoldItems(items, reasonCode, narrative, sendRejectionNotice);
                           }
                           catch (Exception ex)
                           {
                               if (_log.IsErrorEnabled)
                               {
                                   _log.Error("An error occured while trying to Reject a Hold Item", ex);
                               }

                               var friendlyText = GenerateFriendlyExceptionText(ex, Resources.OnHoldItemsFailedToReject);
                               _windowService.ShowError(null, Resources.OnHoldItemsTitle, friendlyText);
                               return false;
                           }

                           return true;
                       },
                       ct);
        }

        /// <summary>
        /// Releases the Hold Items
        /// </summary>
        /// <param name="items"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public Task<bool> ReleaseOnHoldItemsAsync(IEnumerable<HoldQueueItem> items, CancellationToken ct)
        {
            // Same shape as RejectOnHoldItemsAsync: one ReleaseOnHoldItems call for all items, and
            // false on empty input, on cancellation before the call, or on a caught failure.
            return items?.Any() == false ? Task.FromResult(false) : Task.Run(
                       () =>
                       {
                           if (ct.IsCancellationRequested)
                           {
                               return false;
                           }

                           try
                           {
                               _serviceAgent.Instance.ReleaseOnHoldItems(items);
                           }
                           catch (Exception ex)
                           {
                               if (_log.IsErrorEnabled)
                               {
                                   _log.Error("An error occured while trying to Release a Hold Item", ex);
                               }

                               var friendlyText = GenerateFriendlyExceptionText(ex, Resources.OnHoldItemsReleaseFailed);
                               _windowService.ShowError(null, Resources.OnHoldItemsTitle, friendlyText);
                               return false;
                           }

                           return true;
                       },
                       ct);
        }

        /// <summary>
        /// Replies to the Messages
        /// </summary>
        /// <param name="evraniaToken"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public Task<bool> ReplyAsync(string evraniaToken, CancellationToken ct)
        {
            // There is no blank check here, unlike in ForwardAsync and SaveAsync; the token is
            // wrapped and goes to the fetch as is.
            return ReplyAsync(
                new[]
                {
                    evraniaToken
                },
                ct);
        }

        /// <summary>
        /// Reply
        /// </summary>
        /// <param name="evraniaTokenList"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task<bool> ReplyAsync(IEnumerable<string> evraniaTokenList, CancellationToken ct)
        {
            // Fetch failures are dropped silently here, and only messages that were fetched get a
            // Reply call.
            if (evraniaTokenList?.Any() == false)
            {
                return false;
            }

            var messagesResult = await GetMessageDetailsAsync(ct, null, evraniaTokenList);
            if (messagesResult.MessageCount > 0)
            {
                try
                {
                    // Each message gets its own Reply call in list order. Cancellation between
                    // messages returns false, and replies already made are not undone.
                    foreach (var message in messagesResult.Messages)
                    {
                        if (ct.IsCancellationRequested)
                        {
                            return false;
                        }

                        ((IMailComposer)_serviceAgent.Instance.MailApplication).Reply(message);
                    }
                }
                catch (Exception ex)
                {
                    // The first failing message stops the loop, so later messages get no reply;
                    // one error dialog is shown and the method returns false.
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("Failed to reply to mail message.", ex);
                    }

                    var friendlytext = GenerateFriendlyExceptionText(ex, Resources.FailedToReplyToThisMessage);
                    _windowService.ShowError(null, Resources.Error, friendlytext);
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// ReplyAll
        /// </summary>
        /// <param name="evraniaToken"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public Task<bool> ReplyAllAsync(string evraniaToken, CancellationToken ct)
        {
            // Single-token form of ReplyAllAsync; like ReplyAsync, it does not check for a blank
            // token.
            return ReplyAllAsync(
                new[]
                {
                    evraniaToken
                },
                ct);
        }

        /// <summary>
        /// Reply All
        /// </summary>
        /// <param name="evraniaTokenList"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task<bool> ReplyAllAsync(IEnumerable<string> evraniaTokenList, CancellationToken ct)
        {
            if (evraniaTokenList?.Any() == false)
            {
                return false;
            }

            var messagesResult = await GetMessageDetailsAsync(ct, null, evraniaTokenList);
            if (messagesResult.MessageCount > 0)
            {
                try
                {
                    // Same per-message loop as in ReplyAsync but calling ReplyAll; cancellation
                    // between messages returns false.
                    foreach (var message in messagesResult.Messages)
                    {
                        if (ct.IsCancellationRequested)
                        {
                            return false;
                        }

                        ((IMailComposer)_serviceAgent.Instance.MailApplication).ReplyAll(message);
                    }
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled)
                    {
                        // A failure stops the loop and is logged and shown with the same
                        // reply-failure text that ReplyAsync uses.
                        _log.Error("Failed to reply-all to mail message.", ex);
                    }

                    var friendlytext = GenerateFriendlyExceptionText(ex, Resources.FailedToReplyToThisMessage);
                    _windowService.ShowError(null, Resources.Error, friendlytext);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Reports a Spam (/or Phishing) Email
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <param name="messageTokenList"></param>
        /// <param name="reportSpamType"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task<NotifyingSpamSubmitResult> ReportSpamAsync(string emailAddress, IEnumerable<string> messageTokenList, ReportSpamType reportSpamType, CancellationToken ct)
        {
            // The result carries reportSpamType from the start, so even a null list or an empty
            // fetch returns a result naming the requested report kind.
            var result = new NotifyingSpamSubmitResult(reportSpamType, null, null);
            if (messageTokenList == null)
            {
                return result;
            }

            try
            {
                // Unlike BlockSenderAsync, this method raises no alert for partial fetch failures;
                // only the fetched messages are reported.
                var messagesResult = await GetMessageDetailsAsync(ct, null, messageTokenList);
                if (messagesResult.MessageCount == 0)
                {
                    return result;
                }

                // The mail application reports the fetched messages according to reportSpamType
                // and receives ct. An error comes back in result.Error and is logged and shown.
                result = await ((IMailSenders)_serviceAgent.Instance.MailApplication).ReportSpamTokensAsync(
                             emailAddress,
                             messagesResult.Messages,
                             reportSpamType,
                             ct);
                if (result.Error != null)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("An error occured while trying to report spam/phishing.", result.Error);
                    }

                    _windowService.ShowError(
                        null,
                        Resources.ReportSpam,
                        result.GetFriendlyErrorMessage());
                }

                return result;
            }
            catch (Exception ex)
            {
                // Exceptions, cancellation of ct included, are logged and shown under the
                // report-spam title, and the result last assigned is returned.
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to report spam.", ex);
                }
                
                var friendlytext = GenerateFriendlyExceptionText(ex, Resources.OnHoldItemsFailedToReject);
                _windowService.ShowError(null, Resources.ReportSpam, friendlytext);
            }

            return result;
        }

        /// <summary>
        /// Saves the Message
        /// </summary>
        /// <param name="evraniaToken"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public Task<bool> SaveAsync(string evraniaToken, CancellationToken ct)
        {
            // A blank token gives false straight away; otherwise one message is saved with no
            // progress callback.
            return string.IsNullOrWhiteSpace(evraniaToken) ? Task.FromResult(false) : SaveAsync(
                new[]
                {
                    evraniaToken
                },
                null,
                ct);
        }

        /// <summary>
        /// Save the specified message list.
        /// </summary>
        /// <param name="tokenList"></param>
        /// <param name="progressAction"></param>
        /// <param name="ct"></param>
        public async Task<bool> SaveAsync(IEnumerable<string> tokenList, Action<string, bool, int, Exception> progressAction, CancellationToken ct)
        {
            // Unlike the == false guards elsewhere, == true turns away both null and empty lists.
            if (tokenList?.Any() == true)
            {
                var messagesResult = await GetMessageDetailsAsync(ct, null, tokenList);
                if (messagesResult.MessageCount > 0)
                {
                    // The return value comes from SaveMessagesAsync, which reports per-message
                    // success only through progressAction.
                    return await SaveMessagesAsync(messagesResult.Messages, progressAction, ct);
                }
            }

            return false;
        }

        /// <summary>
        /// Save the Attachment
        /// </summary>
        /// <param name="evraniaToken"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public Task<ISaveAttachmentResult> SaveAttachmentAsync(string evraniaToken, CancellationToken ct)
        {
            // Single-token form; the token is wrapped without a blank check.
            return SaveAttachmentAsync(
                new[]
                {
                    evraniaToken
                },
                ct);
        }

        /// <summary>
        /// Handles the save of an attachment
        /// </summary>
        /// <param name="evraniaTokenList"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task<ISaveAttachmentResult> SaveAttachmentAsync(IEnumerable<string> evraniaTokenList, CancellationToken ct)
        {
            // A null list returns an unsuccessful result with zero counts and no exception, and
            // shows no alert.
            if (evraniaTokenList == null)
            {
                return new SaveAttachmentResult(false, null, 0, 0, null);
            }

            // The tokens are counted once up front for the alert text and for both result paths.
            var tokenCount = evraniaTokenList.Count();

            // A timed information alert tells the user, with the token count, that attachments are
            // being retrieved.
            var getAttachmentsProgressAlert = _alertService.CreateInformationAlert(
                Resources.Emailbar_Extra_Download,
                string.Format(
                    Resources.Emailbar_Extra_Download_RetrievingAttachments,
                    tokenCount),
                AlertPersistencyMode.Timed,
                null,
                true);

            IEnumerable<MailAttachment> attachmentList;
            try
            {
                // Failures to fetch individual messages are dropped inside GetAttachmentsAsync, so
                // only a thrown exception such as cancellation lands in this catch.
                attachmentList = await GetAttachmentsAsync(ct, null, evraniaTokenList);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("SaveAttachmentAsync() - Failed to get attachments.", ex);
                }

                var friendlytext = GenerateFriendlyExceptionText(ex, Resources.OperationFailedForUnknownReasonPleaseTryAgainLater);
                _windowService.ShowError(null, Resources.Emailbar_Extra_Download, friendlytext);
                return new SaveAttachmentResult(false, ex, tokenCount, 0, null);
            }

            // attachmentCount is later compared with the number of saved files to choose the
            // completion message.
            var attachmentCount = attachmentList?.Count() ?? 0;

            try
            {
                // The progress alert starts at 0 with a waiting message; the callback below
                // replaces its subject, message and value for each attachment.
                var progressAlert = _alertService.CreateProgressAlert(
                    Resources.Emailbar_Extra_Download,
                    Resources.Emailbar_Extra_Download_SelectDownloadFolder,
                    Resources.Emailbar_Extra_Download_WaitingToDownload,
                    0,
                    ProgressAlertType.Download);

                // The handler is called directly rather than through Task.Run, with the
                // attachments, the service instance, true, false and a per-attachment callback.
                var savedFiles = ((IAttachmentHandler)_serviceAgent.Instance.MailApplication).SaveAttachment(
                    attachmentList,
                    _serviceAgent.Instance,
                    true,
                    false,
                    (count, index, res) =>
                    {
                        // index is treated as zero-based: the text shows index + 1 of count, and
                        // Value is index / count * 100, cast to double so the division is not
                        // truncated. With four attachments and index 1, the text shows 2 of 4 and
                        // Value is 25; the last attachment shows 75 before the alert is cleared.
                        progressAlert.Subject = Resources.Emailbar_Extra_Download_DownloadingAttachments;
                        progressAlert.Message = string.Format(
                            Resources.Emailbar_Extra_Download_ProgressText,
                            index + 1,
                            count);
                        progressAlert.Value = ((double)index / count) * 100;
                        return true;
                    });

                _alertService.ClearProgressAlert(progressAlert);

                // A null savedFiles is reported as cancelled, a count different from
                // attachmentCount as complete with failures, and an equal count as complete.
                if (savedFiles != null)
                {
                    var fileCount = savedFiles.Count();
                    if (fileCount != attachmentCount)
                    {
                        _alertService.CreateInformationAlert(
                            Resources.Emailbar_Extra_Download,
                            Resources.Emailbar_Extra_Download_DownloadCompleteWithFailures,
                            AlertPersistencyMode.Timed,
                            null,
                            true);
                    }
                    else
                    {
                        _alertService.CreateInformationAlert(
                            Resources.Emailbar_Extra_Download,
                            Resources.Emailbar_Extra_Download_DownloadComplete,
                            AlertPersistencyMode.Timed,
                            null,
                            true);
                    }
                }
                else
                {
                    _alertService.CreateInformationAlert(
                        Resources.Emailbar_Extra_Download,
                        Resources.Emailbar_Extra_Download_DownloadCancelled,
                        AlertPersistencyMode.Timed,
                        null,
                        true);
                }

                // Success is true whenever nothing was thrown, the cancelled case included;
                // callers read savedFiles and the counts to know what was written.
                return new SaveAttachmentResult(true, null, tokenCount, attachmentCount, savedFiles);
            }
            catch (Exception ex)
            {
                // A save failure returns both counts known so far together with the exception.
                if (_log.IsErrorEnabled)
                {
                    _log.Error("SaveAttachmentAsync() - Failed to save attachment.", ex);
                }

                var friendlytext = GenerateFriendlyExceptionText(ex, Resources.OperationFailedForUnknownReasonPleaseTryAgainLater);
                _windowService.ShowError(null, Resources.Emailbar_Extra_Download, friendlytext);
                return new SaveAttachmentResult(false, ex, tokenCount, attachmentCount, null);
            }
        }

        /// <summary>
        /// Joins all addresses into one string, each formatted with ToString("s", null) and
        /// followed by "; ", so two addresses give "first; second; " with a trailing separator.
        /// </summary>
        private void CopyToClipboard(IEnumerable<MailAddress> mailAddresses)
        {
            if (mailAddresses == null)
            {
                return;
            }

            var sb = new StringBuilder();
            foreach (var mailAddress in mailAddresses)
            {
                sb.Append(mailAddress.ToString("s", null) + "; ");
            }

            // WPF's Clipboard needs an STA thread, so the write is handed to UiScheduler unless
            // the thread is STA and the scheduler comparison matches UiScheduler.UiTaskScheduler.
            // On a pool thread the apartment test is already true and short-circuits before
            // FromCurrentSynchronizationContext, which throws when there is no current
            // synchronization context.
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA || TaskScheduler.FromCurrentSynchronizationContext() != UiScheduler.UiTaskScheduler)
            {
                UiScheduler.UiExecute(() => System.Windows.Clipboard.SetDataObject(sb.ToString()), this, true, int.MaxValue, null);
            }
            else
            {
                System.Windows.Clipboard.SetDataObject(sb.ToString());
            }
        }

        /// <summary>
        /// Writes each message to PathItem.Default on a pool thread, one IMailWriter call per
        /// message, and reports each outcome through progressAction as token, success, index and
        /// exception.
        /// </summary>
        private Task<bool> SaveMessagesAsync(IEnumerable<MailMessage> messageList, Action<string, bool, int, Exception> progressAction, CancellationToken ct)
        {
            return Task.Run(
                () =>
                {
                    if (messageList?.Any() == false)
                    {
                        return false;
                    }

                    // count is the zero-based position of the message being reported. It advances
                    // after failures too, so the indexes stay aligned with the input order.
                    var count = 0;

                    foreach (var message in messageList)
                    {
                        // Cancellation stops before the next message and still returns true;
                        // messages already written remain written.
                        if (ct.IsCancellationRequested)
                        {
                            break;
                        }

                        try
                        {
                            ((IMailWriter)_serviceAgent.Instance.MailApplication).WriteMailMessage(message, PathItem.Default);
                            progressAction?.Invoke(message.Token, true, count, null);
                        }
                        catch (Exception ex)
                        {
                            // A failed write is logged and reported through the callback, and the
                            // loop moves on to the next message.
                            if (_log.IsErrorEnabled)
                            {
                                _log.Error("Failed to save mail message.", ex);
                            }

                            progressAction?.Invoke(message.Token, false, count, ex);
                        }

                        count++;
                    }

                    // true means the loop ran, not that every write succeeded.
                    return true;
                },
                ct);
        }

        /// <summary>
        /// Flattens the attachments of all fetched messages into one list, in message order. Unlike
        /// most methods here, it signals cancellation by throwing OperationCanceledException,
        /// before the fetch and after each message, rather than returning a flag;
        /// SaveAttachmentAsync catches it.
        /// </summary>
        protected async Task<IEnumerable<MailAttachment>> GetAttachmentsAsync(
            CancellationToken cancellationToken,
            Action<int> progressNotifier,
            IEnumerable<string> evraniaTokenList)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var mailAttachmentList = new List<MailAttachment>();
            var messagesResult = await GetMessageDetailsAsync(cancellationToken, progressNotifier, evraniaTokenList);
            if (messagesResult.MessageCount == 0)
            {
                return mailAttachmentList;
            }

            foreach (var message in messagesResult.Messages)
            {
                // Messages whose Attachments is null or empty contribute nothing.
                if (message.Attachments != null && message.Attachments.Any())
                {
                    mailAttachmentList.AddRange(message.Attachments);
                }
                cancellationToken.ThrowIfCancellationRequested();
            }

            return mailAttachmentList;
        }

        /// <summary>
        /// Pairs a fetched message with its printable HTML, headers included, and with the paths of
        /// files generated for inline attachments, which stay null for plain-text bodies.
        /// Properties are set only through the constructor, and only HtmlBody is read when merging.
        /// </summary>
        public struct MessagePrintDetail
        {
            public MailMessage MailMessage { get; private set; }
            public string HtmlBody { get; private set; }
            public IEnumerable<string> InlineAttachments { get; private set; }

            public MessagePrintDetail(MailMessage mailMessage, string htmlBody, IEnumerable<string> inlineAttachments)
                : this()
            {
                MailMessage = mailMessage;
                HtmlBody = htmlBody;
                InlineAttachments = inlineAttachments;
            }            
        }

        /// <summary>
        /// Result of GetMessageDetailsAsync: the messages that were fetched, in token order, and
        /// the number of tokens that failed. Messages can therefore be shorter than the token list.
        /// </summary>
        public struct MessageDetailsResult
        {
            public IList<MailMessage> Messages { get; }

            public int FailedMailMessagesCount { get; private set; }

            /// <summary>
            /// 0 when Messages is null or empty; otherwise it is the list's Count.
            /// </summary>
            public int MessageCount => Messages?.Any() == true ? Messages.Count : 0;

            public MessageDetailsResult(IList<MailMessage> messages, int failedMessagesCount)
                : this()
            {
                Messages = messages;
                FailedMailMessagesCount = failedMessagesCount;
            }
        }

        /// <summary>
        /// Builds dialog text from an optional lead-in and the exception message. A non-blank
        /// friendlyText is followed by two newlines and then ex.Message; a blank friendlyText gives
        /// the exception message alone; a null ex leaves just the lead-in with its newlines.
        /// </summary>
        private string GenerateFriendlyExceptionText(Exception ex, string friendlyText)
        {
            var sb = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(friendlyText))
            {
                sb.Append(friendlyText);
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);
            }

            if (ex != null)
            {
                sb.Append(ex.Message);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Resolves tokens to messages one at a time on a pool thread. A token whose fetch throws
        /// is logged and counted instead of aborting the loop. Cancellation is checked before the
        /// loop and after each token, and it throws OperationCanceledException.
        /// </summary>
        protected Task<MessageDetailsResult> GetMessageDetailsAsync(
            CancellationToken cancellationToken,
            Action<int> progressNotifier,
            IEnumerable<string> evraniaTokenList)
        {
            return Task.Run(
                () =>
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    var messageList = new List<MailMessage>();
                    // An IList is used as is and anything else is copied once, so the token
                    // sequence is enumerated once and Count is known before the loop.
                    var enumerable = evraniaTokenList as IList<string> ?? evraniaTokenList.ToList();
                    // With zero tokens the loop never runs, so the percentage division below is
                    // never reached with count 0.
                    var count = enumerable.Count;
                    var index = 0;
                    var failedMessagesCount = 0;
                    foreach (var evraniaToken in enumerable)
                    {
                        try
                        {
                            var mailMessage = _serviceAgent.Instance.GetMailMessage(evraniaToken);
                            messageList.Add(mailMessage);
                        }
                        catch (Exception ex)
                        {
                            if (_log.IsErrorEnabled)
                            {
                                _log.Error("Failed to get message details. {0}", ex.Message);
                            }

                            failedMessagesCount++;
                        }

                        cancellationToken.ThrowIfCancellationRequested();
                        index++;
                        // An integer percentage is reported after each token, failed or not; for
                        // three tokens the notifier receives 33, 66 and 100.
                        progressNotifier?.Invoke(100 * index / count);
                    }
                    return new MessageDetailsResult(messageList, failedMessagesCount);
                },
                cancellationToken);
        }

        /// <summary>
        /// Submits domain or sender rules through a new NotifyingManagedSenderSubmitter for the
        /// given BlockPart and BlockType and returns its task directly. A null list is logged and
        /// answered with an already-completed empty result.
        /// </summary>
        private Task<NotifyingManagedSenderSubmitResult> AddManagedSendersAsync(string emailAddress, BlockPart blockPart, BlockType blockType, IEnumerable<MessageSource> items, CancellationToken ct)
        {
            if (items == null)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error($"Senders must be specified. BlockPart: {blockPart} BlockType: {blockType}.");
                }

                return Task.FromResult(new NotifyingManagedSenderSubmitResult(null, null));
            }

            var messageSender = new NotifyingManagedSenderSubmitter(_windowService, _serviceAgent.Instance);
            return messageSender.SubmitAndNotifyAsync(emailAddress, blockPart, blockType, items, ct, false);
        }

        /// <summary>
        /// Builds one HTML document for printing the messages behind tokenList, sharing
        /// progressAlert across fetching, per-message preparation and merging. Returns null after
        /// cancellation, when no message could be prepared, or when merging fails.
        /// </summary>
        public async Task<string> GetPrintPreviewAsync(IEnumerable<string> tokenList, ProgressAlert progressAlert, CancellationToken cancellationToken, PauseToken pauseToken)
        {
            var details = await GetMessagePrintDetailsAsync(tokenList, progressAlert, cancellationToken, pauseToken);

            // The pause is awaited first and cancellation is checked after it, as at each step of
            // the print path.
            await pauseToken.WaitWhilePausedAsync();
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }

            // details leaves out tokens that failed to fetch and messages whose body could not be
            // read. For five tokens with one of each, diff is 2 and one alert reports it.
            var diff = tokenList.Count() - details.Count();
            if (diff > 0)
            {
                _alertService.CreateErrorAlert(
                    Resources.Print,
                    string.Format(Resources.Print_FetchOneOrMoreMessagesFailed, diff), null);
            }

            // Kept at least 1 so the division below never divides by zero.
            var numberOfItems = details.Count() >= 1 ? details.Count() : 1;
            // 30 / numberOfItems is integer division before the cast, so Math.Round has nothing
            // left to round: 3 items give 10 per step, 4 give 7, and more than 30 give 0.
            var completionRatio = Math.Round((double)(30 / numberOfItems), 0);

            var result = await GetPrintPreviewHtml(
                             details,
                             index =>
                                 {
                                     // Each merge step adds the same share to the alert value and
                                     // shows the new value alongside numberOfItems.
                                     progressAlert.Value += completionRatio;
                                     progressAlert.Message = string.Format(
                                         Resources.Print_CompletionProgress,
                                         progressAlert.Value,
                                         numberOfItems);
                                 },
                             cancellationToken,
                             pauseToken);
            return result;
        }

        /// <summary>
        /// Fetches the messages and turns each one into a printable HTML body with mail headers,
        /// skipping messages whose body fetch fails. Progress advances by the same integer share of
        /// 30 for every fetched token and again for every prepared message.
        /// </summary>
        private async Task<IEnumerable<MessagePrintDetail>> GetMessagePrintDetailsAsync(
            IEnumerable<string> evraniaTokenList,
            ProgressAlert progressAlert,
            CancellationToken cancellationToken,
            PauseToken pauseToken)
        {
            // Counted from the tokens here, while GetPrintPreviewAsync counts the prepared
            // details, so the two per-step shares can differ.
            var numberOfItems = evraniaTokenList.Count() >= 1 ? evraniaTokenList.Count() : 1;
            var completionRatio = Math.Round((double)(30 / numberOfItems), 0);

            var messageList = new List<MessagePrintDetail>();

            // The async lambda passed here is converted to Action<int>, so it runs as async void.
            // GetMessageDetailsAsync does not wait for it, and an update held back by a pause
            // lands whenever the pause ends, possibly after fetching has moved on.
            var messagesResult = await GetMessageDetailsAsync(
                                     cancellationToken,
                                     async percentage =>
                                         {
                                             await pauseToken.WaitWhilePausedAsync();
                                             if (cancellationToken.IsCancellationRequested)
                                             {
                                                 return;
                                             }

                                             progressAlert.Value += completionRatio;
                                             progressAlert.Message = string.Format(
                                                 Resources.Print_CompletionProgress,
                                                 progressAlert.Value);
                                         },
                                     evraniaTokenList);

            if (messagesResult.MessageCount > 0)
            {
                for (var i = 0; i < messagesResult.Messages.Count; i++)
                {
                    var message = messagesResult.Messages[i];

                    // Pause and cancellation are checked before each message; on cancellation, the
                    // messages prepared so far are kept.
                    await pauseToken.WaitWhilePausedAsync();
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    progressAlert.Value += completionRatio;
                    progressAlert.Message = string.Format(
                        Resources.Print_CompletionProgress,
                        progressAlert.Value);

                    string body = null;
                    var bodyType = BodyType.PlainText;
                    // The body is chosen in order. When BodyTypes has entries, HTML is preferred,
                    // anything else falls back to plain text, and the body is fetched from the
                    // service. Otherwise decrypted message info supplies the body. Failing both,
                    // body stays null and the type stays plain text.
                    if (message.BodyTypes != null && message.BodyTypes.Any())
                    {
                        bodyType = message.BodyTypes.Contains(BodyType.HTml) ? BodyType.HTml : BodyType.PlainText;

                        try
                        {
                            body = _serviceAgent.Instance.GetMailMessageBody(
                                message.Token,
                                bodyType);
                        }
                        catch (Exception ex)
                        {
                            if (_log.IsErrorEnabled)
                            {
                                _log.Error(
                                    "Print Action: Failed to get mail message body. Ignoring failed message. {0}",
                                    ex.Message);
                            }
                            // A message whose body cannot be fetched is left out of the result,
                            // and GetPrintPreviewAsync counts it as missing.
                            continue;
                        }

                    }
                    else if (message.EncryptedMailMessageInfo != null)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug(
                                "Print Action: Retrieving encrypted mail message body from the decrypted cms message.");
                        }

                        // For decrypted messages the HTML body wins over the plain one; if both
                        // are blank, body stays null and bodyType keeps its initial plain-text
                        // value.
                        if (!string.IsNullOrWhiteSpace(message.EncryptedMailMessageInfo.HtmlBody))
                        {
                            bodyType = BodyType.HTml;
                            body = message.EncryptedMailMessageInfo.HtmlBody;
                        }
                        else if (!string.IsNullOrWhiteSpace(message.EncryptedMailMessageInfo.PlainBody))
                        {
                            bodyType = BodyType.PlainText;
                            body = message.EncryptedMailMessageInfo.PlainBody;
                        }
                        else
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug(
                                    "Print Action: Decrypted html or plain message body is not available.");
                            }
                        }
                    }
                    else
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug(
                                "Print Action: Decrypted cms message information is not available.");
                        }
                    }

                    IEnumerable<string> generatedFilePaths = null;

                    // HTML bodies have their inline attachments rebuilt by
                    // HtmlInlineAttachmentsBuilder, which also reports the files it generated.
                    // Plain text is HTML-encoded so it can sit inside markup.
                    if (bodyType == BodyType.HTml)
                    {
                        var builder = new HtmlInlineAttachmentsBuilder(message, body, _serviceAgent.Instance);
                        body = await builder.RebuildBodyAsync(cancellationToken);
                        generatedFilePaths = builder.GetGeneratedFilePaths();
                    }
                    else
                    {
                        body = body.HtmlEncode();
                    }

                    // Mail headers produced by CssMailHeaderGenerator are added to every body,
                    // whether HTML or encoded plain text, before the detail is stored.
                    IHtmlHeaderProvider<string, string> headerProvider = new HtmlHeaderProvider();
                    body = headerProvider.SetHeaders(
                        body,
                        new CssMailHeaderGenerator(message));

                    messageList.Add(new MessagePrintDetail(message, body, generatedFilePaths));
                }
            }

            return messageList;
        }

        /// <summary>
        /// Merges the prepared HTML bodies, in order, into one document through
        /// HtmlUtils.MergeDocuments. Returns null for an empty list, after cancellation, or after
        /// any exception, which is also logged and shown.
        /// </summary>
        private async Task<string> GetPrintPreviewHtml(IEnumerable<MessagePrintDetail> messageList, Action<int> progressNotifier, CancellationToken cancellationToken, PauseToken pauseToken)
        {
            try
            {
                if (messageList?.Any() == false)
                {
                    return null;
                }

                await pauseToken.WaitWhilePausedAsync();
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }

                // Only the HTML strings are merged; the message objects and generated file paths
                // are not passed on.
                var htmlList = messageList.Select(detail => detail.HtmlBody);
                return await HtmlUtils.MergeDocuments(htmlList, progressNotifier, cancellationToken, pauseToken);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to generate html for printing.", ex);
                }

                var friendlytext = GenerateFriendlyExceptionText(ex, Resources.Print_FailedToPrintMultipleMessages);
                _windowService.ShowError(null, Resources.Error, friendlytext);
            }

            return null;
        }

        /// <summary>
        /// Recalls the Secure Message
        /// </summary>
        /// <param name="secureMessageToken"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public Task<SecureMessageDetail> RecallSecureMessageAsync(string secureMessageToken, CancellationToken ct)
        {
            // A blank token completes with null without any service call.
            if (string.IsNullOrWhiteSpace(secureMessageToken))
            {
                return Task.FromResult<SecureMessageDetail>(null);
            }
            
            // Runs on a pool thread. Any failure ends in an error alert and a null result, so null
            // means either nothing to recall or a failure.
            return Task.Run(
                () =>
                    {
                        try
                        {
                            return _serviceAgent.Instance.RecallSecureMessage(secureMessageToken);
                        }
                        catch (Exception ex)
                        {
                            if (_log.IsErrorEnabled)
                            {
                                _log.Error("CCM: Failed to recall secure message: " + ex.Message);
                            }

                            string message;
                            // Authentication, network and not-connected failures share one
                            // connection-unavailable text. Any other exception is wrapped in
                            // SecureMessageException, using its inner exception when there is one,
                            // and that wrapper's Message is shown.
                            if (ex is ServiceAgentAuthenticationFailedException
                                || ex is ServiceAgentAuthenticationException
                                || ex is ServiceAgentNoNetworkException
                                || ex is ServiceAgentServiceNotConnectedException)
                            {
                                message = Resources
                                    .AConnectionToTheEvraniaServiceIsNotCurrentlyAvailableAConnectionIs_T;
                            }
                            else
                            {
                                var sme = new SecureMessageException(ex.InnerException ?? ex);
                                message = sme.Message;
                            }

                            _alertService.CreateErrorAlert(Resources.RecallSecureMessageDialogTitle, message, null);
                        }

                        return null;
                    },
                ct);
        }

        /// <summary>
        /// Sets Secure Message Expiry Date
        /// </summary>
        /// <param name="secureMessageToken"></param>
        /// <param name="dateTime"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public Task<SecureMessageDetail> SetSecureMessageExpiryDateAsync(string secureMessageToken, DateTime dateTime, CancellationToken ct)
        {
            if (string.IsNullOrWhiteSpace(secureMessageToken))
            {
                return Task.FromResult<SecureMessageDetail>(null);
            }

            return Task.Run(
                () =>
                {
                    // Declared outside the try so the log line can include the formatted date; it
                    // stays empty if the conversion itself threw.
                    var newExpiryDateString = string.Empty;
                    try
                    {
                        // Converted to UTC and formatted with the invariant culture as
                        // year-month-day, a T, hours:minutes:seconds and a literal Z.
                        // ToUniversalTime treats a DateTime of unspecified kind as local time.
                        newExpiryDateString = dateTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
                        return _serviceAgent.Instance.SetSecureMessageExpiryDate(secureMessageToken, newExpiryDateString);
                    }
                    catch (Exception ex)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("CCM: Failed to extend secure message expiry date to " + newExpiryDateString + ": " + ex.Message);
                        }

                        string message;
                        // Same exception-to-message mapping as in RecallSecureMessageAsync, shown
                        // under the expiry dialog title.
                        if (ex is ServiceAgentAuthenticationFailedException
                            || ex is ServiceAgentAuthenticationException
                            || ex is ServiceAgentNoNetworkException
                            || ex is ServiceAgentServiceNotConnectedException)
                        {
                            message = Resources
                                          .AConnectionToTheEvraniaServiceIsNotCurrentlyAvailableAConnectionIs_T;
                        }
                        else
                        {
                            var sme = new SecureMessageException(ex.InnerException ?? ex);
                            message = sme.Message;
                        }

                        _alertService.CreateErrorAlert(Resources.ExtendSecureMessageExpiryDialogTitle, message, null);
                    }

                    return null;
                },
                ct);
        }

        #region Disposal
        /// <summary>
        /// Only records that disposal happened; no field is released, and calls after the first
        /// change nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
