using Evrania.Services.Outlook.Framework;

// ReSharper disable once CheckNamespace
namespace Evrania.Services.Outlook.Ttp
{
  /// <summary>
  /// The profile whose mail the monitor opens and whose Suspicious Messages folder it moves to.
  /// </summary>
  public partial class TtpInboxMonitor
  {
    private readonly OutlookProfile _outlookProfile;
  }
}
