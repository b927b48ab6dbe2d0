/*
 * Captcha validation result for a cloud password reset; it adds the chosen notification option to
 * the base result.
 */
namespace Evrania.Services.Windows.Interfaces.Data {
  using System.Runtime.Serialization;

  [DataContract]
  public class ValidateCaptchaResetCloudPasswordResultData : BaseResetCloudPasswordResultData {

    public ValidateCaptchaResetCloudPasswordResultData()
      : base(null, null, null) {
    }

    public ValidateCaptchaResetCloudPasswordResultData(string responseToken, string passwordResetOption)
      : base(responseToken, null, null) {
      this.NotificationType = passwordResetOption;
    }

    [DataMember]
    public string NotificationType { get; internal set; }

    /// <summary>
    /// Splits the option on underscores: "a_b" gives { "a", "b" }, a value without underscores
    /// gives one element, and null or whitespace gives null.
    /// </summary>
    public string[] NotificationTypes {
      get {
        if (string.IsNullOrWhiteSpace(this.NotificationType)) {
          return null;
        }

        return this.NotificationType.Split('_');
      }
    }
  }
}
