/*
 * Profile of a user: address, names, account details, company, avatar, links, and flags for
 * password and editing rights. The full constructor sets every field; the short one sets only
 * address, name and avatar, leaving the other strings and the links null and all four flags false.
 */
namespace Evrania.Services.Windows.Interfaces.Data {
  using System.Runtime.Serialization;

  [DataContract]
  public class UserProfile {
    [DataMember]
    public string EmailAddress { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string AccountName { get; set; }
    
    [DataMember]
    public string AccountCode { get; set; }

    [DataMember]
    public string Company { get; set; }

    [DataMember]
    public UserProfileLinks[] UserProfileLinks { get; set; }

    [DataMember]
    public Avatar Avatar { get; set; }

    [DataMember]
    public bool CanChangePassword { get; set; }

    [DataMember]
    public bool Editable { get; set; }

    [DataMember]
    public bool External { get; set; }

    [DataMember]
    public bool HasLocalPassword { get; set; }

    public UserProfile() {
    }

    public UserProfile(string emailAddress, string name, string accountName, string accountCode, string company, Avatar avatar, UserProfileLinks[] userProfileLinks, bool canChangePassword, bool editable, bool external, bool hasLocalPassword) {
      this.EmailAddress = emailAddress;
      this.Name = name;
      this.AccountName = accountName;
      this.AccountCode = accountCode;
      this.Company = company;
      this.Avatar = avatar;
      // The array is stored as passed, not copied, so later changes to its elements by the caller
      // show here.
      this.UserProfileLinks = userProfileLinks;
      this.CanChangePassword = canChangePassword;
      this.Editable = editable;
      this.External = external;
      this.HasLocalPassword = hasLocalPassword;
    }

    /// <summary>
    /// The display name goes into Name; AccountName stays null.
    /// </summary>
    public UserProfile(string emailAddress, string displayName, Avatar avatar) {
      this.EmailAddress = emailAddress;
      this.Name = displayName;
      this.Avatar = avatar;
    }
  }
}
