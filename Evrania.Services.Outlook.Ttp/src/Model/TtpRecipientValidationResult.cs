/*
 * Models the outcome of checking a mail's recipients. Each match entry pairs one user address with
 * the addresses that matched it and the kind of match. The result keeps the entry sequence as
 * passed in and derives one flag per match type by scanning it. At construction it also counts the
 * new-recipient addresses and splits them into internal and external by comparing their domains
 * with the primary user domain.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Evrania.Services.Outlook.Ttp.Extensions;

namespace Evrania.Services.Outlook.Ttp.Model {
  public enum TtpRecipientValidationMatchType {
    DisplayName,
    EmailPrefix,
    AccountProfile,
    NewRecipient
  }

  public struct TtpRecipientValidationMatch {
    public Windows.Interfaces.Data.MailAddress UserEmailAddress { get; set; }

    public string PrimaryUserDomain { get; set; }

    public ObservableCollection<Windows.Interfaces.Data.MailAddress> AddressMatchList { get; set; }

    public TtpRecipientValidationMatchType TtpRecipientValidationMatchType { get; set; }

    /// <summary>
    /// Returns the text before the first '@', so "a@b@c" gives "a"; it is empty when the address is
    /// null or has no '@'.
    /// </summary>
    public string UserEmailAddressPrefix {
      get {
        if( UserEmailAddress?.Address != null && UserEmailAddress.Address.Contains( "@" ) ) {
          return UserEmailAddress.Address.Split( '@' )[0];
        }

        return string.Empty;
      }
    }

    /// <summary>
    /// Returns the text between the first and second '@', so "a@b@c" gives "b"; it is empty when
    /// the address is null or has no '@'.
    /// </summary>
    public string UserEmailAddressDomain {
      get {
        if( UserEmailAddress?.Address == null || !UserEmailAddress.Address.Contains( "@" ) ) {
          return string.Empty;
        }

        var addressSplit = UserEmailAddress.Address.Split( '@' );
        if( addressSplit.Length <= 1 ) {
          return string.Empty;
        }

        return addressSplit[1];
      }
    }

    public TtpRecipientValidationMatch( string primaryUserDomain, Windows.Interfaces.Data.MailAddress userEmailAddress,
      IEnumerable<Windows.Interfaces.Data.MailAddress> addressMatchList,
      TtpRecipientValidationMatchType ttpRecipientValidationMatchType ) : this() {
      PrimaryUserDomain = primaryUserDomain;
      UserEmailAddress = userEmailAddress;
      // Copies the given addresses into a new collection; a null sequence makes the
      // ObservableCollection constructor throw.
      AddressMatchList = new ObservableCollection<Windows.Interfaces.Data.MailAddress>( addressMatchList );
      TtpRecipientValidationMatchType = ttpRecipientValidationMatchType;
    }
  }

  public class TtpRecipientValidationResult {
    public bool DisplayNameMatch {
      get {
        if( MatchList != null ) {
          return MatchList.Any( match => match.TtpRecipientValidationMatchType ==
                                         TtpRecipientValidationMatchType.DisplayName );
        }

        return false;
      }
    }

    public bool EmailPrefixNameMatch {
      get {
        if( MatchList != null ) {
          return MatchList.Any( match => match.TtpRecipientValidationMatchType ==
                                         TtpRecipientValidationMatchType.EmailPrefix );
        }

        return false;
      }
    }

    public bool AccountProfileMatch {
      get {
        if( MatchList != null ) {
          return MatchList.Any( match => match.TtpRecipientValidationMatchType ==
                                         TtpRecipientValidationMatchType.AccountProfile );
        }

        return false;
      }
    }

    public bool NewRecipientMatch {
      get {
        if( MatchList != null ) {
          return MatchList.Any( match => match.TtpRecipientValidationMatchType ==
                                         TtpRecipientValidationMatchType.NewRecipient );
        }

        return false;
      }
    }

    public int NewRecipientMatchCount { get; }

    public int NewRecipientInternalMatchCount { get; }

    public int NewRecipientExternalMatchCount { get; }

    /// <summary>
    /// Only four match types are defined, so this is true as soon as MatchList holds any entry.
    /// </summary>
    public bool Match => EmailPrefixNameMatch || DisplayNameMatch || AccountProfileMatch || NewRecipientMatch;

    public bool Cancelled { get; set; }

    /// <summary>
    /// Holds the caller's sequence without copying it, so each flag property enumerates it again.
    /// </summary>
    public IEnumerable<TtpRecipientValidationMatch> MatchList { get; }

    public TtpRecipientValidationResult( IEnumerable<TtpRecipientValidationMatch> matchList = null ) {
      MatchList = matchList;
      if( MatchList != null ) {
        // Only the first NewRecipient entry is counted. If there is none, FirstOrDefault yields a
        // default struct whose AddressMatchList is null, and all three counts stay at zero.
        var newRecipientList = MatchList.FirstOrDefault( match =>
          match.TtpRecipientValidationMatchType == TtpRecipientValidationMatchType.NewRecipient );

        NewRecipientMatchCount = newRecipientList.AddressMatchList?.Count ?? 0;

        if( newRecipientList.AddressMatchList != null ) {
          // An address counts as internal when its domain equals PrimaryUserDomain, ignoring case.
          // Null values compare as empty, so a null address counts as internal when the primary
          // domain is null or empty.
          NewRecipientInternalMatchCount = newRecipientList.AddressMatchList.Count( address =>
              string.Compare( newRecipientList.PrimaryUserDomain ?? string.Empty,
                address?.Address?.EmailDomain() ?? string.Empty,
                StringComparison.OrdinalIgnoreCase ) ==
            0 );

          // For example, five new-recipient addresses with three in the primary domain give 3
          // internal and 2 external.
          NewRecipientExternalMatchCount = NewRecipientMatchCount - NewRecipientInternalMatchCount;
        }
      }
    }

    public override string ToString() {
      return $"Match={Match} AccountProfileMatch={AccountProfileMatch} DisplayNameMatch={DisplayNameMatch}" +
             $"EmailPrefixMatch={EmailPrefixNameMatch} NewRecipientMatch={NewRecipientMatch}";
    }
  }
}
