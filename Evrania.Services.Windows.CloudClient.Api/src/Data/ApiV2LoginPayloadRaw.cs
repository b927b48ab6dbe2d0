/*
 * Builds the request body for a login call as a one-element "data" array and serializes it at
 * construction by calling Serialize(this). One constructor takes credentials plus device details
 * and fills in a device name when none is given. The other takes an email address, a "key" value
 * and an access key, with an optional verify-only flag. Each Data member sets EmitDefaultValue to
 * false, so null strings and a zero duration are left out of the output.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    using System;
    using System.Runtime.Serialization;
    using Mapping;

	[DataContract(Namespace = "")]
	public class ApiV2LoginPayloadRaw : ApiV2PayloadSerializer
	{
		public ApiV2LoginPayloadRaw(string username = null, string accessKey = null, string tokenType = null, string deviceName = null, string deviceId = null, string samlResultPostTarget = null, string customerToken = null, int bindingDuration = 0)
		{
			// Null, empty or whitespace-only names are all replaced. Only this constructor does
			// this; the email-based one sends no device name.
			if (string.IsNullOrWhiteSpace(deviceName))
				deviceName = GetDefaultDeviceName();

			_payloadRaw = new[] { new Data(username, accessKey, tokenType, deviceName, deviceId, samlResultPostTarget, customerToken, bindingDuration) };

			// Serialization must come after _payloadRaw is assigned, or the "data" member would be
			// serialized as null.
			Serialize(this);
		}

		public ApiV2LoginPayloadRaw(string emailAddress, string ssoKey, string accessKey, bool verifyOnly)
		{
			_payloadRaw = new[] {new Data(emailAddress, ssoKey, accessKey, verifyOnly)};

			Serialize(this);
		}

		/// <summary>
		/// Holds the resolved device name across all instances. Null means it has not been looked
		/// up yet.
		/// </summary>
		private static string _deviceName = null;

		private static string GetDefaultDeviceName()
		{
			if (_deviceName != null)
				return _deviceName;

			// Environment.MachineName throws InvalidOperationException when the name cannot be
			// obtained. The fallback text is then cached as well, so the lookup is attempted only
			// once.
			try
			{
				_deviceName = Environment.MachineName;
			}
			catch (InvalidOperationException)
			{
				_deviceName = "UnknownDeviceName";
			}

			return _deviceName;
		}

		[DataMember(Name = "data")] private Data[] _payloadRaw;

		[DataContract(Namespace = "")]
		private class Data
		{
			[DataMember(Name = "bindingDuration", EmitDefaultValue = false)] public int BindingDuration;
			[DataMember(Name = "accessKey", EmitDefaultValue = false)] public string AccessKey;
			[DataMember(Name = "customerToken", EmitDefaultValue = false)] public string CustomerToken;
			[DataMember(Name = "tokenType", EmitDefaultValue = false)] public string TokenType;
			[DataMember(Name = "deviceName", EmitDefaultValue = false)] public string DeviceName;
			[DataMember(Name = "deviceId", EmitDefaultValue = false)] public string DeviceId;
			[DataMember(Name = "samlResultPostTarget", EmitDefaultValue = false)] public string SamlResultPostTarget;
			[DataMember(Name = "key", EmitDefaultValue = false)] public string SsoKey;
			[DataMember(Name = "username", EmitDefaultValue = false)] public string Username;
			[DataMember(Name = "verifyOnly", EmitDefaultValue = false)] public string VerifyOnly;

			public Data(string username = null, string accessKey = null, string tokenType = null, string deviceName = null, string deviceId = null, string samlResultPostTarget = null, string customerToken = null, int bindingDuration = 0)
			{
				Username = username;
				AccessKey = accessKey;
				TokenType = tokenType;
				DeviceName = deviceName;
				DeviceId = deviceId;
				SamlResultPostTarget = samlResultPostTarget;
				CustomerToken = customerToken;
				BindingDuration = bindingDuration;
			}

			public Data(string emailAddress, string ssoKey, string accessKey, bool verifyOnly)
			{
				Username = emailAddress;
				SsoKey = ssoKey;
				AccessKey = accessKey;
				// False maps to null rather than "false", so the member is dropped from the
				// output. Because VerifyOnly is a string, true is sent as the text "true".
				VerifyOnly = verifyOnly ? "true" : null;
			}
		}
	}
}
