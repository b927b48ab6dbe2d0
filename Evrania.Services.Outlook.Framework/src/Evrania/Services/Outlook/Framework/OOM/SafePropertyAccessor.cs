/*
 * Wraps an Outlook PropertyAccessor so that MAPI properties on an item can be read, written and
 * deleted without exceptions reaching callers. Each public method builds a schema name from one of
 * three prefixes plus the caller's tag, GUID or name. It then hands that name to a private helper
 * that calls the accessor. The accessor is either supplied directly or fetched lazily from a
 * dynamic item and cached, and failures are logged and turned into null, default or false. When
 * the item is a MailItem or PostItem, a write or delete that gets past the accessor is followed by
 * Save.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.Framework.Mapi;
using Exception = System.Exception;

namespace Evrania.Services.Outlook.Framework.OOM
{
	public class SafePropertyAccessor : IDisposable
	{
		#region Fields

		private static readonly ILog _log = Log.Default.GetLogger(typeof(SafePropertyAccessor));

		/// <summary>
		/// Prefix for tag-based names; the tag follows as '0x' plus at least eight upper-case hex
		/// digits.
		/// </summary>
		private const string PropertyAccessorTagSchemaFormat = "http://schemas.microsoft.com/mapi/proptag/";
		/// <summary>
		/// Prefix for string-named properties, followed by a namespace GUID, a slash and the
		/// property name.
		/// </summary>
		private const string PropertyAccessorNamedPropertyFormat = "http://schemas.microsoft.com/mapi/string/";
		/// <summary>
		/// Prefix for id-named properties, followed by a namespace GUID, a slash and the tag as
		/// eight hex digits with no '0x'.
		/// </summary>
		private const string PropertyAccessorGuidFormat = "http://schemas.microsoft.com/mapi/id/";

		/// <summary>
		/// Cached accessor: null until it is supplied or first fetched, and reset to null by
		/// Dispose.
		/// </summary>
		private Microsoft.Office.Interop.Outlook.PropertyAccessor _propertyAccessor;

		/// <summary>
		/// Item given to the second constructor. It stays null when the instance is built from an
		/// accessor, so no write or delete then triggers Save.
		/// </summary>
		private readonly dynamic _unsafeItem;
		private readonly OutlookProfile _outlookProfile;

		#endregion

		#region Constructor

		/// <summary>
		/// Wraps an accessor the caller already holds; with no item stored, changes made through
		/// this instance are never saved by it.
		/// </summary>
		public SafePropertyAccessor(Microsoft.Office.Interop.Outlook.PropertyAccessor propertyAccessor)
		{
			UnsafePropertyAccessor = propertyAccessor;
		}

		/// <summary>
		/// Keeps the item for lazy accessor retrieval. A null item leaves every field null, so
		/// later calls return null, false or their input unchanged.
		/// </summary>
		public SafePropertyAccessor(dynamic unsafeItem, OutlookProfile outlookProfile = null)
		{
			if (unsafeItem == null)
				return;

			try
			{
				_unsafeItem = unsafeItem;
				_outlookProfile = outlookProfile;
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
					_log.Error(string.Format("Unable to initialise property accessor from unsafe item. {0}", ex.Message));
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Fetches the item's accessor on first use and caches it. If fetching fails the field
		/// stays null, so the next access tries again and callers meanwhile see null and bail out.
		/// </summary>
		private Microsoft.Office.Interop.Outlook.PropertyAccessor UnsafePropertyAccessor
		{
			get
			{
				if (_propertyAccessor == null)
				{
					try
					{
						_propertyAccessor = _unsafeItem.PropertyAccessor;
					}
					catch (COMException ex)
					{
						// This one COM error code is expected and logged only at debug level; any
						// other COM failure is logged as an error.
						if (ex.ErrorCode == unchecked((int)0x80090020))
						{
							//Suppress COMException as this will happen when an email has no digital certificate
							if (_log.IsDebugEnabled)
							{
								_log.Debug("Unable to find the digital certificate for mail item.");
							}
						}
						else
						{
							if (_log.IsErrorEnabled)
								_log.Error("Unable to get property accessor from unsafe item.", ex);
						}
					}
					catch (Exception ex)
					{
						if (_log.IsErrorEnabled)
							_log.Error("UnsafePropertyAccessor: Unable to get property accessor from unsafe item. {0}", ex.Message);
					}
				}
				return _propertyAccessor;
			}
			set { _propertyAccessor = value; }
		}

		#endregion

		#region Methods

		#region Get

		/// <summary>
		/// Example: tag 0x1234 formats as '00001234', giving the name '.../proptag/0x00001234'.
		/// Read errors are not logged, because logErrors keeps its false default here.
		/// </summary>
		public object GetProperty(long propertyTag)
		{
			string hexStringPropertyTag = propertyTag.ToString("X8");
			string tagSchemaFormat = string.Format("{0}0x{1}", PropertyAccessorTagSchemaFormat, hexStringPropertyTag);
			return GetPropertyValue(tagSchemaFormat);
		}

		/// <summary>
		/// Reads like GetProperty(long) and converts through CastObject, so a missing or
		/// unconvertible value gives default(T).
		/// </summary>
		public T GetProperty<T>(long propertyTag)
		{
			object value = GetProperty(propertyTag);
			return CastObject<T>(value);
		}

		/// <summary>
		/// The string is appended to the prefix as is, so it must carry its own '0x'.
		/// </summary>
		public object GetProperty(string fullHexPropertyTag)
		{
			if (string.IsNullOrWhiteSpace(fullHexPropertyTag))
				return null;

			var tagSchemaFormat = string.Format("{0}{1}", PropertyAccessorTagSchemaFormat, fullHexPropertyTag);
			return GetPropertyValue(tagSchemaFormat);
		}

		/// <summary>
		/// Passes the full schema name through unchanged; blank input yields null from
		/// GetPropertyValue.
		/// </summary>
		public object GetPropertyByNamespace(string fullNameSpace)
		{

			return GetPropertyValue(fullNameSpace);
		}

		/// <summary>
		/// Unlike the tag lookups, this one logs read errors by default; pass false when probing
		/// properties that may be absent.
		/// </summary>
		public object GetNamedProperty(string namespaceGuid, string propertyName, bool logErrors = true)
		{
			if (string.IsNullOrWhiteSpace(namespaceGuid) || string.IsNullOrWhiteSpace(propertyName))
				return null;

			var namedPropertyFormat = string.Format("{0}{1}/{2}", PropertyAccessorNamedPropertyFormat, namespaceGuid, propertyName);
			return GetPropertyValue(namedPropertyFormat, logErrors);
		}

		public T GetNamedProperty<T>(string namespaceGuid, string propertyName, bool logErrors = true)
		{
			if (string.IsNullOrWhiteSpace(namespaceGuid) || string.IsNullOrWhiteSpace(propertyName))
				return default(T);
			
			var namedPropertyFormat = string.Format("{0}{1}/{2}", PropertyAccessorNamedPropertyFormat, namespaceGuid, propertyName);
			var value = GetPropertyValue(namedPropertyFormat, logErrors);
			return CastObject<T>(value);
		}

		/// <summary>
		/// The tag is formatted without '0x': GUID g with tag 0x8005 gives '.../id/g/00008005'.
		/// </summary>
		public object GetIdentifiedProperty(string namespaceGuid, long propertyTag, bool logErrors = true)
		{
			if (string.IsNullOrWhiteSpace(namespaceGuid))
				return null;

			string hexStringPropertyTag = propertyTag.ToString("X8");
			var propertyFormat = string.Format("{0}{1}/{2}", PropertyAccessorGuidFormat, namespaceGuid, hexStringPropertyTag);
			return GetPropertyValue(propertyFormat, logErrors);
		}

		public T GetIdentifiedProperty<T>(string namespaceGuid, long propertyTag, bool logErrors = true)
		{
			if (string.IsNullOrWhiteSpace(namespaceGuid))
				return default(T);

			string hexStringPropertyTag = propertyTag.ToString("X8");
			var propertyFormat = string.Format("{0}{1}/{2}", PropertyAccessorGuidFormat, namespaceGuid, hexStringPropertyTag);
			var value = GetPropertyValue(propertyFormat, logErrors);
			return CastObject<T>(value);
		}

		/// <summary>
		/// Reads through the item's UserProperties collection rather than the accessor, so it
		/// depends on an item from the second constructor. Both COM objects are released in
		/// finally, after the return value has already been taken.
		/// </summary>
		public object GetUserProperty(string userPropertyName)
		{
			if (string.IsNullOrWhiteSpace(userPropertyName))
				return null;

			Microsoft.Office.Interop.Outlook.UserProperties userProperties = null;
			Microsoft.Office.Interop.Outlook.UserProperty userProperty = null;
			try
			{
				userProperties = _unsafeItem.UserProperties;
				userProperty = userProperties[userPropertyName];
				return userProperty != null ? userProperty.Value : null;
			}
			catch (Exception ex)
			{
				if (_log.IsWarnEnabled)
					_log.Warn("Unable to get user property " + userPropertyName + ". " + ex.Message);
			}
			finally
			{
				ComObj<UserProperty>.SafeRelease(userProperty, false);
				ComObj<UserProperties>.SafeRelease(userProperties, false);
			}
			return null;
		}

		#endregion

		#region Set

		/// <summary>
		/// Builds the same name as GetProperty(long) and returns whether the write and any Save
		/// succeeded.
		/// </summary>
		public bool SetProperty(long propertyTag, object propertyValue)
		{
			string hexStringPropertyTag = propertyTag.ToString("X8");
			string tagSchemaFormat = string.Format("{0}0x{1}", PropertyAccessorTagSchemaFormat, hexStringPropertyTag);
			return SetPropertyValue(tagSchemaFormat, propertyValue);
		}

		public bool SetProperty(string fullHexPropertyTag, object propertyValue)
		{
			if (string.IsNullOrWhiteSpace(fullHexPropertyTag))
				return false;

			string tagSchemaFormat = string.Format("{0}{1}", PropertyAccessorTagSchemaFormat, fullHexPropertyTag);
			return SetPropertyValue(tagSchemaFormat, propertyValue);
		}

		public bool SetNamedProperty(string namespaceGuid, string propertyName, object propertyValue)
		{
			if (string.IsNullOrWhiteSpace(namespaceGuid) || string.IsNullOrWhiteSpace(propertyName))
				return false;

			string namedPropertyFormat = string.Format("{0}{1}/{2}", PropertyAccessorNamedPropertyFormat, namespaceGuid, propertyName);
			return SetPropertyValue(namedPropertyFormat, propertyValue);
		}

		public bool SetIdentifiedProperty(string namespaceGuid, long propertyTag, object propertyValue)
		{
			if (string.IsNullOrWhiteSpace(namespaceGuid))
				return false;

			string hexStringPropertyTag = propertyTag.ToString("X8");
			string propertyFormat = string.Format("{0}{1}/{2}", PropertyAccessorGuidFormat, namespaceGuid, hexStringPropertyTag);
			return SetPropertyValue(propertyFormat, propertyValue);
		}

		#endregion

		#region Delete

		/// <summary>
		/// Builds the same id-named schema as GetIdentifiedProperty and returns whether the delete
		/// and any Save succeeded.
		/// </summary>
		public bool DeleteIdentifiedProperty(string namespaceGuid, long propertyTag)
		{
			var hexStringPropertyTag = propertyTag.ToString("X8");
			var propertyFormat = string.Format("{0}{1}/{2}", PropertyAccessorGuidFormat, namespaceGuid, hexStringPropertyTag);
			return DeleteProperty(propertyFormat);
		}

		public bool DeleteNamedProperty(string namespaceGuid, string propertyName)
		{
			if (string.IsNullOrWhiteSpace(namespaceGuid) || string.IsNullOrWhiteSpace(propertyName))
				return false;

			var namedPropertyFormat = string.Format("{0}{1}/{2}", PropertyAccessorNamedPropertyFormat, namespaceGuid, propertyName);
			return DeleteProperty(namedPropertyFormat);
		}

		public bool DeleteProperty(long propertyTag)
		{
			var hexStringPropertyTag = propertyTag.ToString("X8");
			var tagSchemaFormat = string.Format("{0}0x{1}", PropertyAccessorTagSchemaFormat, hexStringPropertyTag);
			return DeleteProperty(tagSchemaFormat);
		}

		#endregion

		/// <summary>
		/// Get property value by tag (e.g. 0x000E1082)
		/// </summary>
		/// <param name="propertyTag">Property Tag</param>
		public object this[long propertyTag]
		{
			// The setter discards SetProperty's result, so a failed write shows up only in the
			// log.
			get { return GetProperty(propertyTag); }
			set { SetProperty(propertyTag, value); }
		}

		/// <summary>
		/// Set property
		/// </summary>
		/// <param name="propertyTagSchemaFormat">Hex Schema format (e.g. http://schemas.microsoft.com/mapi/proptag/0x000E1082)</param>
		/// <param name="value">Property value</param>
		private bool SetPropertyValue(string propertyTagSchemaFormat, object value)
		{
			// Reading the property here can trigger the lazy fetch; a null accessor means nothing
			// is written.
			if (UnsafePropertyAccessor == null || string.IsNullOrWhiteSpace(propertyTagSchemaFormat))
				return false;

			try
			{
				UnsafePropertyAccessor.SetProperty(propertyTagSchemaFormat, value);

				// If this is an item, call save to persist changes.
				if (_unsafeItem is MailItem || _unsafeItem is PostItem)
					_unsafeItem.Save();

				// Save runs inside the try, so a failing Save also makes this return false even
				// though the accessor already accepted the value.
				return true;
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
					_log.Error(string.Format("Unable to set property {0}, value = {1}. {2}", propertyTagSchemaFormat, value, ex.Message));
			}
			return false;
		}

		/// <summary>
		/// Get property
		/// </summary>
		/// <param name="propertyTagSchemaFormat">Property tag schema format (e.g. http://schemas.microsoft.com/mapi/proptag/)</param>
		/// <param name="logErrors">Log any errors in reading property (defaults to false)</param>
		/// <returns>Value of property</returns>
		private object GetPropertyValue(string propertyTagSchemaFormat, bool logErrors = false)
		{
			// All single-value reads end here. With logErrors false, an exception is swallowed and
			// null returned, which looks the same as a missing property.
			if (UnsafePropertyAccessor == null || string.IsNullOrWhiteSpace(propertyTagSchemaFormat))
				return null;

			try
			{
				return UnsafePropertyAccessor.GetProperty(propertyTagSchemaFormat);
			}
			catch (Exception ex)
			{
				if (!logErrors)
					return null;
				
				if (_log.IsErrorEnabled)
					_log.Error(string.Format("Unable to get property {0}. {1}", propertyTagSchemaFormat, ex.Message));
			}
			return null;
		}

		private bool DeleteProperty(string propertyTagSchemaFormat)
		{
			// A null accessor means nothing is deleted; a failing delete or Save is logged and
			// gives false.
			if (UnsafePropertyAccessor == null)
				return false;
			
			try
			{
				UnsafePropertyAccessor.DeleteProperty(propertyTagSchemaFormat);

				// If this is an item, call save to persist changes.
				if (_unsafeItem is MailItem || _unsafeItem is PostItem)
					_unsafeItem.Save();

				return true;
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
					_log.Error(string.Format("Unable to delete property {0}. {1}", propertyTagSchemaFormat, ex.Message));
			}

			return false;
		}

		#region Multiple Properties

		/// <summary>
		/// Builds one tag name per entry in list order and reads them all in one accessor call,
		/// which returns values in request order. A null accessor, a null or empty list, or any
		/// failure gives null.
		/// </summary>
		public object[] GetProperties(List<long> properties)
		{
			if (UnsafePropertyAccessor == null)
				return null;

			if (properties == null || !properties.Any())
				return null;

			var tags = new List<string>(properties.Count);
			try
			{
				tags.AddRange(properties.Select(property => string.Format("{0}0x{1}", PropertyAccessorTagSchemaFormat, property.ToString("X8"))));
				var response = UnsafePropertyAccessor.GetProperties(tags.ToArray());
				if (response != null)
					return CastObject<object[]>(response);
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
					_log.Error(string.Format("Unable to get multiple properties. {0}", ex.Message));
			}

			return null;
		}

		public bool SetProperties(Dictionary<long, object> properties)
		{
			if (UnsafePropertyAccessor == null)
				return false;

			if (properties == null || !properties.Any())
				return false;

			// Example: three entries where the accessor reports one error give errorCount 1, below
			// 3, so the item is saved and false is returned. A null response counts as no errors.
			var propertyCount = properties.Count;
			var errorCount = 0;
			var tags = new List<string>(propertyCount);
			var values = new List<object>(propertyCount);
			try
			{
				foreach (var property in properties)
				{
					var tag = string.Format("{0}0x{1}", PropertyAccessorTagSchemaFormat, property.Key.ToString("X8"));
					tags.Add(tag);
					values.Add(property.Value);
				}
				object response = UnsafePropertyAccessor.SetProperties(tags.ToArray(), values.ToArray());
				if (response != null)
				{
					var responseValues = CastObject<object[]>(response);
					// A non-null entry holds the error for the tag at the same index, while null
					// means that tag was set.
					for (int i = 0; i < responseValues.Length; i++)
					{
						if (responseValues[i] == null)
							continue;

						// Count any errors
						errorCount++;

						if (_log.IsErrorEnabled)
							_log.Error(string.Format("Failed to set property {0}. Mapi Error Code: {1}", tags[i], responseValues[i]));
					}
				}

				// Saves when at least one property was set, so a partial success is still
				// persisted.
				if (errorCount < propertyCount)
				{
					// If this is an item, call save to persist changes.
					if (_unsafeItem is MailItem || _unsafeItem is PostItem)
						_unsafeItem.Save();
				}

				// If there were no errors, return true
				return errorCount == 0;
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
					_log.Error(string.Format("Unable to set multiple properties. {0}", ex.Message));
			}

			return false;
		}

		/// <summary>
		/// Returns the accessor's per-tag result array, or null on a null accessor, empty input or
		/// failure. The item is saved before the response is examined, whatever the per-tag
		/// results.
		/// </summary>
		public object[] DeleteProperties(List<long> properties)
		{
			if (UnsafePropertyAccessor == null)
				return null;

			if (properties == null || !properties.Any())
				return null;

			var tags = new List<string>(properties.Count);
			try
			{
				tags.AddRange(properties.Select(property => string.Format("{0}0x{1}", PropertyAccessorTagSchemaFormat, property.ToString("X8"))));
				// DeleteProperties takes its names by ref as an object, so the array is stored in
				// an object local first.
				object schemaNames = tags.ToArray();
				var response = UnsafePropertyAccessor.DeleteProperties(ref schemaNames);

				// If this is an item, call save to persist changes.
				if (_unsafeItem is MailItem || _unsafeItem is PostItem)
					_unsafeItem.Save();

				if (response != null)
					return CastObject<object[]>(response);
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
					_log.Error(string.Format("Unable to delete multiple properties. {0}", ex.Message));
			}

			return null;
		}

		#endregion

		/// <summary>
		/// Without an accessor the time comes back unchanged, so callers cannot tell a conversion
		/// from the fallback.
		/// </summary>
		public DateTime LocalTimeToUtc(DateTime localTime)
		{
			if (UnsafePropertyAccessor == null)
				return localTime;
			return UnsafePropertyAccessor.LocalTimeToUTC(localTime);
		}

		public DateTime UtcToLocalTime(DateTime utcTime)
		{
			if (UnsafePropertyAccessor == null)
				return utcTime;
			return UnsafePropertyAccessor.UTCToLocalTime(utcTime);
		}

		/// <summary>
		/// Parses a hex string with no '0x' prefix. If parsing fails, TryParse leaves 0, and that
		/// is returned.
		/// </summary>
		private long GetLongPropertyTag(string fullHexPropertyTag)
		{
			long hexValue;
			Int64.TryParse(fullHexPropertyTag, NumberStyles.HexNumber, null, out hexValue);
			return hexValue;
		}

		/// <summary>
		/// Returns default(T) for null and the value itself when it is already a T. Otherwise it
		/// tries Convert.ChangeType, which turns an int 5 into the string "5". On failure it logs
		/// at debug level and returns default(T).
		/// </summary>
		private T CastObject<T>(object value)
		{
			if (value == null)
				return default(T);
			if (value is T)
				return (T)value;
			try
			{
				return (T)Convert.ChangeType(value, typeof(T));
			}
			catch (Exception ex)
			{
				if (_log.IsDebugEnabled)
					_log.Debug(string.Format("Unable to cast property value {0}", ex.Message));
				return default(T);
			}
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// Release managed objects
		/// </summary>
		public void Dispose()
		{
			// Releases only the accessor; the item stays with the caller. Clearing the field lets
			// a later call fetch a fresh accessor from the item.
			ComObj<Microsoft.Office.Interop.Outlook.PropertyAccessor>.SafeRelease(_propertyAccessor, true);
			_propertyAccessor = null;
		}

		#endregion
	}
}
