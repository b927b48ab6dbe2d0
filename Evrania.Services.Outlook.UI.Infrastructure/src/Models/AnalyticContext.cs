using System.Collections.Generic;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Extension.WindowsApi;
using Evrania.Services.Windows.Common;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public class AnalyticContext : IAnalyticContext
    {
        /// <summary>
        /// A collection of information to be used
        /// </summary>
        private Dictionary<string, object> _trackingData;

        /// <summary>
        /// A boolean representing whether or not we should insert environment data.
        /// </summary>
        private bool _injectEnvironmentData;

        public AnalyticContext()
            : this(false, new Dictionary<string, object>())
        {
        }

        public AnalyticContext(bool injectEnvironmentData)
            : this(injectEnvironmentData, new Dictionary<string, object>())
        {
        }

        /// <summary>
        /// The given dictionary is stored as is, not copied, so later changes made through it by
        /// the caller show up in this context and the reverse.
        /// </summary>
        public AnalyticContext(Dictionary<string, object> trackingData)
            : this(false, trackingData)
        {
        }

        public AnalyticContext(bool injectEnvironmentData, Dictionary<string, object> trackingData)
        {
            _injectEnvironmentData = injectEnvironmentData;
            _trackingData = trackingData;
        }

        /// <summary>
        /// The tracking data info. We return a copy each time a user requests it, to prevent the information from being changed inadvertently by setting the returned value.
        /// </summary>
        public Dictionary<string, object> TrackingData
        {
            get
            {
                // Copy first so the environment values below land only in the returned dictionary
                // and never in the stored collection; each read rebuilds them afresh.
                var result = new Dictionary<string, object>(_trackingData);
                if (_injectEnvironmentData)
                {
                    // Values the caller already set win: each environment value is added only when
                    // its key is missing, so an explicit prop1 to prop4 is never replaced.
                    if(!result.HasTrackingDataForKey(AnalyticTrackingDataKeyNames.prop1))
                    {
                        result.AddTrackingData(AnalyticTrackingDataKeyNames.prop1, OfficeCultureManager.GetOfficeCultureInfo().EnglishName);
                    }

                    if (!result.HasTrackingDataForKey(AnalyticTrackingDataKeyNames.prop2))
                    {
                        result.AddTrackingData(AnalyticTrackingDataKeyNames.prop2, OfficeHelper.GetOutlookInfo().ToString());
                    }

                    if (!result.HasTrackingDataForKey(AnalyticTrackingDataKeyNames.prop3))
                    {
                        result.AddTrackingData(AnalyticTrackingDataKeyNames.prop3, DeviceInformation.GetOsName());
                    }

                    if (!result.HasTrackingDataForKey(AnalyticTrackingDataKeyNames.prop4))
                    {
                        // TryParse leaves version null when the string is null, empty or not in a
                        // version format, which selects the unknown branch instead of throwing.
                        System.Version version = null;
                        System.Version.TryParse(ServiceAgent.Instance.InstalledProductVersionString, out version);
                        if(version == null)
                        {
                            result.AddTrackingData(AnalyticTrackingDataKeyNames.prop4, "MFO (unknown)");
                        }
                        else
                        {
                            // For example an installed version string of 2.3.1 gives "MFO 2.3.1".
                            result.AddTrackingData(AnalyticTrackingDataKeyNames.prop4, string.Format("MFO {0}", version.ToString()));
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// A boolean representing whether or not we should insert environment data.
        /// </summary>
        public bool InjectEnvironmentData
        {
            get { return _injectEnvironmentData;  }
            set { _injectEnvironmentData = value; }
        }

        /// <summary>
        /// Method to add data to the tracking collection.
        /// </summary>
        /// <param name="key">Key that the data will have in the collection.</param>
        /// <param name="data">The object to add to the collection</param>
        public void AddTrackingData(AnalyticTrackingDataKeyNames key, object data)
        {
            // All mutators go through the null-tolerant extensions, so a null dictionary passed to
            // the constructor makes them no-ops rather than throwing.
            _trackingData.AddTrackingData(key, data);
        }

        /// <summary>
        /// Method to update tracking data in the collection. If the key doesn't exist in the tracking data
        /// collection this method will fail silently.
        /// </summary>
        /// <param name="key">Key that the data will have in the collection.</param>
        /// <param name="data">The object to update in the collection.</param>
        public void UpdateTrackingData(AnalyticTrackingDataKeyNames key, object data)
        {
            _trackingData.UpdateTrackingData(key, data);
        }

        /// <summary>
        /// Method to check if information exists for a paticular key in the tracking collection.
        /// </summary>
        /// <param name="key">Key to check the tracking collection.</param>
        /// <returns>True if the collection has an entry for that key, false otherwise</returns>
        public bool HasTrackingDataForKey(AnalyticTrackingDataKeyNames key)
        {
            return _trackingData.HasTrackingDataForKey(key);
        }

        /// <summary>
        /// Method to check if there is any tracking data.
        /// </summary>
        public bool HasTrackingData
        {
            get { return _trackingData.HasTrackingData(); }
        }

        /// <summary>
        /// Remove a tracking data entry based on the key. This method will silently fail if no entry exists for the key.
        /// </summary>
        /// <param name="key">The key for the tracking item to remove.</param>
        public void RemoveTrackingData(AnalyticTrackingDataKeyNames key)
        {
            _trackingData.RemoveTrackingData(key);
        }

        /// <summary>
        /// clear all tracking data from the collection.
        /// </summary>
        public void ClearTrackingData()
        {
            _trackingData.ClearTrackingData();
        }    
    }

    /// <summary>
    /// Every method here returns quietly on a null dictionary, a null value or a key in the wrong
    /// state; none of them throws, so the exception messages below are never raised here.
    /// </summary>
    public static class AnalyticContextExtension
    {
        #region Constants

        private const string ExceptionStringCollectionNotInitialzed =
            "The tracking data collection has not been initialized or has been disposed.";

        private const string ExceptionStringTrackingDataCaNotBeNull =
            "The tracking data can not be null";

        private const string ExceptionStringDuplicateTrackingKey =
            "The tracking key '{0}; already exist in the tracking data set, use UpdateTrackingData to change an existing entry.";

        private const string ExceptionStringTrackingKeyDoesntExist =
            "The tracking key '{0}' doesn't exist in the tracking data set, use HasTrackingDataForKey to check for an existing entry.";

        #endregion

        #region Extension Methods

        /// <summary>
        /// Adds only when the key is absent; a duplicate key leaves the first value in place, and
        /// null data is never stored.
        /// </summary>
        public static void AddTrackingData(this Dictionary<string, object> trackingData, AnalyticTrackingDataKeyNames key, object data)
        {
            if (trackingData == null)
            {
                return;
            }

            if (data == null)
            {
                return;
            }

            // Keys are the enum member names from ToString, so prop1 is stored under "prop1" and
            // matching is case sensitive.
            if (trackingData.ContainsKey(key.ToString()))
            {
                return;
            }

            trackingData.Add(key.ToString(), data);
        }

        /// <summary>
        /// Replaces only an existing entry; a missing key or null data leaves the dictionary
        /// unchanged, so this can never create an entry.
        /// </summary>
        public static void UpdateTrackingData(this Dictionary<string, object> trackingData, AnalyticTrackingDataKeyNames key, object data)
        {
            if (trackingData == null)
            {
                return;
            }

            if (data == null)
            {
                return;
            }

            if (!trackingData.ContainsKey(key.ToString()))
            {
                return;
            }

            trackingData[key.ToString()] = data;
        }

        /// <summary>
        /// A null dictionary reports false rather than throwing.
        /// </summary>
        public static bool HasTrackingDataForKey(this Dictionary<string, object> trackingData, AnalyticTrackingDataKeyNames key)
        {
            var result = false;
            if (trackingData != null)
            {
                result = trackingData.ContainsKey(key.ToString());
            }

            return result;
        }

        /// <summary>
        /// True only for a non-null dictionary with at least one entry.
        /// </summary>
        public static bool HasTrackingData(this Dictionary<string, object> trackingData)
        {
            var result = false;
            if (trackingData != null)
            {
                result = trackingData.Count > 0;
            }

            return result;
        }

        /// <summary>
        /// A missing key or null dictionary is ignored.
        /// </summary>
        public static void RemoveTrackingData(this Dictionary<string, object> trackingData, AnalyticTrackingDataKeyNames key)
        {
            if (trackingData == null)
            {
                return;
            }

            if (!trackingData.ContainsKey(key.ToString()))
            {
                return;
            }

            trackingData.Remove(key.ToString());
        }

        public static void ClearTrackingData(this Dictionary<string, object> trackingData)
        {
            if (trackingData == null)
            {
                return;
            }
            trackingData.Clear();
        }
        #endregion
    }

    /// <summary>
    /// Member names are used verbatim as dictionary keys, so renaming a member changes the key that
    /// is sent.
    /// </summary>
    public enum AnalyticTrackingDataKeyNames
    {
        pageName,
        server,
        zip,
        pageURL,
        pageType,
        events,
        referrer,
        dynamicVariablePrefix,
        products,
        purchaseID,
        variableProvider,
        prop1,
        prop2,
        prop3,
        prop4,
        prop5,
        prop75,
        transactionID,
        campaign,
        eVar1,
        eVar2,
        eVar3,
        eVar4,
        eVar5,
        eVar75,
        channel,
        state,
        hier1,
        hier2,
        hier3,
        hier4,
        hier5
    }
}
