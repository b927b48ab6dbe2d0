/*
 * Turns an Outlook Recipients collection into MailAddress lists and, separately, resolves one
 * supplied MailAddress to an SMTP address. The first read of Recipients resolves each recipient in
 * turn, expands distribution lists into their members, and adds each result to the combined list
 * and to the To, Cc or Bcc list that matches its type. Addresses for which MailAddress.IsLedn is
 * true go through a chain of lookups: the property accessor, then MapiUtils, then the profile's
 * nk2 cache, with the display name as the last resort. Unless the caller suppressed release, both
 * ParseRecipients and Dispose release the Recipients object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.Model;
using Evrania.Services.Windows.Interfaces.Data;
using Exception = System.Exception;
using Recipient = Microsoft.Office.Interop.Outlook.Recipient;
using Recipients = Microsoft.Office.Interop.Outlook.Recipients;

namespace Evrania.Services.Outlook.Framework.OOM {
    public class SafeRecipientsParser : IDisposable {
        private static readonly ILog _log = Log.Default.GetLogger(typeof(SafeRecipientsParser));
        private readonly Recipients _unsafeItem;
        private readonly OutlookProfile _outlookProfile;
        /// <summary>
        /// Set only after a parse attempt gets through its loop, so To, Cc and Bcc stay empty until
        /// Recipients has been read once.
        /// </summary>
        private bool _recipientsParsed;
        /// <summary>
        /// The combined list of every resolved recipient, with each distribution list replaced by
        /// its members. Duplicates are not removed.
        /// </summary>
        private readonly List<MailAddress> _recipients = new List<MailAddress>();
        private readonly List<MailAddress> _to = new List<MailAddress>();
        private readonly List<MailAddress> _cc = new List<MailAddress>();
        private readonly List<MailAddress> _bcc = new List<MailAddress>();
        private readonly MailAddress _mailAddress;
        /// <summary>
        /// When true, the caller keeps ownership of the Recipients object, and neither
        /// ParseRecipients nor Dispose releases it.
        /// </summary>
        private readonly bool _suppressRelease;

        public SafeRecipientsParser(OutlookProfile outlookProfile, Recipients recipients, MailAddress mailAddress = null, bool supressRelease = false) {
            _outlookProfile = outlookProfile;
            _unsafeItem = recipients;
            _suppressRelease = supressRelease;
            _mailAddress = mailAddress;
        }

        /// <summary>
        /// Leaves the Recipients collection null, so reading Recipients yields empty lists; only
        /// ResolveMailAddress has data to work on.
        /// </summary>
        public SafeRecipientsParser(OutlookProfile outlookProfile, MailAddress mailAddress) {
            _outlookProfile = outlookProfile;
            _mailAddress = mailAddress;
        }

        public ICollection<MailAddress> Recipients {
            get {
                ParseRecipients();
                return _recipients;
            }
        }

        /// <summary>
        /// These do not trigger parsing. They return lists that are filled only after the
        /// Recipients property has been read.
        /// </summary>
        public IEnumerable<MailAddress> To => _to;

        public IEnumerable<MailAddress> Cc => _cc;

        public IEnumerable<MailAddress> Bcc => _bcc;

        /// <summary>
        /// Resolves the mail address of the user.
        /// We pass in a specific mail address being the iMailAddress for cases where the iMailAddress we want to use is not the current user.
        /// </summary>
        /// <param name="propertyAccessor"></param>
        /// <returns></returns>
        public MailAddress ResolveMailAddress(PropertyAccessor propertyAccessor = null) {
            // A null address, or one for which MailAddress.IsLedn is false, is returned unchanged
            // without any lookup.
            if (_mailAddress == null || !MailAddress.IsLedn(_mailAddress.Address)) {
                return _mailAddress;
            }

            string smtpAddress = null;

            if (propertyAccessor != null) {
                smtpAddress = GetSmtpSender(propertyAccessor);

                if (_log.IsDebugEnabled) {
                    _log.Debug("Smtp sender from property accessor: {0}", smtpAddress);
                }
            }

            // The fallback order is the sender SMTP address from the accessor, then MAPI and the
            // nk2 cache, then the display name.
            if (!string.IsNullOrEmpty(smtpAddress)) {
                return new MailAddress(_mailAddress.DisplayName, smtpAddress);
            }

            smtpAddress = ResolveToSmtpMapi(_mailAddress.Address);

            if (!string.IsNullOrEmpty(smtpAddress)) {
                return new MailAddress(_mailAddress.DisplayName, smtpAddress);
            }

            // Once every lookup has failed, the display name becomes the address, or the original
            // address if the display name is empty; a display name of "Support" gives an address
            // of "Support".
            smtpAddress = _mailAddress.DisplayName;
            if (string.IsNullOrEmpty(smtpAddress)) {
                smtpAddress = _mailAddress.Address;
            }

            return new MailAddress(_mailAddress.DisplayName, smtpAddress);
        }

        private string GetSmtpSender(PropertyAccessor propertyAccessor) {
            // Any failure is logged with its message only and turned into null, which lets
            // ResolveMailAddress move on to its next fallback.
            try {
                using (var safePropertyAccesor = new SafePropertyAccessor(propertyAccessor)) {
                    return safePropertyAccesor.GetProperty<string>(Mapi.MapiTags.PR_SENDER_SMTP_ADDRESS_W);
                }
            } catch (Exception ex) {
                if (_log.IsErrorEnabled) {
                    _log.Error("Unable to resolve smtp address using property accessor.", ex.Message);
                }
            }

            return null;
        }

        private void ParseRecipients() {
            if (_recipientsParsed) {
                return;
            }

            try {
                // _unsafeItem is released here unless the caller keeps ownership, so a second call
                // would find it already released; the flag below blocks that.
                var recipients = new ComObj<Recipients>(_unsafeItem);
                try {
                    if (recipients.IsValid) {
                        // Outlook collections are 1-based, so the loop runs from 1 to Count
                        // inclusive.
                        for (var i = 1; i <= recipients.Value.Count; i++) {
                            Recipient recipient = null;
                            try {
                                // Any exception from fetching or resolving this recipient lands in
                                // the catch below, which logs it and moves on to the next
                                // recipient.
                                recipient = recipients.Value[i];

                                var mailAddress = ResolveRecipient(recipient);
                                var type = (OlMailRecipientType)recipient.Type;
                                var isDistributionList = mailAddress.IsDistributionList;
                                // A distribution list contributes its members, not its own entry,
                                // to both the combined list and its type list.
                                if (isDistributionList) {
                                    _recipients.AddRange(mailAddress.DistributionListMembers);
                                } else {
                                    _recipients.Add(mailAddress);
                                }

                                // Types other than To, Cc and Bcc, such as olOriginator, go only
                                // into the combined list.
                                switch (type) {
                                    case OlMailRecipientType.olTo:
                                        if (isDistributionList) {
                                            _to.AddRange(mailAddress.DistributionListMembers);
                                        } else {
                                            _to.Add(mailAddress);
                                        }
                                        break;
                                    case OlMailRecipientType.olCC:
                                        if (isDistributionList) {
                                            _cc.AddRange(mailAddress.DistributionListMembers);
                                        } else {
                                            _cc.Add(mailAddress);
                                        }
                                        break;
                                    case OlMailRecipientType.olBCC:
                                        if (isDistributionList) {
                                            _bcc.AddRange(mailAddress.DistributionListMembers);
                                        } else {
                                            _bcc.Add(mailAddress);
                                        }
                                        break;
                                }
                            } catch (Exception ex) {
                                if (_log.IsErrorEnabled) {
                                    _log.Error("ParseRecipients: unable to resolve recipient ", ex);
                                }
                            } finally {
                                // Released whether or not resolution succeeded, so each pass of
                                // the loop frees its own Recipient.
                                ComObj<Recipient>.SafeRelease(recipient);
                            }
                        }
                    }
                } finally {
                    if (!_suppressRelease) {
                        ComObj<Recipients>.SafeRelease(_unsafeItem);
                    }
                }

                _recipientsParsed = true;
            } catch (Exception ex) {
                if (_log.IsErrorEnabled) {
                    _log.Error("Failed to parse recipients", ex);
                }
            }
        }

        private MailAddress ResolveRecipient(Recipient olrec) {
            var displayName = olrec.Name;
            string smtpAddress = null;

            // Outlook and / or Exchange seem to have issues in certain scenarios getting the smtp address of the recipient.
            // If an incorrect address is returned, we will try and use MAPI to properly resolve a recipient.
            if (!string.IsNullOrEmpty(olrec.Address)) {
                // Only addresses that IsLedn accepts go through lookups; any other non-empty
                // Address is used as the SMTP address as it is.
                var isLedn = MailAddress.IsLedn(olrec.Address);
                if (isLedn) {
                    smtpAddress = ResolveToSmtp(olrec);
                    if (string.IsNullOrWhiteSpace(smtpAddress)) {
                        if (_log.IsDebugEnabled) {
                            _log.Debug($"Unable to resolve mail address {olrec.Address} using property accessor. Trying to resolve with MAPI.");
                        }

                        smtpAddress = ResolveToSmtpMapi(olrec.Address);
                    }
                } else {
                    smtpAddress = olrec.Address;
                }
            }

            if (string.IsNullOrEmpty(smtpAddress)) {
                // Reached when Address was empty or every lookup above came back empty. The
                // AddressEntry is wrapped so that it is released when the using block ends.
                using (var comObj = new ComObj<AddressEntry>(olrec.AddressEntry)) {
                    try {
                        if (!string.IsNullOrEmpty(comObj.Value.Address)) {
                            smtpAddress = MailAddress.IsLedn(comObj.Value.Address) ? ResolveToSmtpMapi(comObj.Value.Address) : comObj.Value.Address;
                        }
                    } catch (Exception ex) {
                        if (_log.IsErrorEnabled) {
                            _log.Error("Failed to determine Address for AddressEntry, ", ex);
                        }
                    }

                    if (string.IsNullOrEmpty(smtpAddress)) {
                        var resolved = AddressResolver.Resolve(comObj.Value);
                        // When the resolver finds no address, the display name serves as both the
                        // name and the address.
                        return string.IsNullOrWhiteSpace(resolved.Address) ? new MailAddress(displayName, displayName) : resolved;
                    }
                }
            }

            // The last fallback, for a result that is non-empty but blank, such as an Address made
            // only of spaces.
            if (string.IsNullOrWhiteSpace(smtpAddress)) {
                smtpAddress = displayName;
            }

            return new MailAddress(displayName, smtpAddress);
        }

        /// <summary>
        /// Returns an empty string for null, and the Address itself when IsLedn rejects it.
        /// Otherwise it reads PR_SMTP_ADDRESS_A through a SafeRecipientItem that is disposed right
        /// after the read.
        /// </summary>
        private string ResolveToSmtp(Recipient recipient) {
            if (recipient == null) {
                return string.Empty;
            }

            var smtpAddress = recipient.Address;
            if (!MailAddress.IsLedn(smtpAddress)) {
                return smtpAddress;
            }

            using (var item = new SafeRecipientItem(recipient)) {
                smtpAddress = item.SmtpAddress;
            }

            return smtpAddress;
        }

        /// <summary>
        /// Tries MapiUtils.ResolveExAddress first and falls back to the nk2 cache when that returns
        /// nothing or throws. The result may still be null.
        /// </summary>
        private string ResolveToSmtpMapi(string ledn) {
            string smtpAddress = null;
            try {
                var utils = new MapiUtils();
                var resolved = utils.ResolveExAddress(ledn);

                if (resolved != null && !string.IsNullOrEmpty(resolved.Address)) {
                    smtpAddress = resolved.Address;
                } else {
                    smtpAddress = ResolveAddressFromNk2(ledn);
                }
            } catch (Exception ex) {
                if (_log.IsWarnEnabled) {
                    _log.Warn($"Unable to resolve legacyDn to {ledn} smpt", ex);
                }

                smtpAddress = ResolveAddressFromNk2(ledn);
            }

            return smtpAddress;
        }

        private string ResolveAddressFromNk2(string legacyDn) {
            // The profile may be null because neither constructor checks it, and in that case
            // there is no cache to search.
            if (_outlookProfile == null) {
                return null;
            }

            string smtpAddress = null;
            if (_log.IsDebugEnabled) {
                _log.Debug("Resolving address using the local nk2 outlook cache.");
            }

            var nk2Addresses = _outlookProfile.ResolveAddressFromNk2LegacyDn(legacyDn).ToList();

            if (nk2Addresses.Any()) {
                // When the cache holds several matches for the same value, the first one wins.
                smtpAddress = nk2Addresses.First();
                if (_log.IsDebugEnabled) {
                    _log.Debug($"Resolved to SMTP: {smtpAddress}");
                }
            } else if (_log.IsDebugEnabled) {
                _log.Debug("Cannot find the SMTP address in nk2 cache file.");
            }

            return smtpAddress;
        }

        public void Dispose() {
            // Skips the release when there is nothing to release or the caller kept ownership.
            if (_unsafeItem == null || _suppressRelease) {
                return;
            }

            ComObj<Recipients>.SafeRelease(_unsafeItem);
        }
    }
}
