/*
 * View model for a popup that lets the user choose a new expiry date for a secure message.
 * Navigation passes in the allowed date range, and a bound date property drives a label giving the
 * chosen length in days. Both commands report back through the event aggregator with a
 * PopupViewResultEvent tagged with this view's name: Set sends the chosen date, and Cancel sends
 * null.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Modules.Policy.Views
{
    [Export(typeof(ExtendSecureMessageDateViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExtendSecureMessageDateViewModel : NavigationAwareViewModelBase, IExtendSecureMessageDateViewModel
    {
        private DateTime _expiryDate;
        private ICommand _setExpiryCommand;
        private DateTime _expiryDateEndDate;
        private DateTime _expiryDateStartDate;
        private ICommand _cancelCommand;

        /// <summary>
        /// Parameterless constructor that skips the base initialisation done by the importing
        /// constructor.
        /// </summary>
        public ExtendSecureMessageDateViewModel()
        {
        }

        [ImportingConstructor]
        public ExtendSecureMessageDateViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService) 
            : base(regionManager, eventAggregator, service, profileService)
        {
        }

        /// <summary>
        /// If the parameter is missing or of another type, the range and date keep their current
        /// values, which for a new instance are DateTime defaults.
        /// </summary>
        protected override void OnNavigatedTo(NavigationContext navigationContext)
        {
            var settings = navigationContext?.Parameters["SecureMessageExtendSettings"] as Windows.Interfaces.Data.SecureMessageDetail;

            if (settings != null)
            {
                ExpiryDateStartDate = settings.EarliestNewExpiryDatePossible;
                ExpiryDateEndDate = settings.MaxExpiryDate;
                // The start date is set before ExpiryDate, so the ExtendByText change raised here
                // is computed against the new start.
                ExpiryDate = settings.EarliestNewExpiryDatePossible;
            }

            base.OnNavigatedTo(navigationContext);
        }
            
        public DateTime ExpiryDateStartDate
        {
            get => _expiryDateStartDate;
            set => SetProperty(ref _expiryDateStartDate, value);
        }

        public DateTime ExpiryDateEndDate
        {
            get => _expiryDateEndDate;
            set => SetProperty(ref _expiryDateEndDate, value);
        }

        public DateTime ExpiryDate
        {
            get => _expiryDate;

            // Also raises a change notification for ExtendByText, which has no field of its own
            // and is recomputed whenever it is read.
            set => SetProperty(
                nameof(ExpiryDate),
                ref _expiryDate,
                value,
                new [] 
                { 
                    nameof(ExtendByText)
                });
        }

        public string ExtendByText => GenerateNumberOfDaysText();

        /// <summary>
        /// Created lazily and cached, so bindings always get the same command instance, and it can
        /// always execute.
        /// </summary>
        public ICommand SetExpiryCommand => 
            _setExpiryCommand ?? (_setExpiryCommand = new DelegateCommand(
                () => EventAggregator.GetEvent<PopupViewResultEvent<DateTime?>>().Publish(new PopupViewResultPayload<DateTime?>(ViewNames.ExtendSecureMessageDateView, ExpiryDate)),
                () => true));

        /// <summary>
        /// Publishes null instead of a date, which lets the listener tell a cancel apart from a
        /// chosen date.
        /// </summary>
        public ICommand CancelCommand => 
            _cancelCommand ?? (_cancelCommand = new DelegateCommand(
                () => EventAggregator.GetEvent<PopupViewResultEvent<DateTime?>>().Publish(new PopupViewResultPayload<DateTime?>(ViewNames.ExtendSecureMessageDateView, null)),
                () => true));

        private string GenerateNumberOfDaysText()
        {
            int numberOfDay = CalculateNumberOfDays();
            // The singular resource is used only when the count is exactly 1.
            return $"{numberOfDay} {(numberOfDay == 1 ? Resources.SecureMessageExtendExpiryDay : Resources.SecureMessageExtendExpiryDays)}";
        }

        /// <summary>
        /// Counts days inclusively from the start date. For example, an expiry three days after the
        /// start gives a span whose Days is 3, which returns 4, and the same day returns 1. Days is
        /// the whole-day part of the span, so partial days are dropped.
        /// </summary>
        private int CalculateNumberOfDays()
        {
            var differenceBetweenDates = ExpiryDate.Subtract(ExpiryDateStartDate);
            int calculatedValue = differenceBetweenDates.Days;
            calculatedValue++;
            return calculatedValue;
        }
    }
}
