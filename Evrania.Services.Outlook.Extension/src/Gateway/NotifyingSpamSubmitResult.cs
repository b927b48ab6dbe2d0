using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrania.Services.Outlook.Extension.Gateway
{
	/// <summary>
	/// Outcome of a spam, phishing or message report: the messages reported (null when nothing was sent) and the error,
	/// if any. Built like <see cref="NotifyingManagedSenderSubmitResult"/>.
	/// </summary>
	public struct NotifyingSpamSubmitResult
	{
		public static NotifyingSpamSubmitResult EmptySpamSubmittedResult => new NotifyingSpamSubmitResult(ReportSpamType.Spam, null, null);

		public static NotifyingSpamSubmitResult EmptyPhishingSubmittedResult => new NotifyingSpamSubmitResult(ReportSpamType.Phishing, null, null);

		public static NotifyingSpamSubmitResult EmptySpamSubmittedTokensResult => new NotifyingSpamSubmitResult(ReportSpamType.Spam, null, null);

		public static NotifyingSpamSubmitResult EmptyPhishingSubmittedTokensResult => new NotifyingSpamSubmitResult(ReportSpamType.Phishing, null, null);

		public NotifyingSpamSubmitResult(ReportSpamType reportSpamType, IEnumerable<MailXSmash> submitted, Exception error)
		{
			ReportSpamType = reportSpamType;
			Submitted = submitted;
			Error = error;
		}

		public ReportSpamType ReportSpamType { get; }

		public IEnumerable<MailXSmash> Submitted { get; }

		public Exception Error { get; }

		/// <summary>
		/// As for managed senders: a report was sent when Submitted is set, even if it is empty.
		/// </summary>
		public bool Success => Submitted != null;

		public string AlertMessage => GetAlertMessage(ReportSpamType, Submitted);

		public string GetFriendlyErrorMessage()
		{
			if (Error == null)
			{
				return null;
			}

			var message = Error.Message;

			if (Error is ServiceAgentCloudCallFailedException ex && !string.IsNullOrWhiteSpace(ex.DisplayMessage))
			{
				message = ex.DisplayMessage;
			}
			else if (Error.InnerException != null)
			{
				message = Error.InnerException.Message;
			}

			return message;
		}

		public static string GetAlertMessage(ReportSpamType reportSpamType, IEnumerable<MailXSmash> submitted)
		{
			var submittedList = submitted != null ? submitted.ToList() : new List<MailXSmash>();
			var from = submittedList.Count == 1 && submittedList[0].From != null ? submittedList[0].From.Address : null;

			switch (reportSpamType)
			{
				case ReportSpamType.Spam:
					return submittedList.Count == 0 ? Resources.NoExternalMessagesWereFoundToReportAsSpam
						: submittedList.Count == 1 ? string.Format(Resources.MailFromHasBeenReportedAsSpam_FS, from)
						: string.Format(Resources.MessagesHaveBeenReportedAsSpam_FS, submittedList.Count);

				case ReportSpamType.Phishing:
					return submittedList.Count == 0 ? Resources.NoExternalMessagesWereFoundToReportAsPhishing
						: submittedList.Count == 1 ? string.Format(Resources.MailFromHasBeenReportedAsPhishing_FS, from)
						: string.Format(Resources.MessagesHaveBeenReportedAsPhishing_FS, submittedList.Count);

				default:
					return submittedList.Count == 0 ? Resources.NoExternalMessagesWereFoundToReport
						: submittedList.Count == 1 ? string.Format(Resources.MailFromHasBeenReported, from)
						: string.Format(Resources.MessagesHaveBeenReported, submittedList.Count);
			}
		}
	}
}
