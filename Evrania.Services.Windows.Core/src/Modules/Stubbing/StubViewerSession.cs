/*
 * Serves an Outlook stub viewer over WCF. Logon stores the Windows user, profile, UI culture and
 * process id, and each later call combines these with a mailbox into a ClientSessionId. Calls made
 * before Logon build that id from null names and process id zero. Every data call runs inside an
 * MswContext for the session and culture and gets the mail repository from the Ninject kernel. Its
 * finally block disposes the session's SQLite persistence whether the call succeeds or fails.
 * Repository failures become ApplicationExceptions whose messages are looked up by key in the
 * caller's resource pairs, so the caller can show localized text.
 */
namespace Evrania.Services.Windows.Core.Modules.Stubbing
{
    using Evrania.Mapi.Stubbing.Model;
    using Evrania.Logging;
    using Evrania.Services.Windows.Model;
    using Evrania.Services.Windows.Common;
    
    using Ninject;
    using Ninject.Extensions.Wcf;
    using Evrania.Services.Windows.Interfaces.Faults;
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.ServiceModel;
    using System.Collections.Generic;
    using Evrania.Services.Windows.Core.Application.Persistence;

    /// <summary>
    /// Implements the outlook stubbing as a Windows Communication Foundation (WCF) service.
    /// </summary>
    internal class StubViewerSession : IStubViewerSession
    {
        readonly ILog _log = LogFactory.GetLogger(typeof(StubViewerSession));

        private string _profileName;
        private string _windowsUserName;
        /// <summary>
        /// Default until Logon runs, and kept when Logon receives a null culture.
        /// </summary>
        private CultureInfo _uiCulture = CultureInfo.InstalledUICulture;

        /// <summary>
        /// Process id given to Logon, combined into every ClientSessionId this class builds.
        /// </summary>
        private int _processId;

        public void Logon(string windowsUserName, string profileName, CultureInfo uiCulture, int processId)
        {
            _windowsUserName = windowsUserName;
            _profileName = profileName;
            _uiCulture = uiCulture ?? CultureInfo.InstalledUICulture;
            _processId = processId;
        }

        public void Shutdown()
        {
            // Stub : do nothing.
        }

        public StubMessageDetail GetMessageDetail(string mailbox, string messageSmash, System.Runtime.InteropServices.ComTypes.FILETIME messageDate,
            IEnumerable<KeyValuePair<string, string>> resources)
        {
            // Session f(windows user / outlook user / mailbox / pid)
            var sessionId = ClientSessionId.Create(_windowsUserName, _profileName, mailbox, _processId);
            // The using encloses the try and its finally, so persistence is disposed while the
            // session context is still in place.
            using (new MswContext(sessionId, _uiCulture))
            {
                var mailRepository = KernelContainer.Kernel.Get<IMailRepository>();
                // Only a Dictionary is used as is; any other sequence of pairs is copied into a
                // new dictionary.
                var localizedResource = resources as Dictionary<string, string> ?? ToResourceDictionary(resources);
                // Declared before the try so the mapping after the try-catch can read it. It stays
                // null when the repository returns nothing.
                Evrania.Services.Windows.Interfaces.Data.MailMessage message = null;
                try
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("STUB: GetMessageDetail, Mailbox = {0}, Smash = {1}, Date(UTC) = {2}.", mailbox, messageSmash,
                            messageDate.ToDateTimeUtc());

                    // The stub's FILETIME date is converted to UTC before the lookup, so the same
                    // value appears in the debug log above and in the query.
                    message = mailRepository.GetMessageDetailByStubToken(sessionId, mailbox, messageSmash, messageDate.ToDateTimeUtc());
                }
                catch (TimeoutException tex)
                {
                    if(_log.IsErrorEnabled)
                        _log.Error("STUB: GetMessageDetail, Timeout.");
                    // The timeout case keeps the original exception as inner. The other cases nest
                    // a second localized detail message instead. A resource key missing from the
                    // dictionary makes the indexer throw KeyNotFoundException, and that exception
                    // replaces the intended one.
                    throw new ApplicationException(localizedResource["Stub_Timeout"], tex);
                }
                catch (Evrania.Services.Windows.Model.Exceptions.MsdAuthGlobalException authEx)
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("STUB: GetMessageDetail, Authentication exception ", authEx);
                    throw new ApplicationException(localizedResource["Stub_AuthRequired"],
                                                   new ApplicationException(localizedResource["Stub_DetailedDetailsError"]));
                }
                catch (FaultException<McFault> ex)
                {
                    // Expired and not-found faults share one user message. Any other fault reason
                    // falls through to the unknown-error message below.
                    if (ex.Detail.Reason == McFault.FaultReason.MessagePastDate
                        || ex.Detail.Reason == McFault.FaultReason.NotFoundInStorage)
                    {
                        if (_log.IsErrorEnabled)
                            _log.Error("STUB: GetMessageDetail, Date Expired or Not Found.");
                        throw new ApplicationException(localizedResource["Stub_ExpiredMessage"],
                            new ApplicationException(localizedResource["Stub_DetailedDetailsError"]));
                    }
                    if (_log.IsErrorEnabled)
                        _log.Error("STUB: GetMessageDetail, Fault exception ", ex);
                    throw new ApplicationException(localizedResource["Stub_UnknownError"],
                        new ApplicationException(localizedResource["Stub_DetailedDetailsError"]));
                }
                catch(Exception ex)
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("STUB: GetMessageDetail, Unknown error ", ex);
                    throw new ApplicationException(localizedResource["Stub_UnknownError"],
                        new ApplicationException(localizedResource["Stub_DetailedDetailsError"]));
                }
                finally
                {
                      // Runs after success and after every rethrow, so each request releases the
                      // session's persistence exactly once.
                      DisposePersistence(sessionId);
                }

