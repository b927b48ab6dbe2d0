using Evrania.Services.Outlook.Framework;

namespace Evrania.Services.Outlook.Ttp
{
	/// <summary>
	/// The profile the manager reads mail through, and the inbox monitor it runs for that profile.
	/// </summary>
	public partial class TtpAddinManager
	{
		private OutlookProfile _outlookProfile;
		private TtpInboxMonitor _ttpInboxMonitor;
	}
}
