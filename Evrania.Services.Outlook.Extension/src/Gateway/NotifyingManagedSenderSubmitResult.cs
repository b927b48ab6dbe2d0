/*
 * Holds the outcome of submitting managed senders, either the submitted sources or an exception,
 * and turns it into text for the user. Success depends only on Submitted being non-null, so a
 * result with both a list and an error still counts as a success.
 */
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrania.Services.Outlook.Extension.Gateway
{
	public struct NotifyingManagedSenderSubmitResult
	{
		public string AlertMessage => GetAlertMessage(Submitted);

		public IEnumerable<ManagedSource> Submitted { get; }

		/// <summary>
		/// Null means failure; an empty sequence still counts as success.
		/// </summary>
		public bool Success => Submitted != null;

		public Exception Error { get; }

		public NotifyingManagedSenderSubmitResult(IEnumerable<ManagedSource> submitted, Exception error = null)
		{
			Submitted = submitted;
			Error = error;
		}

		public string GetFriendlyErrorMessage()
		{
			if (Error == null)
			{
				return null;
			}

			var message = Error.Message;

			// A non-blank display message from a cloud-call failure wins, else the inner
			// exception's message, else the outer one.
			if (Error is ServiceAgentCloudCallFailedException ex && !string.IsNullOrWhiteSpace(ex?.DisplayMessage))
			{
				message = ex.DisplayMessage;
			}
			else if (Error.InnerException != null)
			{
				message = Error.InnerException.Message;
			}

			return message;
		}

		public static string GetAlertMessage(IEnumerable<ManagedSource> submitted)
		{
			// Null becomes an empty list, which gives the no-addresses text.
			var submittedList = (submitted != null ? submitted.ToList() : null) ?? new List<ManagedSource>();

			var senders = submittedList.Select(m => m.From).ToList();

			// One sender is named by its From value; two or more are reported only by their count,
			// e.g. 3.
			switch (senders.Count)
			{
				case 0:
					return string.Format(Resources.NoExternalAddressesWereFoundToAddToYourPersonalManagedSendersList);

				case 1:
					return string.Format(Resources.HasBeenAddedToYourPersonalManagedSendersList_FS, senders[0]);

				default:
					return string.Format(Resources.SendersHaveBeenAddedToYourPersonalManagedSendersList_FS, senders.Count);
			}
		}
	}
}