                // When the repository returned null, control leaves the using and the method
                // returns null instead of throwing.
                if (message != null)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("STUB: GetMessageDetail, returned Token = {0}, Attachment count = {1}.",
                            message.Token,
                            message.Attachments != null ? message.Attachments.Length.ToString() : "N/A");

                    var result = new StubMessageDetail
                                 {
                                     EvraniaId = message.Token
                                 };

                    if (message.Attachments != null)
                    {
                        // Each repository attachment becomes a stub entry. The stub's Md5 field is
                        // filled from the attachment's Sha256 value, and Size is narrowed to int
                        // with an explicit cast.
                        result.Attachments = message.Attachments.Select(a => new StubAttachmentDetail
                                                                             {
                                                                                 EvraniaId = a.Token,
                                                                                 Md5 = a.Sha256,
                                                                                 ContentId = a.ContentId,
                                                                                 Name = a.Name,
                                                                                 Size = (int) a.Size
                                                                             }
                                                                      )
                                                          .ToArray()
                                                          ;
                        // Per-attachment detail is logged only at debug level. Null entries are
                        // skipped here, but the projection above reads every element.
                        if (_log.IsDebugEnabled)
                        {
                            foreach (var attachment in message.Attachments)
                            {
                                if(attachment != null)
                                    _log.Debug("STUB: GetMessageDetail, Attachment name = [{0}] mtoken = [{1}] sha256 = [{2}] contentid = [{3}] size = [{4}]",
                                                attachment.Name, attachment.Token, attachment.Sha256, attachment.ContentId, attachment.Size);
                            }
                        }
                    }

                    // BodyFormats is built with bitwise OR, so a message listing Text and Html
                    // ends up with Text | Html. Body types other than these two add nothing.
                    if (message.BodyTypes != null && message.BodyTypes.Any())
                    {
                        // Note : fill the result body formats according to what's in the body.
                        foreach (var bodyType in message.BodyTypes)
                        {
                            switch (bodyType)
                            {
                                case Evrania.Services.Windows.Interfaces.Data.BodyType.Text:
                                    result.BodyFormats |= MessageBodyFormat.Text;
                                    break;
                                case Evrania.Services.Windows.Interfaces.Data.BodyType.Html:
                                    result.BodyFormats |= MessageBodyFormat.Html;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        if (_log.IsErrorEnabled)
                            _log.Error("STUB: GetMessageDetail, This message does not contain any body type.");
                        // This throw is outside the try, so it reaches the caller without
                        // remapping, and persistence has already been disposed by the finally
                        // above.
                        throw new ApplicationException(localizedResource["Stub_UnknownError"],
                            new ApplicationException(localizedResource["Stub_DetailedBodyError"]));
                    }

                    return result;
                }
            }

