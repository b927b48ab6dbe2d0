/*
 * Fills message list view models with security flags and body previews by fetching mail data from
 * the service agent in parallel batches, and exposes detail fetching for one or many items through
 * a shared internal routine. Every preview first gets an "unavailable" placeholder, and that
 * placeholder is replaced only for messages the service returns. Failures inside the parallel work
 * are logged at debug level and swallowed, so the returned task still completes normally.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;

    using Evrania.Logging;
    using Evrania.Services.Outlook.Assets;
    using Evrania.Services.Outlook.Extension.Common;
    using Evrania.Services.Outlook.UI.Controls.Converters;
    using Evrania.Services.Outlook.UI.Infrastructure.Models;

    using Microsoft.Practices.Prism.Mvvm;

    public partial class MessageService : BindableBase, IMessageService, IDisposable, IRequireInitialisation
    {
        /// <summary>
        /// Runs on a worker task and mutates the passed view models in place rather than returning
        /// results; callers observe changes through the bound properties.
        /// </summary>
        public Task SetBodyPreviewsAsync(List<IDataItemViewModel> list, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
                {
                    try
                    {
                        cancellationToken.ThrowIfCancellationRequested();

                        // Every item must be a MessageListItemViewModel, because the cast throws
                        // for any other type.
                        var messageList = list.ConvertAll(o => (MessageListItemViewModel)o);

                        foreach (var m in messageList)
                        {
                            // A default of no preview is always set.
                            // Then depending on what's available from the service, this may be changed.
                            m.BodyPreview = new HtmlContext(Resources.NoBodyPreviewContentUnavailable, true, "edge", "UTF-8");
                        }

                        // Items are grouped into batches of 25 tokens by integer division of their
                        // position, so 60 messages give groups 0, 1 and 2 holding 25, 25 and 10
                        // tokens.
                        var tokenBatch = messageList.Select(m => m.Token).ToList();
                        var batches = tokenBatch.Select((msg, index) => new { msg, Grp = index / 25 }).GroupBy(item => item.Grp, item => item.msg,
                            (key, result) => result.ToList());

                        var po = new ParallelOptions { CancellationToken = cancellationToken };
                        // Each batch becomes one service call, and the batches run concurrently
                        // under the same cancellation token.
                        Parallel.ForEach(batches, po, (tokens) =>
                        {
                            // ReSharper disable once AccessToDisposedClosure
                            po.CancellationToken.ThrowIfCancellationRequested();

                            // When the agent is missing or not functional, this batch exits early
                            // and its items keep the placeholder preview, while the other batches
                            // carry on.
                            if (!ServiceAgent.IsInstanceInitialised || !ServiceAgent.Instance.IsServiceFunctional)
                            {
                                // Do not break, at least let it carry on collecting all suspicious Mail Messages.
                                return;
                            }

                            var count = ServiceAgent.Instance.GetBatchMailMessages(tokens, 100);

                            using (var mails = count.GetEnumerator())
                            {
                                while (mails.MoveNext())
                                {
                                    var message = mails.Current;

                                    // Matching by token updates every list item that shares a
                                    // token, not just the first, and a returned message with no
                                    // matching item is skipped.
                                    var results = messageList.Where(m => m.Token == message.Token);

                                    if (!results.Any())
                                    {
                                        // Paranoid one step safe.
                                        continue;
                                    }

                                    foreach (var m in results)
                                    {
                                        m.IsSecureMessage = message.IsSecureMessage;
                                        m.IsSigned = message.IsSigned;
                                        m.IsEncrypted = message.IsEncrypted;
                                        m.IsSuspicious = message.IsSuspicious;
                                        m.IsExternal = message.IsExternal;
                                        m.IsRecalled = message.IsRecalled;

                                        // The checks run in priority order: a signed message shows
                                        // the signed text even if it is also encrypted, and the
                                        // service's preview text is used only when the message is
                                        // neither signed nor encrypted.
                                        if (message.IsSigned)
                                        {
                                            m.BodyPreview = new HtmlContext(Resources.NoBodyPreviewSignedMessageText, true, "edge", "UTF-8");
                                        }
                                        else if (message.IsEncrypted)
                                        {
                                            m.BodyPreview = new HtmlContext(Resources.NoBodyPreviewEncryptedMessageText, true, "edge", "UTF-8");
                                        }
                                        else if (!string.IsNullOrWhiteSpace(message.BodyPreview))
                                        {
                                            // The preview is HTML-encoded after its inline returns
                                            // are stripped, so markup in message text displays as
                                            // literal characters inside the HTML context.
                                            m.BodyPreview = new HtmlContext(WebUtility.HtmlEncode(message.BodyPreview.StripInlineReturn()), true, "edge", "UTF-8"); // Encode text for `html`.
                                        }
                                        else
                                        {
                                            m.BodyPreview = new HtmlContext(Resources.NoBodyPreviewContentText, true, "edge", "UTF-8"); // No preview available.
                                        }
                                    }
                                }   
                            }
                        });
                    }
                    catch (AggregateException ex)
                    {
                        // Inner exceptions are written only when debug logging is on; otherwise
                        // the failure is dropped silently and the remaining previews stay as they
                        // were.
                        if (Log.IsDebugEnabled)
                        {
                            foreach (var inner in ex.InnerExceptions)
                            {
                                Log.Debug(string.Format("MessageService.SetBodyPreviewsAsync - {0}", inner));
                            }    
                        }
                    }
                }, cancellationToken);
        }

        /// <summary>
        /// Gets the item modal view data item async.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="isPopOut">if set to <c>true</c> [is pop out].</param>
        /// <param name="fetchData">if set to <c>true</c> [fetch data].</param>
        public Task<IDataItemViewModel> GetDetailsAsync(IDataItemViewModel item, bool isPopOut, bool fetchData, CancellationToken cancellationToken)
        {
            // Wrapping the single item in a list lets the single-item and list overloads share the
            // same internal routine.
            var list = new List<IDataItemViewModel> { item };
            return GetDetailsInternalAsync(list, isPopOut, fetchData, cancellationToken);
        }

        public Task<IDataItemViewModel> GetDetailsAsync(IList<IDataItemViewModel> list, bool isPopOut, bool fetchData, CancellationToken cancellationToken)
        {
            return GetDetailsInternalAsync(list, isPopOut, fetchData, cancellationToken);
        }
    }
}
