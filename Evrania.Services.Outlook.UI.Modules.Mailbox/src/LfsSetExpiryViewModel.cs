/*
 * Drives a sliding panel that changes the expiry date of a sent large-file item. An activation
 * event loads the item and a refresh callback, proposes a date and opens the panel. NewDate and
 * NewDateString keep each other in sync, and ValidateNewDate checks the text against the item's
 * allowed range and reports errors through INotifyDataErrorInfo and IsNewDateInvalid.
 * SetExpiryCommand sends the chosen day to the service, triggers a refresh through the stored
 * callback and closes the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    [Export(typeof(LfsSetExpiryViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LfsSetExpiryViewModel : SlidingPanelViewModel, INotifyDataErrorInfo
    {
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<LfsSetExpiryViewModel>();
        private LfsSentItemDataItemViewModel _currentLfsItem;
        /// <summary>
        /// Taken from the activation payload and handed to NotifyRefresh after a successful extend.
        /// </summary>
        private Func<IDataItemViewModel> _setActionCallback;
        private DateTime? _newDate;
        private string _newDateString;
        private ICommand _setExpiryCommand;
        private ICommand _cancelSetExpiryCommand;
        private bool _isNewDateInvalid;
        /// <summary>
        /// Created the first time validation runs; NewDateString is its only key.
        /// </summary>
        private IDictionary<string, IList> _propertyErrors;
        private readonly IDataContainerService _dataContainerService;

        /// <summary>
        /// Makes no subscriptions and leaves the data container service unset.
        /// </summary>
        public LfsSetExpiryViewModel()
        {
            IsModalWhenOpen = false;
        }

        [ImportingConstructor]
        public LfsSetExpiryViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService, IDataContainerService dataContainerService)
            : base(regionManager, eventAggregator, service, profileService)
        {
            IsModalWhenOpen = false;
            _dataContainerService = dataContainerService;

            // The filter passes only activations for LfsSetExpiryView. Passing false for
            // keepSubscriberReferenceAlive lets Prism hold this subscriber weakly.
            EventAggregator.GetEvent<ActivateSlidingPanelEvent<LfsSentItemDataItemViewModel, Func<IDataItemViewModel>>>()
                .Subscribe(payload =>
                {
                    // Clearing the date first means the next assignment always counts as a change,
                    // even when the new item has the same date. That makes the setter rewrite the
                    // text and revalidate it against the new item's range.
                    NewDate = null;
                    CurrentLfsItem = payload.Data;
                    _setActionCallback = payload.Response;
                    // For an expired item, today plus three days is proposed, capped at the range
                    // end. For example, if today is day 10, a range ending on day 12 gives day 12,
                    // and a range ending on day 20 gives day 13.
                    if (CurrentLfsItem.Status == LfsMailItemStatus.Expired)
                    {
                        NewDate = ((DateTime.Today + TimeSpan.FromDays(3) > CurrentLfsItem.ExpiryRangeEndDate.Value) ?
                                    CurrentLfsItem.ExpiryRangeEndDate.Value : DateTime.Today + TimeSpan.FromDays(3));
                    }
                    else
                    {
                        NewDate = CurrentLfsItem.ValidUntil.Value;
                    }
                    IsOpen = true;
                }, ThreadOption.PublisherThread, false, activation => activation.ViewName == ViewNames.LfsSetExpiryView);

            // When the overlay hides, a non-modal panel closes. The filter delivers the event only
            // while the panel is open.
            EventAggregator.GetEvent<SlidingPanelOverlayVisibilityEvent>().Subscribe(visible =>
            {
                if (!IsModalWhenOpen && !visible && IsOpen)
                {
                    IsOpen = false;
                }
            }, ThreadOption.PublisherThread, false, visible => IsOpen);
        }

        public LfsSentItemDataItemViewModel CurrentLfsItem
        {
            get { return _currentLfsItem; }
            set { SetProperty(ref _currentLfsItem, value); }
        }

        public string NewDateString
        {
            get { return _newDateString; }
            set
            {
                // The text is parsed into NewDate only when it changed and passes validation.
                // Invalid text leaves NewDate at its last good value.
                if (SetProperty(ref _newDateString, value) && ValidateNewDate())
                {
                    NewDate = DateTime.ParseExact(NewDateString, CurrentDateFormat, null);
                }
            }
        }

        public DateTime? NewDate
        {
            get { return _newDate; }
            set
            {
                // Dates past the range end are replaced by the end date. If no value is given, the
                // lifted comparison is false and nothing is replaced.
                if (CurrentLfsItem?.ExpiryRangeEndDate != null && value > CurrentLfsItem?.ExpiryRangeEndDate.Value)
                {
                    value = CurrentLfsItem?.ExpiryRangeEndDate.Value; // Restrict date to max date
                }
                // Stores only the date part and raises change notifications for both
                // remaining-days properties. When the value changes, the text is reformatted in
                // CurrentDateFormat and revalidated. The command's can-execute state is refreshed
                // even when the value does not change.
                if (SetProperty(nameof(NewDate), ref _newDate, value.HasValue ? value.Value.Date : (DateTime?)null, new[] { "ExpiryDaysRemaining", "ExpiryDaysRemainingText" }))
                {
                    NewDateString = NewDate?.ToString(CurrentDateFormat);
                    ValidateNewDate();
                }
                ((DelegateCommand)SetExpiryCommand).RaiseCanExecuteChanged();
            }
        }

        public int ExpiryDaysRemaining
        {
            get
            {
                if (CurrentLfsItem != null)
                {
                    // Counts whole days from today to NewDate. A date three days ahead gives 3, a
                    // past date gives a negative number, and a null date gives 0.
                    DateTime? newDate = NewDate?.Date;
                    DateTime today = DateTime.Today.Date;
                    return (newDate - today)?.Days ?? 0;
                }
                return 0;
            }
        }

        public string ExpiryDaysRemainingText
        {
            get
            {
                // Negative values fall through to the formatted text.
                switch (ExpiryDaysRemaining)
                {
                    case 0:
                        return Assets.Resources.Lfs_SetExpiryView_ThisMailItemWillExpireToday_Text;
                    case 1:
                        return Assets.Resources.Lfs_SetExpiryView_ThisMailItemWillExpireTomorrow_Text;
                    default:
                        return string.Format(Assets.Resources.Lfs_SetExpiryView_ThisMailItemWillExpireIn_TextFormat, ExpiryDaysRemaining);
                }
            }
        }

        public bool IsNewDateInvalid
        {
            get { return _isNewDateInvalid; }
            set
            {
                SetProperty(ref _isNewDateInvalid, value);
                ((DelegateCommand)SetExpiryCommand).RaiseCanExecuteChanged();
            }
        }

        public string CurrentDateFormat
        {
            get
            {
                // Formatting and parsing both use this pattern, so the text written by the NewDate
                // setter can be parsed back.
                var culture = OfficeCultureManager.GetWindowsCultureInfo();
                return culture?.DateTimeFormat.ShortDatePattern ?? CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern;
            }
        }

        public ICommand CancelSetExpiryCommand
        {
            get
            {
                return _cancelSetExpiryCommand ?? (_cancelSetExpiryCommand = new DelegateCommand(() =>
                {
                    IsOpen = false;
                }, () => true));
            }
        }

        public ICommand SetExpiryCommand
        {
            get
            {
                // Enabled only when an item is loaded and the date text is valid. The panel closes
                // whether the extend succeeds, fails or is skipped.
                return _setExpiryCommand ?? (_setExpiryCommand = new DelegateCommand(() =>
                {
                    if (CurrentLfsItem != null)
                    {
                        try
                        {
                            if (NewDate.HasValue)
                            {
                                // The chosen day becomes 23:59:59 local time and is converted to
                                // UTC. For example, at UTC+2 this gives 21:59:59 UTC on the same
                                // day.
                                DateTime expiryDate = new DateTime(NewDate.Value.Year, NewDate.Value.Month, NewDate.Value.Day, 23, 59, 59).ToUniversalTime();
                                Service.Instance.ExtendLfsSentItem(CurrentLfsItem.Id, expiryDate);
                                // The refresh runs only when the service call returns without
                                // throwing. Any exception is logged and swallowed.
                                _dataContainerService.NotifyRefresh(_setActionCallback);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (Log.IsErrorEnabled)
                            {
                                Log.Error("LfsSentItemsViewModel: SetExpiryCommand - Failure trying to Extend Expiry of Mail item '{0}'", CurrentLfsItem.Id, ex);
                            }
                        }
                    }
                    IsOpen = false;
                }, () => CurrentLfsItem != null && !IsNewDateInvalid));
            }
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Because validation removes the key before re-adding it on failure, a valid date leaves
        /// the dictionary empty.
        /// </summary>
        public bool HasErrors => _propertyErrors?.Any() == true;

        /// <summary>
        /// Returns null for an empty property name or a property with no entry.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName) && _propertyErrors?.ContainsKey(propertyName) == true)
            {
                return _propertyErrors[propertyName];
            }
            return null;
        }

        private bool PropertyHasErrors(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName) && _propertyErrors?.ContainsKey(propertyName) == true)
            {
                return _propertyErrors[propertyName].Count > 0;
            }
            return false;
        }

        /// <summary>
        /// The range check is inclusive and date-only. If either limit is missing, the lifted
        /// comparison is false and the date counts as invalid. For example, with a range from day 1
        /// to day 30, a parsed day 31 fails. ErrorsChanged is raised on every run, and the method
        /// returns true when the date is valid.
        /// </summary>
        private bool ValidateNewDate()
        {
            if (_propertyErrors == null)
            {
                _propertyErrors = new Dictionary<string, IList>();
            }
            _propertyErrors.Remove(nameof(NewDateString));

            DateTime? startDateLimit = CurrentLfsItem?.ExpiryRangeStartDate?.Date;
            DateTime? endDateLimit = CurrentLfsItem?.ExpiryRangeEndDate?.Date;

            DateTime newDateParsed;
            // A null format provider makes the parse use the current culture's symbols, together
            // with the exact pattern.
            bool isParsedValidDate = DateTime.TryParseExact(NewDateString, CurrentDateFormat, null, DateTimeStyles.None, out newDateParsed);
            bool newDateInRange = isParsedValidDate && newDateParsed >= startDateLimit && newDateParsed <= endDateLimit;

            if (!newDateInRange)
            {
                string newDateErrorMessage = string.Format(Assets.Resources.Lfs_SetExpiryView_InvalidDateMessage_TextFormat, 
                                                            startDateLimit?.ToString(CurrentDateFormat), endDateLimit?.ToString(CurrentDateFormat));
                _propertyErrors[nameof(NewDateString)] = new List<string> { newDateErrorMessage };
            }

            IsNewDateInvalid = PropertyHasErrors(nameof(NewDateString));

            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(nameof(NewDateString)));

            return !PropertyHasErrors(nameof(NewDateString));
        }
    }
}
