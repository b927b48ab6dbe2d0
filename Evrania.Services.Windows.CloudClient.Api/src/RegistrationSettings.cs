/*
 * Builds a UserEnvironment from the registration data given to the constructor: the primary
 * profile, public key, address lists and raw large-file-send, capability, mso4 and api settings
 * objects. GetUserEnvironment copies the plain fields and calls GetCapabilities and GetSettings,
 * each of which computes its result once and caches it in a field. Capabilities pass from the raw
 * capability properties through the MstToolFeed negative merge, then local testing overrides, then
 * defaults derived from other capabilities and raw settings. Settings merge string maps from the
 * mso4, large-file-send, TTP and api sources in that order, then add backwards-compatible keys,
 * one of them taken from the capabilities. Nothing locks the two caches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Evrania.Logging;
using Evrania.Services.Windows.CloudClient.Api.Data;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.CloudClient.Api
{
	internal class RegistrationSettings
	{
		#region Constructor
		public RegistrationSettings(
			UserProfile primaryUserProfile, string gpdPublicKey, string gpdPublicKeyAlias, string[] aliases, string[] alternates, UserProfile[] alternateUserProfiles,
			string[] alternativeHostNames, string[] internalDomains, string settingsName,
			LargeFileSendSettingsRaw lfsSettingsRaw,
			ClientCapabilitiesRaw capabilitiesRaw,
			Mso4Settings mso4SettingsRaw,
			Data.Settings apiSettingsRaw)
		{
			_primaryUserProfile = primaryUserProfile;
			_gpdPublicKey = gpdPublicKey;
			_gpdPublicKeyAlias = gpdPublicKeyAlias;
			_aliases = aliases;
			_alternates = alternates;
			_alternateUserProfiles = alternateUserProfiles;
			_alternativeHostNames = alternativeHostNames;
			_internalDomains = internalDomains;
			_settingsName = settingsName;

			_lfsSettingsRaw = lfsSettingsRaw;
			_capabilitiesRaw = capabilitiesRaw;
			_mso4SettingsRaw = mso4SettingsRaw;
			_apiSettingsRaw = apiSettingsRaw;
		}
		#endregion  Constructor

		#region IUserEnvironment Members

		/// <summary>
		/// A new UserEnvironment is built on each call, but Capabilities and RawOptions point at
		/// the cached array and map, so every returned environment shares them. The primary profile
		/// must be non-null. CompanyName falls back to the email address only when Company is null,
		/// not when it is empty.
		/// </summary>
		public UserEnvironment GetUserEnvironment()
		{
			var ue = new UserEnvironment
			{
				AccountCode = _primaryUserProfile.AccountCode,
				CompanyName = _primaryUserProfile.Company ?? _primaryUserProfile.EmailAddress,
				AliasAddresses = _aliases,
				AlternateAddresses = _alternates,
				AlternateUserProfiles = _alternateUserProfiles,
				AlternateHostNames = _alternativeHostNames,
				InternalDomains = _internalDomains,
				PublicKeyPem = _gpdPublicKey,
				PublicKeyAlias = _gpdPublicKeyAlias,
				UserProfile = _primaryUserProfile,
				Capabilities = GetCapabilities(),
				RawOptions = GetSettings(),
			};
			return ue;
		}

		#endregion  IUserEnvironment Members

		#region Implementation

		/// <summary>
		/// The order matters: defaults run last, so they only fill gaps left after the negative
		/// merge and the testing overrides. When _capabilitiesRaw is null nothing is cached and
		/// null is returned on every call.
		/// </summary>
		private ClientCapability[] GetCapabilities()
		{
			if (_clientCaps == null && _capabilitiesRaw != null)
			{
				var apiCaps = ConvertRawCapabilitiesToArray(_capabilitiesRaw);
				var mstCaps = MstToolFeed.Instance.MergeNegativesTo(apiCaps);
				mstCaps = ApplyInternalTestingCapabilities(mstCaps);
				var defCaps = ApplyDefaultCapabilities(mstCaps);
				_clientCaps = defCaps;
			}
			return _clientCaps;
		}

		/// <summary>
		/// Each flag reads false when the feed has no value. If any flag is true, all six are added
		/// to a container seeded with the input, including those that read false. For example, with
		/// only Notification.Alerts true, six entries are added and five of them are false.
		/// </summary>
		private ClientCapability[] ApplyInternalTestingCapabilities(IEnumerable<ClientCapability> ueCapabilities)
		{
			//# This override ensures that we can still return useful capabilities when CCM is overloaded and not returning testing caps e.g. No built-in tag support
			var enableNotification = MstToolFeed.Instance.GetCapability("Notification", false);
			var enableNotificationBranding = MstToolFeed.Instance.GetCapability("Notification.Branding", false);
			var enableNotificationBrandingEdit = MstToolFeed.Instance.GetCapability("Notification.Branding.Edit", false);
			var enableNotificationAlerts = MstToolFeed.Instance.GetCapability("Notification.Alerts", false);
			var enableNotificationAlertsTest = MstToolFeed.Instance.GetCapability("Notification.Alerts.Test", false);
			var enableOneButtonExperience = MstToolFeed.Instance.GetCapability("Gateway.SpamPhishing.OneButtonExperience", false);
			// If no testing config override then just return: 
			if (!enableNotification && !enableNotificationBranding && !enableNotificationBrandingEdit && !enableNotificationAlerts && !enableNotificationAlertsTest && !enableOneButtonExperience)
				return ueCapabilities.ToArray();
			// Else apply local config override:
			var capCont = new CapabilitiesContainer();
			capCont.Assign(ueCapabilities);
			capCont.Add(new ClientCapability("Notification", enableNotification));
			capCont.Add(new ClientCapability("Notification.Branding", enableNotificationBranding));
			capCont.Add(new ClientCapability("Notification.Branding.Edit", enableNotificationBrandingEdit));
			capCont.Add(new ClientCapability("Notification.Alerts", enableNotificationAlerts));
			capCont.Add(new ClientCapability("Notification.Alerts.Test", enableNotificationAlertsTest));
			capCont.Add(new ClientCapability("Gateway.SpamPhishing.OneButtonExperience", enableOneButtonExperience));
			return capCont.ToArray();
		}

		/// <summary>
		/// _settings is assigned before it is filled, so the map is built only on the first call.
		/// Sources that return null are skipped.
		/// </summary>
		private StringMap GetSettings()
		{
			if (_settings == null)
			{
				_settings = new StringMap();

				StringMap settings = GetMso4Settings();
				if (settings != null)
					_settings.AddRange(settings);

				settings = GetLfsSettings();
				if (settings != null)
					_settings.AddRange(settings);

				settings = GetTtpSettings();
				if (settings != null)
					_settings.AddRange(settings);

				settings = GetApiSettings();
				if (settings != null)
					_settings.AddRange(settings);

				// This runs after every source has been merged, so the legacy keys can come from
				// either the mso4 or the api properties.
				ApplyBackwardsCompatibleSettings(_settings, GetCapabilities());
			}

			return _settings;
		}

		/// <summary>
		/// The legacy key is copied to its newer name only when its value is not blank, and the
		/// legacy entry stays in the map.
		/// </summary>
		private void ApplyBackwardsCompatibleSettings(StringMap mapSettings, IEnumerable<ClientCapability> caps)
		{
			// Map EnableAutoUpdate => AutoUpdateEnabled
			var autoUpdate = mapSettings["EnableAutoUpdate"];
			if (!string.IsNullOrWhiteSpace(autoUpdate))
				mapSettings[KnownSetting.AutoUpdateEnabled.Name] = autoUpdate;

			// Map BrandingUrlPrefix => BrandingSetUrlPrefix
			var brandingUrlPrefix = mapSettings["BrandingUrlPrefix"];
			if (!string.IsNullOrWhiteSpace(brandingUrlPrefix))
				mapSettings[KnownSetting.BrandingSetUrlPrefix.Name] = brandingUrlPrefix;

			// Convert/map AllowFeedback capability to setting
			if (caps != null)
			{
				// bool.ToString gives "True" or "False" with a capital letter, unlike the
				// lower-case values written by GetTtpSettings.
				var allowFeedback = caps.FirstOrDefault(cap => cap.Name == CapabilityConstants.ALLOW_FEEDBACK);
				if (allowFeedback != null)
					mapSettings[CapabilityConstants.ALLOW_FEEDBACK] = allowFeedback.Enabled.ToString();
			}
		}

		/// <summary>
		/// Each public property of the mso4 object becomes one entry keyed by the property name,
		/// with null values stored as an empty string. A null source gives null, while an object
		/// with no properties gives an empty map. If reading a property throws, the error is logged
		/// and the entries read so far are returned.
		/// </summary>
		private StringMap GetMso4Settings()
		{
			if (_mso4SettingsRaw == null)
				return null;

			var mso4Settings = new StringMap();
			var properties = _mso4SettingsRaw.GetType().GetProperties();
			if (!properties.Any())
				return mso4Settings;

			try
			{
				foreach (PropertyInfo property in properties)
				{
					var objValue = property.GetValue(_mso4SettingsRaw, null);
					mso4Settings[property.Name] = objValue == null ? string.Empty : objValue.ToString();
				}
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
					_log.Error("Unable to get configuration options from mso 4 settings.", ex);
			}

			return mso4Settings;
		}

		/// <summary>
		/// This works the same way as GetMso4Settings, but over the api settings object: null
		/// source gives null, a null value becomes an empty string, and a failure keeps the partial
		/// map.
		/// </summary>
		private StringMap GetApiSettings()
		{
			if (_apiSettingsRaw == null)
				return null;

			var apiSettings = new StringMap();
			var properties = _apiSettingsRaw.GetType().GetProperties();
			if (!properties.Any())
				return apiSettings;

			try
			{
				foreach (PropertyInfo property in properties)
				{
					var objValue = property.GetValue(_apiSettingsRaw, null);
					apiSettings[property.Name] = objValue == null ? string.Empty : objValue.ToString();
				}
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
					_log.Error("Unable to get configuration options from api settings.", ex);
			}

			return apiSettings;
		}

		/// <summary>
		/// The raw settings are logged first. The key set is fixed, and the threshold, upload limit
		/// and maximum expiration are formatted with the invariant culture. Boolean values are
		/// written as "True" or "False".
		/// </summary>
		private StringMap GetLfsSettings()
		{
			if (_lfsSettingsRaw == null)
				return null;

			_lfsSettingsRaw.Log(_log);

			var lfsMap = new StringMap
			{
				["LargeFileSend.Package"] = _lfsSettingsRaw.PackageName,
				["lfs.thresholdsize"] = _lfsSettingsRaw.ThresholdSizeMb.ToString(CultureInfo.InvariantCulture),
				["lfs.maxmsgsize"] = _lfsSettingsRaw.UploadLimitMb.ToString(CultureInfo.InvariantCulture),
				["lfs.maxexpiration"] = _lfsSettingsRaw.MaxExpirationDays.ToString(CultureInfo.InvariantCulture),
				["lfs.accesslinknotification"] = _lfsSettingsRaw.AllowAccessNotifications.ToString(),
				["lfs.usereditsettings"] = _lfsSettingsRaw.UserCanEditSettings.ToString(),
				["lfs.ccdownloadlink"] = _lfsSettingsRaw.AllowMailLinkToSender.ToString(),
				["lfs.allowreceive"] = _lfsSettingsRaw.AllowLfr.ToString(),
				["lfs.allowsend"] = _lfsSettingsRaw.AllowLfs.ToString(),
				["lfs.allowkeyless"] = _lfsSettingsRaw.AllowKeyless.ToString(),
				["lfs.showprompt"] = _lfsSettingsRaw.ShowPrompt.ToString(),
				["lfs.accesslinknotification.upgrade"] = _lfsSettingsRaw.AllowAccessNotificationsUpgrade.ToString(),
				["lfs.ccdownloadlink.upgrade"] = _lfsSettingsRaw.AllowMailLinkToSenderUpgrade.ToString(),
				["lfs.allowreceive.upgrade"] = _lfsSettingsRaw.AllowLfrUpgrade.ToString(),
				["lfs.allowkeyless.upgrade"] = _lfsSettingsRaw.AllowKeylessUpgrade.ToString(),
				["lfs.accesslinknotification.useredit"] = _lfsSettingsRaw.AllowAccessNotificationsUserEdit.ToString(),
				["lfs.ccdownloadlink.useredit"] = _lfsSettingsRaw.AllowMailLinkToSenderUserEdit.ToString(),
				["lfs.allowreceive.useredit"] = _lfsSettingsRaw.AllowLfrUserEdit.ToString(),
				["lfs.allowkeyless.useredit"] = _lfsSettingsRaw.AllowKeylessUserEdit.ToString(),
				["lfs.expiration.useredit"] = _lfsSettingsRaw.ExpirationDaysUserEdit.ToString(),
				["lfs.defaultexpiration"] = _lfsSettingsRaw.DefaultExpirationDays.ToString(),
				["lfs.expirydatelist"] = _lfsSettingsRaw.ExpiryDaysList,
				["lfs.maxattachmentscount"] = _lfsSettingsRaw.MaxAttachmentsCount.ToString(),
			};
			
			return lfsMap;
		}

		/// <summary>
		/// Both flags default to true, and each is replaced only when its raw capability object is
		/// present. Values are written in lower case. For example, if only the warn object is
		/// present with Enabled false, the map holds
		/// "Security.Ttp.Ip.EnableWarnOnReplyForward"="false" and
		/// "Security.Ttp.Ip.EnableUserReplyForward"="true".
		/// </summary>
		private StringMap GetTtpSettings()
		{
			if (_capabilitiesRaw == null) return null;
			// Defaults
			bool userReplyForward = true;
			bool warnOnReplyForward = true;
			// Override defaults if capabilities are present in raw data
			if (_capabilitiesRaw.SecurityTtpIpEnableUserReplyForward != null)
				userReplyForward = _capabilitiesRaw.SecurityTtpIpEnableUserReplyForward.Enabled;

			if (_capabilitiesRaw.SecurityTtpIpEnableWarnOnReplyForward != null)
				warnOnReplyForward = _capabilitiesRaw.SecurityTtpIpEnableWarnOnReplyForward.Enabled;

			if (_log.IsDebugEnabled) _log.Debug($"CAPS: {CapabilityConstants.ENABLE_SECURITY_TTP_IP_SUSPICIOUS_MESSAGE_USER_REPLY}={userReplyForward} " + $"{CapabilityConstants.ENABLE_SECURITY_TTP_IP_SUSPICIOUS_MESSAGE_WARN_ON_REPLY}={warnOnReplyForward}");

			var ttpMap = new StringMap
			{
				["Security.Ttp.Ip.EnableUserReplyForward"] = userReplyForward.ToString().ToLowerInvariant(),
				["Security.Ttp.Ip.EnableWarnOnReplyForward"] = warnOnReplyForward.ToString().ToLowerInvariant(),
			};
			return ttpMap;
		}

		/// <summary>
		/// Only property values that are ClientCapabilityRaw instances are kept, and null values
		/// are skipped by the as cast. Each capability takes its name from the raw object's Name,
		/// not from the property name. Null input or a type with no properties gives null; an
		/// exception gives the capabilities converted so far.
		/// </summary>
		private IEnumerable<ClientCapability> ConvertRawCapabilitiesToArray(ClientCapabilitiesRaw clientCapabilitiesRaw)
		{
			if (clientCapabilitiesRaw == null)
				return null;

			var type = clientCapabilitiesRaw.GetType();
			var properties = type.GetProperties();
			if (!properties.Any())
				return null;

			var result = new List<ClientCapability>(properties.Count());
			try
			{
				foreach (PropertyInfo property in properties)
				{
					var objValue = property.GetValue(clientCapabilitiesRaw, null);
					var capRaw = objValue as ClientCapabilityRaw;
					if (capRaw == null)
						continue;
					var capCooked = new ClientCapability(capRaw.Name, capRaw.Enabled);
					result.Add(capCooked);
				}
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
					_log.Error("Unable to get and convert raw capabilities to client capabilities.", ex);
			}

			return result.ToArray();
		}

		/// <summary>
		/// Parent capabilities are derived from their children, and a missing child counts as
		/// false. "Continuity" is added only when it is absent, but "Common.Options.Network" and
		/// "Gateway" are added whenever any child is true. For example, Gateway.OnHoldItems=true
		/// alone adds Gateway=true. Fixed defaults then fill only absent names: CCM v2 false, smart
		/// search from the api setting or else true, feedback from mso4 or else true, and the
		/// Security family true.
		/// </summary>
		private ClientCapability[] ApplyDefaultCapabilities(IEnumerable<ClientCapability> ueCapabilities)
		{
			var capCont = new CapabilitiesContainer();
			capCont.Assign(ueCapabilities);
			
			var continuity = GetCapabilityValue(capCont, "Continuity.Enable");
			if (continuity && !capCont.IsCapPresent("Continuity"))
				capCont.Add(new ClientCapability("Continuity", true));

			var optnetRead = GetCapabilityValue(capCont, "Common.Options.Network.Read");
			var optnetUpdate = GetCapabilityValue(capCont, "Common.Options.Network.Update");
			if (optnetRead || optnetUpdate)
				capCont.Add(new ClientCapability("Common.Options.Network", true));

			var gateway = GetCapabilityValue(capCont, "Gateway.Block") || GetCapabilityValue(capCont, "Gateway.OnHoldItems") || GetCapabilityValue(capCont, "Gateway.Transport");
			if (gateway)
				capCont.Add(new ClientCapability("Gateway", true));

			// A missing USERSTUBBING capability is only logged; no default is added for it.
			if (!capCont.IsCapPresent(CapabilityConstants.USERSTUBBING))
				if (_log.IsDebugEnabled)
					_log.Debug("CapabilityConstants.USERSTUBBING was not found within ClientCapabilities.");

			//GATEWAY\Transport\CCM\V2\
			if (!capCont.IsCapPresent(CapabilityConstants.ENABLE_GATEWAY_TRANSPORT_CCM_V2))
			{
				if (_log.IsDebugEnabled)
					_log.Debug("CapabilityConstants.ENABLE_GATEWAY_TRANSPORT_CCM_V2 not present, setting to default: false");

				capCont.Add(new ClientCapability(CapabilityConstants.ENABLE_GATEWAY_TRANSPORT_CCM_V2, false));
			}

			if (!capCont.IsCapPresent(CapabilityConstants.ENABLE_ARCHIVE_SEARCH_SMART))
			{
				var smart = true;
				if (_apiSettingsRaw != null && _apiSettingsRaw.EnableSmartSearchRegion.HasValue)
				{
					smart = _apiSettingsRaw.EnableSmartSearchRegion.Value;
					if (_log.IsDebugEnabled)
						_log.Debug($"CapabilityConstants.ENABLE_ARCHIVE_SEARCH_SMART not present, using new setting from settings/mso4.enablessearchbar: {smart}");
				}
				else
				{
					if (_log.IsDebugEnabled)
						_log.Debug("CapabilityConstants.ENABLE_ARCHIVE_SEARCH_SMART not present and no settings/mso4.enablessearchbar value is specified.  Set to default: true");
				}

				capCont.Add(new ClientCapability(CapabilityConstants.ENABLE_ARCHIVE_SEARCH_SMART, smart));
			}
			if (!capCont.IsCapPresent(CapabilityConstants.ALLOW_FEEDBACK))
			{
				var allowFeedback = true;
				if (_mso4SettingsRaw != null)
				{
					allowFeedback = _mso4SettingsRaw.AllowFeedback;
					if (_log.IsDebugEnabled)
						_log.Debug($"CapabilityConstants.ALLOW_FEEDBACK not present, setting to default from legacy setting mso4.AllowFeedback: {allowFeedback}");
				}
				else
				{
					if (_log.IsDebugEnabled)
						_log.Debug("CapabilityConstants.ALLOW_FEEDBACK not present, setting to default: true");
				}
				capCont.Add(new ClientCapability(CapabilityConstants.ALLOW_FEEDBACK, allowFeedback));
			}

			if (!capCont.IsCapPresent("Security"))
				capCont.Add(new ClientCapability("Security", true));

			if (!capCont.IsCapPresent("Security.Ttp"))
				capCont.Add(new ClientCapability("Security.Ttp", true));
			if (!capCont.IsCapPresent("Security.Ttp.Ip.SuspiciousMessageBanner"))
				capCont.Add(new ClientCapability("Security.Ttp.Ip.SuspiciousMessageBanner", true));

			// Security.Ttp.ProtectedPreview enabled by default (old clients override by using false | missing)
			if (!capCont.IsCapPresent("Security.Ttp.ProtectedPreview"))
				capCont.Add(new ClientCapability("Security.Ttp.ProtectedPreview", true));

			return capCont.ToArray();
		}

		/// <summary>
		/// Returns the stored value when the capability is present, and otherwise the fallback,
		/// which is false unless the caller passes another value.
		/// </summary>
		private bool GetCapabilityValue(CapabilitiesContainer cc, string capability, bool valueIfCapNotPresent = false)
		{
			return cc.IsCapPresent(capability) ? cc[capability] : valueIfCapNotPresent;
		}

		private StringMap OverrideLfsSettings()
		{
			return new StringMap();
		}

		#endregion  Implementation

		#region Properties

		/// <summary>
		/// One logger is shared by all instances.
		/// </summary>
		private static readonly ILog _log = LogFactory.GetLogger(typeof(RegistrationSettings));

		/// <summary>
		/// Both caches are null until the first GetSettings or GetCapabilities call fills them.
		/// </summary>
		private StringMap _settings;
		private ClientCapability[] _clientCaps;

		private readonly UserProfile _primaryUserProfile;
		private readonly string _gpdPublicKey;
		private readonly string _gpdPublicKeyAlias;
		private readonly string[] _aliases;
		private readonly string[] _alternates;
		private readonly UserProfile[] _alternateUserProfiles;
		private readonly string[] _alternativeHostNames;
		private readonly string[] _internalDomains;
		private readonly string _settingsName;

		private readonly LargeFileSendSettingsRaw _lfsSettingsRaw;
		private readonly ClientCapabilitiesRaw _capabilitiesRaw;
		private readonly Mso4Settings _mso4SettingsRaw;
		private readonly Data.Settings _apiSettingsRaw;

		#endregion  Properties
	}
}
