/*
 * Builds the request body for listing messages in a folder. The constructor wraps a single
 * MessageListData in the "data" array and serializes it. MessageListData turns the folder kind
 * into an upper-case view name and converts optional dates to the API date text; most unset
 * options are dropped from the output.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    using System;
    using System.Runtime.Serialization;
    using Mapping;
    using Evrania.Services.Windows.Interfaces.Data;

	[DataContract(Namespace = "")]
	public class ApiV2MessageListPayloadRaw : ApiV2PayloadSerializer
	{
		public ApiV2MessageListPayloadRaw(OnlineMessagesFolderKind folderKind, string preferredLanguage = null, string mailbox = null, 
												DateTime? startDate = null, DateTime? endDate = null, 
													bool includeAliases = false, bool includeDelegates = false, 
														int pageSize = 0, int startPosition = 0, string pageToken = null)
		{
			Payload = new[]
				{
					new MessageListData(folderKind, preferredLanguage, mailbox,
						startDate, endDate,
						includeAliases, includeDelegates,
						pageSize, startPosition, pageToken)
				};

			Serialize(this);
		}

		[DataMember(Name = "data")]
		public MessageListData[] Payload;
	}

	[DataContract(Namespace = "")]
	public class MessageListData
	{
		/// <summary>
		/// View has no EmitDefaultValue setting, so it is written on every request.
		/// </summary>
		[DataMember(Name = "view")] public string View;
		
		[DataMember(Name = "preferredLanguage", EmitDefaultValue = false)] public string PreferredLanguage;

		[DataMember(Name = "mailbox", EmitDefaultValue = false)] public string Mailbox;
		
		[DataMember(Name = "start", EmitDefaultValue = false)] public string StartDate;
		
		[DataMember(Name = "end", EmitDefaultValue = false)] public string EndDate;
		
		/// <summary>
		/// False flags, and a page size or start position of 0, are left out of the output, as are
		/// null strings.
		/// </summary>
		[DataMember(Name = "includeDelegates", EmitDefaultValue = false)] public bool IncludeDelegates;
		
		[DataMember(Name = "includeAliases", EmitDefaultValue = false)] public bool IncludeAliases;
		
		[DataMember(Name = "pageSize", EmitDefaultValue = false)] public int PageSize;
		
		[DataMember(Name = "pageToken", EmitDefaultValue = false)] public string PageToken;
		
		[DataMember(Name = "startPos", EmitDefaultValue = false)] public int StartPosition;

		public MessageListData(OnlineMessagesFolderKind folderKind, string preferredLanguage = null, string mailbox = null, 
									DateTime? startDate = null, DateTime? endDate = null, 
										bool includeAliases = false, bool includeDelegates = false, 
											int pageSize = 0, int startPosition = 0, string pageToken = null)
		{
			// The enum name is upper-cased with the invariant culture, so a member named Inbox
			// becomes "INBOX" whatever the current locale. A value with no named member becomes
			// its number as text.
			View = folderKind.ToString().ToUpperInvariant();
			PreferredLanguage = preferredLanguage;
			Mailbox = mailbox;
			// Dates are formatted only when supplied. A null leaves the string null, so "start" or
			// "end" is omitted.
			if (startDate.HasValue)
				StartDate = startDate.Value.ToApiDateTime();
			if (endDate.HasValue)
				EndDate = endDate.Value.ToApiDateTime();
			IncludeAliases = includeAliases;
			IncludeDelegates = includeDelegates;
			PageSize = pageSize;
			StartPosition = startPosition;

			PageToken = pageToken;
		}
	}
}
