/*
 * Fills the impersonation-protect details view model with fixed sample data. The constructor first
 * builds three policies and six matches as plain lists. It then hands them to the inherited
 * properties as new observable collections and clears the user-reply flag. Nothing is read from
 * outside: every value is a literal, so each instance holds the same content.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Evrania.Services.Outlook.Ttp.Model;

namespace Evrania.Services.Outlook.Ttp.Views
{
    /// <summary>
    /// Adds no members of its own; it only assigns properties it inherits from the details view
    /// model.
    /// </summary>
    public class ImpersonationProtectDetailsViewModelMoq : ImpersonationProtectDetailsViewModel
    {
        public ImpersonationProtectDetailsViewModelMoq()
        {
            // Only InternalUserName, EvraniaThreatDictionary and Suspicious vary between the three
            // entries; every other flag has the same value in all of them.
            var policies = new List<ImpersonationProtectPolicy>
            {
                new ImpersonationProtectPolicy
                {
                    // This name is far longer than the other two, so any display of it has to wrap
                    // or clip it.
                    Policy = "Impersonation Protect Policy Name 1 - This a very long name to test the wrapping of the control textblock and listview.",
                    CustomThreatDictionary = false,
                    External = true,
                    InternalUserName = true,
                    EvraniaThreatDictionary = false,
                    NewlyObservedDomain = true,
                    ReplyToAddressMismatch = true,
                    SimilarDomain = false,
                    Suspicious = true,
                    TargetedThreatDictionary = true

                },
                new ImpersonationProtectPolicy
                {
                    Policy = "Impersonation Protect Policy Name 2",
                    CustomThreatDictionary = false,
                    External = true,
                    InternalUserName = false,
                    EvraniaThreatDictionary = false,
                    NewlyObservedDomain = true,
                    ReplyToAddressMismatch = true,
                    SimilarDomain = false,
                    Suspicious = true,
                    TargetedThreatDictionary = true
                },
                new ImpersonationProtectPolicy
                {
                    Policy = "Impersonation Protect Policy Name 3",
                    CustomThreatDictionary = false,
                    External = true,
                    InternalUserName = true,
                    EvraniaThreatDictionary = true,
                    NewlyObservedDomain = true,
                    ReplyToAddressMismatch = true,
                    SimilarDomain = false,
                    Suspicious = false,
                    TargetedThreatDictionary = true
                }
            };

            // Six matches over five types: SimilarDomain appears twice with identical text, so
            // duplicates are accepted. The first detail string breaks lines with \r\n and the
            // other five with \n, so the sample carries both line-break styles.
            var matches = new List<ImpersonationProtectMatch>
            {
                new ImpersonationProtectMatch(ImpersonationProtectMatchType.CustomThreatDictionary, "found term [1 (index \"payment\" \"payments\" \"transfer\" \"invoice\" \"transaction\" \"transactions\") Proximity:500 (index \"asap\")] in BodyHtml, score is 1\r\nNumber of hits for this term: 2\r\nMatched text: Invoice\r\nMatched text: ASAP\r\nfound term [1 (index \"payment\" \"payments\" \"transfer\" \"invoice\" \"transaction\" \"transactions\") Proximity:500 (index \"immediately\")] in BodyHtml, score is 1\r\nNumber of hits for this term: 2\r\nMatched text: Invoice\r\nMatched text: immediately\r\nfound term [1 (index \"payment\" \"payments\" \"transfer\" \"invoice\" \"transaction\" \"transactions\") Proximity:500 (index \"asap\")] in BodyText, score is 1\r\nNumber of hits for this term: 2\r\nMatched text: Invoice\r\nMatched text: ASAP\r\nfound term [1 (index \"payment\" \"payments\" \"transfer\" \"invoice\" \"transaction\" \"transactions\") Proximity:500 (index \"immediately\")] in BodyText, score is 1\r\nNumber of hits for this term: 2\r\nMatched text: Invoice\r\nMatched text: immediately\r\n"),
                new ImpersonationProtectMatch(ImpersonationProtectMatchType.SimilarDomain, "Impersonation Detail 1\nImpersonation Detail 2\nImpersonation Detail 3\nImpersonation Detail 4\n"),
                new ImpersonationProtectMatch(ImpersonationProtectMatchType.SimilarDomain, "Impersonation Detail 1\nImpersonation Detail 2\nImpersonation Detail 3\nImpersonation Detail 4\n"),
                new ImpersonationProtectMatch(ImpersonationProtectMatchType.InternalUserName, "Impersonation Detail 1\nImpersonation Detail 2\nImpersonation Detail 3\nImpersonation Detail 4\n"),
                new ImpersonationProtectMatch(ImpersonationProtectMatchType.NewlyObservedDomain, "Impersonation Detail 1\nImpersonation Detail 2\nImpersonation Detail 3\nImpersonation Detail 4\n"),
                new ImpersonationProtectMatch(ImpersonationProtectMatchType.External, "Impersonation Detail 1\nImpersonation Detail 2\nImpersonation Detail 3\nImpersonation Detail 4\n")
            };

            // The lists are finished before any property is assigned, so each collection below is
            // built from complete data.
            IsUserReply = false;
            // The ObservableCollection constructor copies the list items into a new collection, so
            // later changes to the local lists would not reach the property.
            ImpersonationProtectPolicies = new ObservableCollection<ImpersonationProtectPolicy>(policies);
            ImpersonationProtectMatches = new ObservableCollection<ImpersonationProtectMatch>(matches);

        }
    }
}