            // Reached only when the repository found no message for the stub token.
            return null;
        }

        public string GetMessageBody(string mailbox, string messageId, MessageBodyFormat format,
            IEnumerable<KeyValuePair<string, string>> resources)
        {
            // Built from the Logon fields plus this mailbox, so this call works on the same
            // session as GetMessageDetail for that mailbox.
            var sessionId = ClientSessionId.Create(_windowsUserName, _profileName, mailbox, _processId);
            using (new MswContext(sessionId, _uiCulture))
            {
                var mailRepository = KernelContainer.Kernel.Get<IMailRepository>();
                if (_log.IsDebugEnabled)
                    _log.Debug("STUB: GetMessageBody, Mailbox = {0}, Token = {1}.", mailbox, messageId);
                // As in GetMessageDetail, a non-Dictionary resource sequence is copied into a
                // new dictionary.
                var localizedResource = resources as Dictionary<string, string> ??
                                        ToResourceDictionary(resources);
                // The resource dictionary is built before the try so the catch blocks can read
                // localized messages from it.
                try
                {
                    // Only a single Text or Html value is accepted. A combined Text | Html, or any
                    // other value, throws InvalidEnumArgumentException, which the general catch
                    // turns into the localized unknown error.
                    switch (format)
                    {
                        case MessageBodyFormat.Text:
                            return mailRepository.GetMessageBody(sessionId, mailbox, messageId,
                                Evrania.Services.Windows.Interfaces.Data.BodyType.Text);
                        case MessageBodyFormat.Html:
                            return mailRepository.GetMessageBody(sessionId, mailbox, messageId,
                                Evrania.Services.Windows.Interfaces.Data.BodyType.Html);
                        default:
                            throw new InvalidEnumArgumentException("format", (int) format, typeof(MessageBodyFormat));
                    }
                }
                catch (Evrania.Services.Windows.Model.Exceptions.MsdAuthGlobalException authEx)
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("STUB: GetMessageBody, Authentication exception ", authEx);
                    throw new ApplicationException(localizedResource["Stub_AuthRequired"],
                                                   new ApplicationException(localizedResource["Stub_DetailedBodyError"]));
                }
                catch (FaultException<McFault> ex)
                {
                    if (ex.Detail.Reason == McFault.FaultReason.MessagePastDate
                        || ex.Detail.Reason == McFault.FaultReason.NotFoundInStorage)
                    {
                        if (_log.IsErrorEnabled)
                            _log.Error("STUB: GetMessageBody, Date Expired or Not found.");
                        throw new ApplicationException(localizedResource["Stub_ExpiredMessage"],
                                                       new ApplicationException(localizedResource["Stub_DetailedBodyError"]));
                    }
                    if (_log.IsErrorEnabled)
                        _log.Error("STUB: GetMessageBody, Fault exception ", ex);
                    throw new ApplicationException(localizedResource["Stub_UnknownError"],
                                                   new ApplicationException(localizedResource["Stub_DetailedBodyError"]));
                }
                catch (Exception ex)
                {
                    // Also receives the InvalidEnumArgumentException from the switch above, so a
                    // bad format reaches the caller as the generic localized error.
                    if (_log.IsErrorEnabled)
                        _log.Error("STUB: GetMessageBody, Unknown exception ", ex);
                    throw new ApplicationException(localizedResource["Stub_UnknownError"],
                                                   new ApplicationException(localizedResource["Stub_DetailedBodyError"]));
                }
                finally
                {
                    DisposePersistence(sessionId);
                }
            }
        }

        public void FetchAttachment(string mailbox, string attachmentId)
        {
            // Do nothing, readAttachment will do the download
        }

        /// <summary>
        /// Failures are logged and rethrown, as the other calls do, so the caller reports an error
        /// instead of taking it for the end of the attachment.
        /// </summary>
        public int ReadAttachment(string mailbox, string attachmentId, int position, byte[] buffer, int offset,
            int count)
        {
            // Here the try encloses the MswContext, so failures while creating the context are
            // logged too, and the finally disposes persistence after the context has been left.
            var sessionId = ClientSessionId.Create(_windowsUserName, _profileName, mailbox, _processId);
            try
            {
                using (new MswContext(sessionId, _uiCulture))
                {
                    if(_log.IsDebugEnabled)
                        _log.Debug("STUB: ReadAttachment chunk, mailbox: {0}, token: {1}, offset: {2}, count: {3}", mailbox,
                                       attachmentId, offset, count);
                    var mailRepository = KernelContainer.Kernel.Get<IMailRepository>();
                    // The repository takes buffer before position, unlike this method's parameter
                    // order. Its return value is passed through unchanged as the number of bytes
                    // read.
                    return mailRepository.ReadAttachmentChunk(mailbox, attachmentId, buffer, position, offset, count);
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("STUB: ReadAttachment failed, Token = {0}.", attachmentId, ex);
                // A bare throw keeps the original exception and stack trace, so unlike the other
                // calls no localized ApplicationException is built here.
                throw;
            }
            finally
            {
                DisposePersistence(sessionId);
            }
        }

        /// <summary>
        /// Copies a sequence of resource pairs into a dictionary; a later duplicate key wins.
        /// </summary>
        private static Dictionary<string, string> ToResourceDictionary(IEnumerable<KeyValuePair<string, string>> resources)
        {
            var dictionary = new Dictionary<string, string>();
            // Null resources give an empty dictionary, so a later message lookup throws
            // KeyNotFoundException instead of failing here.
            if (resources != null)
            {
                foreach (var pair in resources)
                    dictionary[pair.Key] = pair.Value;
            }
            return dictionary;
        }

        /// <summary>
        /// Dispose registered Mapi Persistence of the session.
        /// </summary>
        /// <param name="session">ClientSessionId associated with MAPI socket</param>
        private void DisposePersistence(ClientSessionId session)
        {
            // Called from the finally of each data method, once per request, always with
            // disposeAll set to false.
            SqliteVersionedPersistence.Dispose(session, disposeAll: false);
        }
    }

}
