using System.Collections.Generic;
using System.Linq;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Callers cannot tell a skipped add or update from a successful one; check
    /// HasTrackingDataForKey first when that matters.
    /// </summary>
    public interface IAnalyticContext
    {
        /// <summary>
        /// Method to add data to the tracking collection.
        /// </summary>
        /// <param name="key">Key that the data will have in the collection.</param>
        /// <param name="data">The object to add to the collection</param>
        void AddTrackingData(AnalyticTrackingDataKeyNames key, object data);

        /// <summary>
        /// Method to update tracking data in the collection. If the key doesn't exist in the tracking data
        /// collection this method will fail silently.
        /// </summary>
        /// <param name="key">Key that the data will have in the collection.</param>
        /// <param name="data">The object to update in the collection.</param>
        void UpdateTrackingData(AnalyticTrackingDataKeyNames key, object data);

        /// <summary>
        /// Remove a tracking data entry based on the key. This method will silently fail if no entry exists for the key.
        /// </summary>
        /// <param name="key">The key for the tracking item to remove.</param>
        void RemoveTrackingData(AnalyticTrackingDataKeyNames key);
        
        /// <summary>
        /// Method to check if there is any tracking data.
        /// </summary>
        bool HasTrackingData { get; }

        /// <summary>
        /// Method to check if information exists for a paticular key in the tracking collection.
        /// </summary>
        /// <param name="key">Key to check the tracking collection.</param>
        /// <returns>True if the collection has an entry for that key, false otherwise</returns>
        bool HasTrackingDataForKey(AnalyticTrackingDataKeyNames key);

        /// <summary>
        /// clear all tracking data from the collection.
        /// </summary>
        void ClearTrackingData();

        /// <summary>
        /// The tracking data info. We return a copy each time a user requests it, to prevent the information from being changed inadvertently by setting the returned value.
        /// </summary>
        Dictionary<string, object> TrackingData { get; }

        /// <summary>
        /// A boolean representing whether or not we should insert environment data.
        /// </summary>
        bool InjectEnvironmentData { get; set; }
    }
}
