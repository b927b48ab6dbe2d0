using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    /// <summary>
    /// One analytics event sent from client to service.
    /// </summary>
    [DataContract]
    public class AnalyticsData
    {
        /// <summary>
        /// Event name
        /// </summary>
        [DataMember]
        public AnalyticEvents EventName { get; set; }

        /// <summary>
        /// Event title
        /// </summary>
        [DataMember]
        public string EventTitle { get; set; }

        /// <summary>
        /// Event Timestamp in local time
        /// </summary>
        [DataMember]
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Event's context - where it is happened 
        /// In application for client it's Outlook, Plugin, Evrania, etc.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> Context { get; set; }

        /// <summary>
        /// Any properties we want to track
        /// </summary>
        [DataMember]
        public Dictionary<string, string> Properties { get; set; }

        public AnalyticsData()
        {
        }

        /// <summary>
        /// The chained constructors all end at the four-argument one, so Timestamp is always set at
        /// construction time.
        /// </summary>
        public AnalyticsData(AnalyticEvents analyticsEvent)
            :this(analyticsEvent, null, null, null)
        {
        }

        public AnalyticsData(AnalyticEvents analyticsEvent, string eventTitle)
            : this(analyticsEvent, eventTitle, null, null)
        {
        }

        public AnalyticsData(AnalyticEvents analyticsEvent, Dictionary<string, string> properties)
            : this(analyticsEvent, null, null, properties)
        {
        }

        public AnalyticsData(AnalyticEvents analyticsEvent, string eventTitle, Dictionary<string, string> context, Dictionary<string, string> properties)
        {
            this.EventName = analyticsEvent;
            this.EventTitle = eventTitle;
            // Local time, not UTC; consumers comparing timestamps across machines must account for
            // the offset.
            this.Timestamp = DateTime.Now;
            // Context and Properties may stay null until SetContext or SetProperty creates them.
            this.Context = context;
            this.Properties = properties;
        }

        /// <summary>
        /// Add a new property to be tracked, no events will be sent even if you overwrite a existing property
        /// </summary>
        public void SetProperty(string name, string value)
        {
            // Created lazily, so an object built without properties can still take one.
            if (this.Properties == null)
            {
                this.Properties = new Dictionary<string, string>();
            }

            // Replacing instead of adding keeps a repeated name from throwing; the last value
            // wins.
            if (this.Properties.ContainsKey(name))
            { 
                // Remove previous value as Dictionary doesn't support re-setting the same key
                this.Properties.Remove(name);
            }
            
            this.Properties.Add(name, value);            
        }

        /// <summary>
        /// Add a new context info to be tracked, no events will be sent even if you overwrite a existing context info
        /// </summary>
        public void SetContext(string name, string value)
        {
            // Same lazy creation and last-write-wins rule as SetProperty.
            if (this.Context == null)
            {
                this.Context = new Dictionary<string, string>();
            }

            if (this.Context.ContainsKey(name))
            {
                // Remove previous value as Dictionary doesn't support re-setting the same key
                this.Context.Remove(name);
            }

            this.Context.Add(name, value);
        }
    }
}
