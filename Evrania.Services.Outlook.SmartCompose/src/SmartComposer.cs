/*
 * Watches a mail being composed in an Outlook inspector and, on a one-second Windows Forms timer,
 * decides whether to run an archive search from the subject text or from one keyword found in the
 * body. The search results are then shown as related emails, attachments and image previews. The
 * tick checks several gates in turn: empty fields, typing, change since the last search, keyword
 * checks, an interval and an attempt cap. Search snapshots the fields, builds the query, runs it
 * on a worker thread and passes the results to ProcessSearchResults. Flags such as
 * _searchInProgress and _resultsFoundFromLastSearch carry state from one tick to the next. Clicks
 * in either view start downloads through one of two downloaders, and a single completion handler
 * picks the stored action of the downloader that fired to attach, open, save or preview the files.
 */
namespace Evrania.Services.Outlook.SmartCompose
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Logging;

    using Controls;
    using Downloaders;
    using Extension;
    using Extension.Server;
    using Extension.ArchiveSearch.Muse;
    using Extensions;
    using Settings;
    using Services.Windows.Interfaces.Data;
    using Services.Windows.Interfaces.Data.ArchiveQuery;

    using Timer = System.Windows.Forms.Timer;

    /// <summary>
    /// Smart composer responsible for searching related attachments.
    /// </summary>
    public class SmartComposer : IDisposable
    {
        #region ** fields

        /// <summary>
        /// Shared by the worker-thread search task and the UI-thread handlers; every error write is
        /// guarded by IsErrorEnabled.
        /// </summary>
        private readonly ILog _log = Log.Default.GetLogger(typeof(SmartComposer));

        /// <summary>
        /// Outlook inspector wrapper.
        /// </summary>
        private readonly InspectorWrapper _inspectorWrapper;

        /// <summary>
        /// Mail field reader.
        /// </summary>
        private readonly MailFieldReader _mailFieldReader;

        /// <summary>
        /// Timer used to start search.
        /// </summary>
        private readonly Timer _timerSearch;

        /// <summary>
        /// Currently in use mailbox.
        /// </summary>
        private readonly MailAddress _mailbox;

        /// <summary>
        /// Smart composer view.
        /// </summary>
        private readonly ISmartComposerView _smartComposerView;

        /// <summary>
        /// Smart composer body view.
        /// </summary>
        private readonly IBodySuggestionsView _bodySuggestionsView;

        /// <summary>
        /// Document downloader for smart composer.
        /// </summary>
        private readonly DocumentDownloader _documentDownloader;

        /// <summary>
        /// Document downloader for the image previews, so their completion is told apart from a
        /// download the user asked for.
        /// </summary>
        private readonly DocumentDownloader _imageDownloader;

        /// <summary>
        /// Subject suggestion keyword sensitivity for search control.
        /// </summary>
        private readonly SearchKeywordSensitivity _searchKeywordSensitivity;

        /// <summary>
        /// Body suggestion keyword sensitivity for search control.
        /// </summary>
        private readonly BodyKeywordScanner _bodyKeywordScanner;

        /// <summary>
        /// Service client used to download mail message body.
        /// </summary>
        private readonly MailMessageBodyReader _mailMessageBodyReader;

        /// <summary>
        /// Last search second count of smart composer.
        /// </summary>
        private int _lastSearchSecondsCount;

        /// <summary>
        /// Maximum search attempts for each mail composing.
        /// </summary>
        private int _maximumSearchAttempts;

        /// <summary>
        /// Old search used subject text.
        /// </summary>
        private string _lastSearchSubjectText;

        /// <summary>
        /// Old search used body text.
        /// </summary>
        private string _lastSearchBodyText;

        /// <summary>
        /// If results are found from last search.
        /// </summary>
        private bool _resultsFoundFromLastSearch;

        /// <summary>
        /// If search still in progress.
        /// </summary>
        private bool _searchInProgress;

        /// <summary>
        /// If suggestions must be reset after search.
        /// </summary>
        private bool _resetSuggestions;

        /// <summary>
        /// If body suggestions must be reset after search.
        /// </summary>
        private bool _resetBodySuggestions;

        /// <summary>
        /// Cancellation token source.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Action that will follow after attachment is downloaded.
        /// </summary>
        private AttachmentDownloadAction _attachmentDownloadAction;

        /// <summary>
        /// Action that will follow after the image previews are downloaded.
        /// </summary>
        private AttachmentDownloadAction _imageDownloadAction;

        #endregion

        #region ** constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartComposer"/> class.
        /// </summary>
        /// <param name="inspectorWrapper">Outlook inpector win32 window wrapper.</param>
        /// <param name="smartComposerView">View for smart composer suggestions.</param>
        /// <param name="mailbox">Currently in use mailbox.</param>
        public SmartComposer(
            InspectorWrapper inspectorWrapper,
            ISmartComposerView smartComposerView,
            MailAddress mailbox)
        {
            // Both arguments are dereferenced right below, so null fails here. The mailbox is not
            // checked and is read later through its Address when Search builds a query.
            if (inspectorWrapper == null)
            {
                throw new ArgumentNullException(nameof(inspectorWrapper));
            }

            if (smartComposerView == null)
            {
                throw new ArgumentNullException(nameof(smartComposerView));
            }

            this._inspectorWrapper = inspectorWrapper;
            // The reader gives every tick its live subject and body text, the active field and
            // whether the user is typing.
            this._mailFieldReader = new MailFieldReader(this._inspectorWrapper.Inspector);
            this._mailbox = mailbox;
            this._searchKeywordSensitivity = new SearchKeywordSensitivity();
            this._bodyKeywordScanner = new BodyKeywordScanner();

            this._smartComposerView = smartComposerView;
            // These handlers are removed again in Dispose in the same pairs, so the view stops
            // calling into a disposed composer.
            this._smartComposerView.SuggestionItemClick += this.ViewSuggestionItemClicked;
            this._smartComposerView.SuggestionItemContextMenuClick += this.ViewSuggestionItemContextMenuClick;

            // The body dialog is built here, not passed in, so ShowSuggestionsWindow can rely on
            // its concrete type. Its clicks go to a handler that forwards to the main view's click
            // handler.
            this._bodySuggestionsView = new BodySuggestionsDialog(this._inspectorWrapper);
            this._bodySuggestionsView.SuggestionItemClick += this.ViewBodySuggestionsItemClicked;

            // Both downloaders report to the same completion handler, which uses the sender to
            // tell them apart. Separate instances keep a preview batch and a user-requested file
            // from sharing one pending action.
            this._documentDownloader = new DocumentDownloader(
                ServiceAgent.Instance,
                DocumentDownloadMode.AsynchronousParallel);
            this._documentDownloader.DownloadCompleted += this.DocumentDownloaderDownloadCompleted;
            this._imageDownloader = new DocumentDownloader(
                ServiceAgent.Instance,
                DocumentDownloadMode.AsynchronousParallel);
            this._imageDownloader.DownloadCompleted += this.DocumentDownloaderDownloadCompleted;
            this._mailMessageBodyReader = new MailMessageBodyReader();

            // Starting from empty makes the first non-empty subject or body count as changed, so
            // the first search is not blocked by the change check.
            this._lastSearchSubjectText = string.Empty;
            this._lastSearchBodyText = string.Empty;

            // The timer is enabled immediately and ticks on the UI thread, so every tick and every
            // Search call it starts share that thread with the views.
            this._timerSearch = new Timer { Interval = 1000 };
            this._timerSearch.Tick += this.SearchTimerTick;
            this._timerSearch.Enabled = true;
        }

        #endregion

        #region ** event handling

        /// <summary>
        /// Timer elapsed event which is fired every second.
        /// Used to start performing items search if conditions are met.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void SearchTimerTick(object sender, EventArgs e)
        {
            // The counter grows on every tick, even while a search runs, so waiting time keeps
            // adding up. Example: with a SearchInterval of 3, after a search resets it to 0, the
            // third tick after that may search again.
            this._lastSearchSecondsCount++;

            // While a search is in flight this tick does nothing more, including the empty-field
            // resets below.
            if (this._searchInProgress)
            {
                return;
            }

            bool subjectTextIsEmpty = string.IsNullOrWhiteSpace(this.Subject);
            // Clearing the subject while it has focus gives the next subject a full attempt
            // budget. The suggestions are wiped only once per clear, because _resetSuggestions is
            // re-armed only after non-empty text is seen again.
            if (subjectTextIsEmpty && this._mailFieldReader.ActiveMailReaderField == ActiveMailReaderField.Subject)
            {
                this._maximumSearchAttempts = 0;

                if (this._resetSuggestions)
                {
                    this._searchKeywordSensitivity.ResetSubjectKeywords();
                    this._lastSearchSubjectText = string.Empty;
                    this._smartComposerView.RemoveAll();
                    this._resetSuggestions = false;
                    this._resultsFoundFromLastSearch = false;
                }
            }

            bool bodyTextIsEmpty = string.IsNullOrWhiteSpace(this.Body);
            // The body counterpart clears only the keyword scanner's state and the found flag. It
            // leaves the views untouched.
            if (bodyTextIsEmpty && this._mailFieldReader.ActiveMailReaderField == ActiveMailReaderField.Body
                && this._resetBodySuggestions)
            {
                this._bodyKeywordScanner.Reset();
                this._resetBodySuggestions = false;
                this._resultsFoundFromLastSearch = false;
            }

            // With both fields blank there is nothing to search. The reset flags also stay
            // unarmed, so the cleanup above does not repeat.
            if (subjectTextIsEmpty && bodyTextIsEmpty)
            {
                return;
            }

            // Arming both flags here means that the next time a focused field turns empty, its
            // cleanup runs exactly once.
            this._resetSuggestions = true;
            this._resetBodySuggestions = true;

            // Searches wait for a pause in typing. Because the change check runs only after this,
            // a subject typed and left alone is picked up on the first quiet tick.
            if (this._mailFieldReader.IsUserTypingSubject || this._mailFieldReader.IsUserTypingBody)
            {
                return;
            }

            ActiveMailReaderField activeField = this._mailFieldReader.ActiveMailReaderField;
            List<BodyKeyword> bodyKeywords = null;
            // Only the subject has its own path; any other active field follows the body path
            // below.
            if (activeField == ActiveMailReaderField.Subject)
            {
                if (!this.SubjectChangedSinceLastSearch)
                {
                    return;
                }

                if (!this.CanSearchSubject)
                {
                    return;
                }
            }
            else
            {
                if (!this.BodyChangedSinceLastSearch)
                {
                    return;
                }

                if (!this.CanSearchBody)
                {
                    return;
                }

                // The scanner yields at most one keyword, and null stops the tick. The list built
                // from it therefore always holds exactly one entry, which ProcessSearchResults
                // later relies on through First().
                BodyKeyword? bodyKeyword = this._bodyKeywordScanner.GetKeyword(this.Body);
                if (bodyKeyword == null)
                {
                    return;
                }

                bodyKeywords = new List<BodyKeyword> { bodyKeyword.Value };
            }

            SearchField searchField = activeField == ActiveMailReaderField.Subject ? SearchField.Subject : SearchField.Body;

            // The interval is checked after the change and keyword checks. Because the last-search
            // text is updated only inside Search, a change rejected here is still seen as a change
            // on a later tick, once enough seconds have passed.
            if (this._lastSearchSecondsCount < SmartComposeSettings.SearchInterval)
            {
                return;
            }

            // The attempt counter is reset only when the subject is cleared while focused. The
            // test is strictly greater-than, so with a limit of 5 the counter values 0 through 5
            // pass, giving six searches.
            if (this._maximumSearchAttempts > SmartComposeSettings.MaximumSearchAttempts)
            {
                return;
            }

            // The counter is reset before Search is called. Search is async void, so it returns at
            // its first await, and the attempt is counted right away whatever the outcome.
            this._lastSearchSecondsCount = 0;

            this.Search(searchField, bodyKeywords);

            this._maximumSearchAttempts++;
        }

        /// <summary>
        /// Performs search to find related items.
        /// </summary>
        /// <param name="smartComposeSearchField">Search field.</param>
        /// <param name="bodyKeywords">Keywords found in body.</param>
        private async void Search(SearchField smartComposeSearchField, List<BodyKeyword> bodyKeywords)
        {
            // The live fields are read again here, since Search may also be entered with text that
            // has changed since the tick looked.
            if (string.IsNullOrWhiteSpace(this.Subject) && string.IsNullOrWhiteSpace(this.Body))
            {
                // Not ready for search.
                return;
            }

            // These snapshots become the baselines for the changed-since-last-search checks. They
            // are taken before the query runs, so a failed search still counts as done for this
            // text.
            this._lastSearchSubjectText = string.Copy(this.Subject);
            this._lastSearchBodyText = string.Copy(this.Body);

            // Subject keywords are recorded in the sensitivity tracker only for subject searches,
            // and only when the setting allows it.
            if (SmartComposeSettings.IncludeSubject && smartComposeSearchField == SearchField.Subject)
            {
                this._searchKeywordSensitivity.AddSubjectKeywords(this._lastSearchSubjectText);
            }

            XmlMuseQueryGenerator xmlMuseQueryGenerator;
            // A subject search queries by the subject text alone, and a body search by the body
            // keywords alone. Both are scoped to the mailbox address.
            if (smartComposeSearchField == SearchField.Subject)
            {
                xmlMuseQueryGenerator = new XmlMuseQueryGenerator(
                    this._mailbox.Address,
                    this._lastSearchSubjectText,
                    null,
                    null);
            }
            else
            {
                xmlMuseQueryGenerator = new XmlMuseQueryGenerator(
                    this._mailbox.Address,
                    null,
                    bodyKeywords,
                    null);
            }

            string xmlMuseQuery = xmlMuseQueryGenerator.XmlMuseQuery;
            // The request name always carries the live subject text, even for a body search.
            SearchRequest searchRequest = new SearchRequest(
                xmlMuseQuery,
                $@"Text: {this.Subject}",
                false,
                false,
                false);

            // Each search gets a fresh token source. The worker task takes its token when it
            // starts, and ProcessSearchResults checks the field for cancellation afterwards.
            this._cancellationTokenSource = new CancellationTokenSource();
            // The animation is turned off either by ProcessSearchResults or by the catch block
            // below, so it never outlives the search.
            this._smartComposerView.ShowProgressAnimation(true);

            this._searchInProgress = true;
            // The await resumes on the UI thread, because the timer tick that calls Search runs
            // there, so ProcessSearchResults may touch the views directly. _searchInProgress stays
            // true until ProcessSearchResults clears it, which blocks every timer tick from
            // starting a second search meanwhile. If the task throws, the error is logged and the
            // flag is cleared so later searches can still start.
            List<MailMessage> result;
            try
            {
                result = await this.SearchRelatedEmailsTask(searchRequest);
            }
            catch (Exception ex)
            {
                // Only the message text is logged. The flag reset that follows lets the next
                // eligible tick try again.
                if (this._log.IsErrorEnabled)
                {
                    this._log.Error("Failed to search related emails. {0}", ex.Message);
                }

                this._smartComposerView.ShowProgressAnimation(false);
                this._searchInProgress = false;
                return;
            }

            // The snapshot subject is passed rather than the live one, so the highlighting and
            // attachment matching use the text that was actually searched.
            this.ProcessSearchResults(result, this._lastSearchSubjectText, bodyKeywords, smartComposeSearchField);
        }

        /// <summary>
        /// Perform Related Email search.
        /// </summary>
        /// <param name="searchRequest">Search request</param>
        /// <returns>Smart composer related emails task.</returns>
        private Task<List<MailMessage>> SearchRelatedEmailsTask(SearchRequest searchRequest)
        {
            // Task.Run with a token only keeps the work from starting if cancellation was already
            // requested. In that case the await in Search throws, and the catch there handles it.
            return Task.Run(
                () =>
                    {
                        List<MailMessage> result = new List<MailMessage>();
                        // A null reply, null results or an empty result set all produce an empty
                        // list rather than null.
                        QueryResult searchResult = ServiceAgent.Instance.Search(searchRequest.Query, searchRequest.Name, null, searchRequest.Retain);
                        if (searchResult?.Results == null || !searchResult.Results.Any())
                        {
                            return result;
                        }

                        IEnumerable<string> tokens = searchResult.Results.Select(message => message.Token);
                        // The result tokens are turned into full messages in one batched call. A
                        // null reply again ends with an empty list.
                        IEnumerable<MailMessage> resultRecords = ServiceAgent.Instance.GetBatchMailMessages(tokens, 100);
                        if (resultRecords == null)
                        {
                            return result;
                        }

                        result = resultRecords.ToList();

                        if (!result.Any())
                        {
                            return result;
                        }

                        // Only the first result gets its body fetched, with plain text preferred
                        // over HTML. A failure here is logged and the list is still returned with
                        // that message's original preview.
                        string bodyText = null;
                        MailMessage firstResult = result.First();

                        try
                        {
                            if (firstResult.BodyTypes.Contains(BodyType.TextBody))
                            {
                                bodyText = ServiceAgent.Instance.GetMailMessageBody(firstResult.Token, BodyType.TextBody);
                            }
                            else if (firstResult.BodyTypes.Contains(BodyType.HtmlBody))
                            {
                                bodyText = ServiceAgent.Instance.GetMailMessageBody(firstResult.Token, BodyType.HtmlBody);
                            }

                            // A blank body leaves the existing BodyPreview in place instead of
                            // overwriting it with nothing.
                            if (!string.IsNullOrWhiteSpace(bodyText))
                            {
                                result.First().BodyPreview = bodyText;
                            }
                        }
                        catch (Exception ex)
                        {
                            if (this._log.IsErrorEnabled)
                            {
                                this._log.Error("Failed to get message body. {0}", ex.Message);
                            }
                        }

                        return result;
                    },
                this._cancellationTokenSource.Token);
        }

        /// <summary>
        /// Processes found search results.
        /// </summary>
        /// <param name="result">Smart composer search result.</param>
        /// <param name="subject">Subject.</param>
        /// <param name="bodyKeywords">Body keywords.</param>
        /// <param name="searchField">Search field.</param>
        private void ProcessSearchResults(IEnumerable<MailMessage> result, string subject, List<BodyKeyword> bodyKeywords, SearchField searchField)
        {
            // The animation is cleared first, so every exit path below leaves it off.
            this._smartComposerView.ShowProgressAnimation(false);

            // A null result or a cancelled source ends processing without touching the views, but
            // the in-progress flag must still be cleared or no tick could ever search again.
            if (result == null || (this._cancellationTokenSource != null
                                   && this._cancellationTokenSource.IsCancellationRequested))
            {
                // Cancelled or null
                this._searchInProgress = false;
                return;
            }

            List<MailMessage> emailResults = result.ToList();

            bool resultsFound = false;
            bool fromBody = searchField == SearchField.Body;
            if (fromBody)
            {
                // The body dialog is cleared only for body searches. The main view is cleared only
                // if the previous search found something. Example: a subject search that found 3
                // emails, followed by one that finds none, leaves those 3 on screen.
                this._bodySuggestionsView.RemoveAll();
            }

            if (this._resultsFoundFromLastSearch)
            {
                this._smartComposerView.RemoveAll();
            }

            // For subject searches this sets the keywords to null.
            this._bodySuggestionsView.BodyKeywords = bodyKeywords;

            List<SuggestionItem<MailMessage>> emailSuggestionItems = new List<SuggestionItem<MailMessage>>();
            int emailOrder = 0;

            // Messages that carry an Exception text are skipped, and the order numbers count only
            // the kept ones. Example: A ok, B failed, C ok gives A order 1 and C order 2.
            foreach (MailMessage message in emailResults)
            {
                if (string.IsNullOrWhiteSpace(message.Exception))
                {
                    SuggestionItem<MailMessage> emailSuggestionItem = new SuggestionItem<MailMessage>(message, subject, bodyKeywords, ++emailOrder);
                    emailSuggestionItems.Add(emailSuggestionItem);
                }
            }

            // The flag is reset here and then set again by emails found or, below, by any message
            // with attachments.
            this._resultsFoundFromLastSearch = false;
            if (emailSuggestionItems.Any())
            {
                resultsFound = true;
                this._resultsFoundFromLastSearch = true;
                // Trimming keeps the first hints in the order the search returned them.
                if (emailSuggestionItems.Count > SmartComposeSettings.MaximumEmailHints)
                {
                    emailSuggestionItems = emailSuggestionItems.Take(SmartComposeSettings.MaximumEmailHints).ToList();
                }

                this._smartComposerView.AddSuggestion(new SuggestionItem<string>("Related Emails:"));
                this._smartComposerView.AddSuggestion(emailSuggestionItems);

                // The body dialog gets the emails only when some keyword is of Text type, and only
                // then is it shown.
                if (fromBody && bodyKeywords != null)
                {
                    if (bodyKeywords.Any(keyword => keyword.Type == BodyKeywordType.Text))
                    {
                        this._bodySuggestionsView.AddSuggestion(emailSuggestionItems);
                        this.ShowSuggestionsWindow(true);
                    }
                }
            }

            // Pick up all attachments.
            List<MailMessage> messagesWithAttachments = emailResults.Where(
                message => message.Attachments != null && message.Attachments.Length > 0).ToList();

            // Sort and group attachments
            if (messagesWithAttachments.Any())
            {
                // There are four buckets, each de-duplicated by name plus size. Attachments whose
                // name contains a keyword go to the document or image lists. Images that match no
                // keyword go to embeddedImageAttachments, and other non-matching files go to
                // otherIMageSuggestionsItem.
                List<SuggestionItem<MailAttachment>> attachmentSuggestionItems = new List<SuggestionItem<MailAttachment>>();
                List<MailAttachment> imageAttachments = new List<MailAttachment>();
                List<SuggestionItem<MailAttachment>> otherIMageSuggestionsItem = new List<SuggestionItem<MailAttachment>>();
                List<MailAttachment> embeddedImageAttachments = new List<MailAttachment>();
                // Any message with attachments counts as a found result, even if every attachment
                // is later skipped.
                resultsFound = true;
                this._resultsFoundFromLastSearch = true;

                foreach (MailMessage mailMessage in messagesWithAttachments)
                {
                    // Highlight and weigh relevant document attachments.
                    foreach (MailAttachment attachment in mailMessage.Attachments)
                    {
                        // Nameless attachments are skipped because matching is done on the
                        // lower-cased name.
                        string attachmentName = attachment.Name;
                        if (string.IsNullOrWhiteSpace(attachmentName))
                        {
                            continue;
                        }

                        // Sanitise for analysis.
                        attachmentName = attachmentName.ToLowerInvariant();
                        // The keyword list is rebuilt for each attachment, and the attachment is
                        // classified once per keyword, so it may land in a match bucket and a
                        // non-match bucket. Example: keywords "budget" and "q3" with "budget.xlsx"
                        // put it in the documents list for the first keyword and in the other list
                        // for the second; the merge below drops the second copy.
                        List<string> keywords = SearchTextNormalizer.GetKeywords(subject);
                        keywords.AddRange(SearchTextNormalizer.GetKeywords(bodyKeywords));

                        foreach (string keyword in keywords)
                        {
                            if (string.IsNullOrWhiteSpace(keyword))
                            {
                                continue;
                            }

                            // The extension is tested against the configured image extensions to
                            // split images from documents.
                            string fileExtension = attachmentName.GetFileExtension();
                            if (attachmentName.Contains(keyword.ToLowerInvariant()))
                            {
                                if (!string.IsNullOrWhiteSpace(fileExtension)
                                    && SmartComposeSettings.ImageFileExtensions.Contains(fileExtension))
                                {
                                    if (!imageAttachments.Any(
                                        suggestionItem => suggestionItem.Name == attachment.Name
                                                          && suggestionItem.Size == attachment.Size))
                                    {
                                        imageAttachments.Add(attachment);
                                    }
                                }
                                else
                                {
                                    if (!attachmentSuggestionItems.Any(
                                        suggestionItem => suggestionItem.Item.Name == attachment.Name
                                                          && suggestionItem.Item.Size
                                                          == attachment.Size))
                                    {
                                        SuggestionItem<MailAttachment> suggestionItem =
                                            new SuggestionItem<MailAttachment>(attachment, subject, bodyKeywords);
                                        attachmentSuggestionItems.Add(suggestionItem);
                                    }
                                }
                            }
                            else if (!string.IsNullOrWhiteSpace(fileExtension)
                                     && SmartComposeSettings.ImageFileExtensions.Contains(fileExtension))
                            {
                                // With this setting on, images carrying a ContentId are left out
                                // when they match no keyword. Images whose name matches a keyword
                                // are not filtered this way.
                                if (SmartComposeSettings.IgnoreEmbeddedImagesFromSearchResults
                                    && !string.IsNullOrWhiteSpace(attachment.ContentId))
                                {
                                    continue;
                                }

                                if (!embeddedImageAttachments.Any(
                                        suggestionItem => suggestionItem.Name == attachment.Name
                                                          && suggestionItem.Size == attachment.Size))
                                {
                                    embeddedImageAttachments.Add(attachment);
                                }
                            }
                            else if (!otherIMageSuggestionsItem.Any(
                                suggestionItem => suggestionItem.Item.Name == attachment.Name
                                                  && suggestionItem.Item.Size == attachment.Size))
                            {
                                SuggestionItem<MailAttachment> suggestionItem =
                                    new SuggestionItem<MailAttachment>(attachment, subject, bodyKeywords);
                                otherIMageSuggestionsItem.Add(suggestionItem);
                            }
                        }
                    }
                }

                // Non-matching files are appended after the keyword matches, and any already
                // present by name and size are skipped. This ranks matches first, so the trims
                // below keep them.
                attachmentSuggestionItems.AddRange(otherIMageSuggestionsItem.Where(
                    other => !attachmentSuggestionItems.Any(
                        item => item.Item.Name == other.Item.Name && item.Item.Size == other.Item.Size)).ToList());
                // Images are merged the same way: keyword-matched images first, then the others
                // not already present.
                imageAttachments.AddRange(embeddedImageAttachments.Where(
                    other => !imageAttachments.Any(
                        item => item.Name == other.Name && item.Size == other.Size)).ToList());

                if (attachmentSuggestionItems.Any())
                {
                    // Trimming happens after the merge, so with a limit of 5 and 3 matched files,
                    // only 2 of the others survive.
                    if (attachmentSuggestionItems.Count > SmartComposeSettings.MaximumAttachmentHints)
                    {
                        attachmentSuggestionItems =
                            attachmentSuggestionItems.Take(SmartComposeSettings.MaximumAttachmentHints).ToList();
                    }

                    this._smartComposerView.AddSuggestion(new SuggestionItem<string>("Related Attachments:"));
                    this._smartComposerView.AddSuggestion(attachmentSuggestionItems);

                    if (fromBody && bodyKeywords != null)
                    {
                        // The body dialog gets the attachments when any keyword is neither of
                        // Subject nor of Image type. It receives new suggestion items wrapping the
                        // same attachments, not the instances given to the main view.
                        if (bodyKeywords.Any(
                            keyword => keyword.Type != BodyKeywordType.Subject
                                       && keyword.Type != BodyKeywordType.Image))
                        {
                            this._bodySuggestionsView.AddSuggestion(
                                new[] { new SuggestionItem<string>("Related Attachments:") });

                            List<SuggestionItem<MailAttachment>> bodyAttachmentSuggestionItems =
                                new List<SuggestionItem<MailAttachment>>(attachmentSuggestionItems.Count);

                            bodyAttachmentSuggestionItems.AddRange(
                                attachmentSuggestionItems.Select(s => new SuggestionItem<MailAttachment>(s.Item, subject, bodyKeywords)));

                            this._bodySuggestionsView.AddSuggestion(bodyAttachmentSuggestionItems);
                            this.ShowSuggestionsWindow(true);
                        }
                    }
                }

                // Highlight and weigh relevant image attachments.
                if (imageAttachments.Any())
                {
                    // The images are trimmed before the download, so only the allowed number is
                    // fetched.
                    if (imageAttachments.Count > SmartComposeSettings.MaximumImagesHints)
                    {
                        imageAttachments = imageAttachments.Take(SmartComposeSettings.MaximumImagesHints).ToList();
                    }

                    // Images are downloaded asynchronously by their own downloader, and the
                    // completion handler reads this field to choose where to show them. A click
                    // during the download sets only the other downloader's action.
                    this._imageDownloadAction = AttachmentDownloadAction.SubjectImagePreview;
                    // A body preview is chosen only when no keyword is of Subject type. Otherwise
                    // the images go to the main view alone.
                    if (fromBody && bodyKeywords != null)
                    {
                        if (bodyKeywords.All(keyword => keyword.Type != BodyKeywordType.Subject))
                        {
                            this._imageDownloadAction = AttachmentDownloadAction.BodyImagePreview;
                        }
                    }

                    // A fresh token source replaces the one from the search, and the image
                    // download uses it.
                    this._cancellationTokenSource = new CancellationTokenSource();
                    this._imageDownloader.Download(imageAttachments, this._cancellationTokenSource);
                }
            }

            // Only the first keyword is recorded, which is the single one the tick placed in the
            // list. It is stored together with whether emails or attachments were found.
            if (fromBody && bodyKeywords != null)
            {
                this._bodyKeywordScanner.AddUsedKeyword(bodyKeywords.First(), resultsFound);
            }

            // The flag is cleared last, after the views are updated and any image download has
            // been started, so the next tick may search again.
            this._searchInProgress = false;
        }

        /// <summary>
        /// Handles item click event from smart composer view.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="suggestionItemType">Suggestion item type.</param>
        /// <param name="mouseEventArgs">Mouse event arguments.</param>
        private void ViewSuggestionItemClicked(
            object sender,
            SuggestionItemType suggestionItemType,
            MouseEventArgs mouseEventArgs)
        {
            // A left click on an attachment downloads it and attaches it when the download
            // completes. A left click on a picture inserts the already downloaded preview file
            // from its ImageLocation, with no new download.
            if (suggestionItemType == SuggestionItemType.Attachment && mouseEventArgs.Button == MouseButtons.Left)
            {
                if (!(sender is SuggestionItem<MailAttachment> suggestionItem))
                {
                    return;
                }

                MailAttachment mailAttachment = suggestionItem.Item;
                this._smartComposerView.ShowProgressAnimation(true);
                // The action must be stored before Download starts, because the completion handler
                // reads it when this downloader finishes.
                this._attachmentDownloadAction = AttachmentDownloadAction.AttachToInspector;
                this._cancellationTokenSource = new CancellationTokenSource();
                this._documentDownloader.Download(new[] { mailAttachment }, this._cancellationTokenSource);
            }

            if (suggestionItemType == SuggestionItemType.PictureBox && mouseEventArgs.Button == MouseButtons.Left)
            {
                if (!(sender is PictureBox pictureBox))
                {
                    return;
                }

                this._inspectorWrapper.InsertImage(pictureBox.ImageLocation);
            }
        }

        /// <summary>
        /// Handles item click event from smart composer body suggestions view.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="suggestionItemType">Suggestion item type.</param>
        /// <param name="mouseEventArgs">Mouse event arguments.</param>
        private void ViewBodySuggestionsItemClicked(
            object sender,
            SuggestionItemType suggestionItemType,
            MouseEventArgs mouseEventArgs)
        {
            // Clicks in the body dialog behave exactly like clicks in the main view.
            this.ViewSuggestionItemClicked(sender, suggestionItemType, mouseEventArgs);
        }

        /// <summary>
        /// Handles item context menu click event from smart composer view.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="suggestionItemType">Suggestion item type.</param>
        /// <param name="contextMenuAction">Context menu action.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private void ViewSuggestionItemContextMenuClick(
            object sender,
            SuggestionItemType suggestionItemType,
            ContextMenuAction contextMenuAction,
            EventArgs eventArgs)
        {
            // The sender type decides which of the two is filled: attachment and picture items
            // give an attachment, and email items give a message.
            MailAttachment attachment = null;
            MailMessage mailMessage = null;

            if (suggestionItemType == SuggestionItemType.Attachment)
            {
                if (!(sender is SuggestionItem<MailAttachment> attachmentSuggestion))
                {
                    return;
                }

                attachment = attachmentSuggestion.Item;
            }
            else if (suggestionItemType == SuggestionItemType.PictureBox)
            {
                if (!(sender is PictureBox pictureBox))
                {
                    return;
                }

                // Picture boxes carry their attachment in Tag. A Tag of another type gives null,
                // and the download step below is then skipped.
                attachment = pictureBox.Tag as MailAttachment;
            }
            else if (suggestionItemType == SuggestionItemType.Email)
            {
                if (!(sender is SuggestionItem<MailMessage> emailSuggestion))
                {
                    return;
                }

                mailMessage = emailSuggestion.Item;
            }

            // Open, Save and Attach only store the action and fall through to the download below.
            // The two populate actions act at once on the message and return; for senders that
            // were not email items the message is still null.
            switch (contextMenuAction)
            {
                case ContextMenuAction.Open:
                    this._attachmentDownloadAction = AttachmentDownloadAction.Open;
                    break;
                case ContextMenuAction.Save:
                    this._attachmentDownloadAction = AttachmentDownloadAction.Save;
                    break;
                case ContextMenuAction.Attach:
                    this._attachmentDownloadAction = AttachmentDownloadAction.AttachToInspector;
                    break;
                case ContextMenuAction.PopulateRecipientFields:
                    this._inspectorWrapper.PopulateRecipientFields(mailMessage);
                    return;
                case ContextMenuAction.PopulateBodyField:
                    this.DownloadMailMessageBody(mailMessage);
                    return;
                default:
                    return;
            }

            // Email items and pictures without an attachment stop here, so only attachment actions
            // reach the downloader.
            if (attachment == null)
            {
                return;
            }

            this._smartComposerView.ShowProgressAnimation(true);
            this._cancellationTokenSource = new CancellationTokenSource();
            this._documentDownloader.Download(new[] { attachment }, this._cancellationTokenSource);
        }

        /// <summary>
        /// Handles document download completion event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        private void DocumentDownloaderDownloadCompleted(object sender, DocumentDownloaderArguments e)
        {
            // The animation is turned off for every completion, including the background image
            // previews.
            this._smartComposerView.ShowProgressAnimation(false);

            // Each downloader has its own action, so the image previews and a download the user
            // asked for never take each other's action.
            AttachmentDownloadAction attachmentDownloadAction = sender == this._imageDownloader
                ? this._imageDownloadAction
                : this._attachmentDownloadAction;

            // Cancelled, null and empty downloads end here; the action stays stored.
            if (e.Cancelled)
            {
                return;
            }

            IEnumerable<DownloadedMailAttachment> downloadedMailAttachments = e.DownloadedMailAttachments;
            if (downloadedMailAttachments == null)
            {
                return;
            }

            List<DownloadedMailAttachment> downloadedMailAttachmentsList = downloadedMailAttachments.ToList();
            if (!downloadedMailAttachmentsList.Any())
            {
                return;
            }

            // Only the first downloaded file is used. Names that IsTextFile accepts are inserted
            // into the mail as text, and every other file is attached, with the work passed
            // through UiScheduler.UiExecute.
            if (attachmentDownloadAction == AttachmentDownloadAction.AttachToInspector)
            {
                DownloadedMailAttachment attachment = downloadedMailAttachmentsList.First();
                UiScheduler.UiExecute(
                    () =>
                        {
                            if (attachment.MailAttachment != null && attachment.MailAttachment.Name.IsTextFile())
                            {
                                this._inspectorWrapper.InsertTextDocument(attachment.Path);
                            }
                            else
                            {
                                this._inspectorWrapper.AttachDocument(attachment.Path);
                            }
                        },
                    this,
                    false);
            }

            // Preview files are keyed by their local path, so blank paths and repeated paths are
            // dropped. The whole dictionary becomes a single picture suggestion item.
            if (attachmentDownloadAction == AttachmentDownloadAction.SubjectImagePreview
                || attachmentDownloadAction == AttachmentDownloadAction.BodyImagePreview)
            {
                Dictionary<string, MailAttachment> downloadedImages =
                    new Dictionary<string, MailAttachment>(downloadedMailAttachmentsList.Count);
                foreach (DownloadedMailAttachment downloadedMailAttachment in e.DownloadedMailAttachments)
                {
                    if (string.IsNullOrWhiteSpace(downloadedMailAttachment.Path))
                    {
                        continue;
                    }

                    if (!downloadedImages.ContainsKey(downloadedMailAttachment.Path))
                    {
                        downloadedImages.Add(downloadedMailAttachment.Path, downloadedMailAttachment.MailAttachment);
                    }
                }

                UiScheduler.UiExecute(
                    () =>
                        {
                            this._smartComposerView.AddSuggestion(new SuggestionItem<string>("Related Images:"));
                            this._smartComposerView.AddSuggestion(new SuggestionItem<MailAttachment>(downloadedImages));

                            // Only a body preview also fills the body dialog and shows it. A
                            // subject preview updates the main view alone.
                            if (attachmentDownloadAction == AttachmentDownloadAction.BodyImagePreview)
                            {
                                this._bodySuggestionsView.AddSuggestion(
                                    new[] { new SuggestionItem<string>("Related Images:") });

                                this._bodySuggestionsView.AddSuggestion(
                                    new[] { new SuggestionItem<MailAttachment>(downloadedImages) });

                                this.ShowSuggestionsWindow(true);
                            }
                        },
                    this,
                    false);
            }
            else if (attachmentDownloadAction == AttachmentDownloadAction.Open)
            {
                // Open runs directly in this handler, while Save goes through
                // UiScheduler.UiExecute like the inspector updates.
                downloadedMailAttachmentsList.First().Path.Open();
            }
            else if (attachmentDownloadAction == AttachmentDownloadAction.Save)
            {
                UiScheduler.UiExecute(
                () =>
                    {
                        downloadedMailAttachmentsList.First().Path.SaveToFolder();
                    },
                this,
                false);
            }
        }

        #endregion

        #region ** hide / show

        /// <summary>
        /// Hides or shows suggestions window.
        /// </summary>
        /// <param name="show">If true window is displayed, otherwise it is hidden.</param>
        public void ShowSuggestionsWindow(bool show)
        {
            // The field is always a BodySuggestionsDialog because the constructor creates it, so
            // this check only guards the cast.
            if (!(this._bodySuggestionsView is BodySuggestionsDialog bodySuggestionsDialog))
            {
                return;
            }

            // An already visible dialog is not shown again. Hiding is unconditional.
            if (!show)
            {
                bodySuggestionsDialog.Hide();
            }
            else if (!bodySuggestionsDialog.Visible)
            {
                bodySuggestionsDialog.ShowSuggestionsDialog(this._inspectorWrapper.Win32Window);
            }
        }

        #endregion

        #region ** utility

        /// <summary>
        /// Downloads mail message body.
        /// </summary>
        /// <param name="mailMessage">Mail message.</param>
        private async void DownloadMailMessageBody(MailMessage mailMessage)
        {
            // A null message or one without body types leaves the compose body unchanged.
            if (mailMessage?.BodyTypes == null)
            {
                return;
            }

            string body = null;
            BodyType? bodyType = null;
            // Plain text is preferred over HTML, as in the search task. The type is recorded so
            // SetMailBody receives the matching format, and bodyType.Value below always holds one
            // because the body is non-blank only after one of these branches has run.
            if (mailMessage.BodyTypes.Contains(BodyType.TextBody))
            {
                string bodyExtension = await this._mailMessageBodyReader.GetMailMessageBodyTask(
                                           mailMessage.Token,
                                           BodyType.TextBody);
                body = bodyExtension;
                bodyType = BodyType.TextBody;
            }
            else if (mailMessage.BodyTypes.Contains(BodyType.HtmlBody))
            {
                string bodyExtension = await this._mailMessageBodyReader.GetMailMessageBodyTask(
                                           mailMessage.Token,
                                           BodyType.HtmlBody);
                body = bodyExtension;
                bodyType = BodyType.HtmlBody;
            }

            if (string.IsNullOrWhiteSpace(body))
            {
                return;
            }

            this._inspectorWrapper.SetMailBody(body, bodyType.Value);
        }

        /// <summary>
        /// Gets mail message subject.
        /// </summary>
        private string Subject => SearchTextNormalizer.GetText(this._mailFieldReader.LiveSubjectText);

        /// <summary>
        /// Gets mail message body.
        /// </summary>
        private string Body => SearchTextNormalizer.GetText(this._mailFieldReader.LiveBodyText);

        /// <summary>
        /// Gets mail message attachments.
        /// </summary>
        private string Attachments => SearchTextNormalizer.GetText(this._mailFieldReader.LiveAttachmentsText);

        /// <summary>
        /// Gets a value indicating whether subject has changed since last search.
        /// </summary>
        private bool SubjectChangedSinceLastSearch => !this._lastSearchSubjectText.IsEqualTo(this.Subject);

        /// <summary>
        /// Gets a value indicating whether body has changed since last search.
        /// </summary>
        private bool BodyChangedSinceLastSearch => !this._lastSearchBodyText.IsEqualTo(this.Body);

        /// <summary>
        /// Gets a value indicating whether search for subject can be performed.
        /// </summary>
        private bool CanSearchSubject => this._searchKeywordSensitivity.CanSearchSubject(this.Subject);

        /// <summary>
        /// Gets a value indicating whether search for body can be performed.
        /// </summary>
        private bool CanSearchBody => this._bodyKeywordScanner.CanSearchBody(this.Body);

        #endregion

        #region ** IDisposable interface

        /// <summary>
        /// Cleans up all the resources allocated by the instance of this class and
        /// sub-objects.
        /// </summary>
        public void Dispose()
        {
            // The whole teardown is wrapped so any failure is logged instead of thrown. The steps
            // after the failing one are skipped.
            try
            {
                // The timer is unhooked and stopped first, so no tick can start a search while the
                // parts it uses are torn down.
                this._timerSearch.Tick -= this.SearchTimerTick;
                this._timerSearch.Stop();
                this._timerSearch.Dispose();

                this._smartComposerView.SuggestionItemClick -= this.ViewSuggestionItemClicked;
                this._smartComposerView.SuggestionItemContextMenuClick -= this.ViewSuggestionItemContextMenuClick;
                this._bodySuggestionsView.SuggestionItemClick -= this.ViewBodySuggestionsItemClicked;
                this._mailFieldReader.Dispose();

                this._documentDownloader.DownloadCompleted -= this.DocumentDownloaderDownloadCompleted;
                // Each downloader is disposed only when IsDownloading reports true. Its completion
                // handler is removed before that in either case.
                if (this._documentDownloader.IsDownloading)
                {
                    this._documentDownloader.Dispose();
                }

                this._imageDownloader.DownloadCompleted -= this.DocumentDownloaderDownloadCompleted;
                if (this._imageDownloader.IsDownloading)
                {
                    this._imageDownloader.Dispose();
                }

                this._mailMessageBodyReader.Dispose();
                // The body dialog is closed last, after its click handler was removed above.
                this._bodySuggestionsView.Close();
            }
            catch (Exception
                exception)
            {
                if (this._log.IsErrorEnabled)
                {
                    this._log.Error("Failed to dispose smart composer. {0}", exception.Message);
                }
            }
        }
        #endregion

        #region ** inner class 

        /// <summary>
        /// The timer only ever selects Subject or Body; To is never produced by the code here.
        /// </summary>
        private enum SearchField
        {
            Subject = 0,
            Body,
            To
        }

        /// <summary>
        /// The two preview values are set only for the image downloader, in ProcessSearchResults.
        /// AttachToInspector, Save and Open come only from user clicks on the document downloader.
        /// </summary>
        private enum AttachmentDownloadAction
        {
            SubjectImagePreview = 0,
            AttachToInspector,
            Save,
            Open,
            BodyImagePreview
        }

        #endregion
    }
}
