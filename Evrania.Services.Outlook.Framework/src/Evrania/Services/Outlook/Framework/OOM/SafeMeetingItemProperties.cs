using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.Framework.Mapi;
using System;

namespace Evrania.Services.Outlook.Framework.OOM {
    /// <summary>
    /// Reads meeting fields from an Outlook item through a SafePropertyAccessor that it creates and
    /// owns, so disposing this object also disposes that accessor.
    /// </summary>
    public class SafeMeetingItemProperties : IDisposable {
        private static readonly ILog _log;

        static SafeMeetingItemProperties() {
            _log = Log.Default.GetLogger(typeof(SafeMeetingItemProperties));
        }

        private readonly SafePropertyAccessor _safePropertyAccessor;
        private bool _isDisposed;

        /// <summary>
        /// A new accessor is built for each instance, so each wrapper must be disposed on its own.
        /// </summary>
        public SafeMeetingItemProperties(Object unsafeItem, OutlookProfile outlookProfile) {
            _safePropertyAccessor = new SafePropertyAccessor(unsafeItem, outlookProfile);
        }

        #region Appointment Properties
        /// <summary>
        /// Hard local time of the start date.
        /// </summary>
        public DateTime StartTime {
            get {
                // Every getter calls the accessor again on each access and caches nothing, so
                // repeated reads of the same property query the item each time.
                return _safePropertyAccessor.GetIdentifiedProperty<DateTime>
                    (MapiTags.MapiAppointmentNamespaceId, MapiTags.PidLidAppointmentStartWhole, /* include recurrence */ true);
            }
        }

        /// <summary>
        /// Hard local time of the end date.
        /// </summary>
        public DateTime EndTime {
            get {
                return _safePropertyAccessor.GetIdentifiedProperty<DateTime>
                    (MapiTags.MapiAppointmentNamespaceId, MapiTags.PidLidAppointmentEndWhole, /* include recurrence */ true);
            }
        }

        /// <summary>
        /// Effective hard local time of the start date. If DurationTime is set to zero, this value is equal to the Start.
        /// </summary>
        public DateTime StartTimeCommon {
            get {
                return _safePropertyAccessor.GetIdentifiedProperty<DateTime>
                    (MapiTags.MapiAppointmentNamespaceId, MapiTags.PidLidCommonStart, /* include recurrence */ true);
            }
        }

        /// <summary>
        /// Effective hard local time of the end date. If DurationTime is set to zero, this value is equal to the End.
        /// </summary>
        public DateTime EndTimeCommon {
            get {
                return _safePropertyAccessor.GetIdentifiedProperty<DateTime>
                    (MapiTags.MapiAppointmentNamespaceId, MapiTags.PidLidCommonEnd, /* include recurrence */ true);
            }
        }

        /// <summary>
        /// Proposed date/time of the beginning of a response to a recurring meeting.
        /// </summary>
        public DateTime ProposedStartTime {
            get {
                return _safePropertyAccessor.GetIdentifiedProperty<DateTime>
                    (MapiTags.MapiAppointmentNamespaceId, MapiTags.PidLidAppointmentProposedStartWhole, /* include recurrence */ true);
            }
        }

        /// <summary>
        /// Proposed date/time of the end of a response to a recurring meeting.
        /// </summary>
        public DateTime ProposedEndTime {
            get {
                return _safePropertyAccessor.GetIdentifiedProperty<DateTime>
                    (MapiTags.MapiAppointmentNamespaceId, MapiTags.PidLidAppointmentProposedEndWhole, /* include recurrence */ true);
            }
        }

        /// <summary>
        /// Proposed duration of a response to a recurring meeting.
        /// </summary>
        public int ProposedDurationTime {
            get {
                return _safePropertyAccessor.GetIdentifiedProperty<int>
                    (MapiTags.MapiAppointmentNamespaceId, MapiTags.PidLidAppointmentProposedDuration, /* include recurrence */ true);
            }
        }

        /// <summary>
        /// Effective duration of the meeting, in minutes.
        /// </summary>
        public int DurationTime {
            get {
                return _safePropertyAccessor.GetIdentifiedProperty<int>
                    (MapiTags.MapiAppointmentNamespaceId, MapiTags.PidLidAppointmentDuration, /* include recurrence */ true);
            }
        }

        /// <summary>
        /// Status of the recipient's response to the meeting. Use the MeetingResponseStatus enumeration constants.
        /// </summary>
        public int ResponseStatus {
            get {
                return _safePropertyAccessor.GetIdentifiedProperty<int>
                    (MapiTags.MapiAppointmentNamespaceId, MapiTags.PidLidResponseStatus, /* include recurrence */ true);
            }
        }

        /// <summary>
        /// Location of the meeting.
        /// </summary>
        public string Location {
            get {
                return _safePropertyAccessor.GetIdentifiedProperty<string>
                    (MapiTags.MapiAppointmentNamespaceId, MapiTags.PidLidLocation, /* include recurrence */ true);
            }
        }

        #endregion

        #region Item Properties
        /// <summary>
        /// Returns the value of the MessageClass property for the item.
        /// </summary>
        public string MessageClass {
            set {
                // Null, empty or whitespace-only values are ignored without any error, and the
                // message class already on the item is left unchanged.
                if ( String.IsNullOrWhiteSpace(value) )
                    return;

                _safePropertyAccessor.SetProperty(MapiTags.PR_MESSAGE_CLASS, value);
            }
        }

        #endregion

        #region IDisposable Members

        public bool IsDisposed { get { return _isDisposed; } }

        public void Dispose() {
            // Later calls return at once, so Dispose can be called more than once.
            if ( _isDisposed )
                return;

            // The flag is set only after the accessor has been disposed. If that call throws,
            // IsDisposed stays false and a later Dispose tries again.
            _safePropertyAccessor.Dispose();
            _isDisposed = true;
        }

        #endregion
    }
}
