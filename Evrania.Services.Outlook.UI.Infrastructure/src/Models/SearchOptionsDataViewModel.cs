using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Outlook.Extension.Common;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// <see cref="SearchOptionsDataViewModel"/> presents <see cref="IContactComposer"/> objects to the user.
    /// The view-model here provides the user interaction layer in order for the user to compose search criterias 
    /// using <see cref="IContactComposer"/>.
    /// </summary>
    /// <seealso cref="IPresenterDataViewModel"/>
    public class SearchOptionsDataViewModel : ObservableBase, ISearchOptionsDataViewModel
    {
        private IComposerDataViewModel _parent;

        /// <summary>
        /// The UI state for this composer.
        /// </summary>
        public SearchOptionsStateNames State
        {
            get { return _state; }

            set { SetProperty(ref _state, value); }
        }

        /// <summary>
        /// Gets the collection of time periods that is enumerated.
        /// </summary>
        public Array TimePeriods
        {
            get
            {
                // Every read returns a new array of all members, ordered by underlying value, with
                // no filtering for what the search supports.
                return Enum.GetValues(typeof(QueryTimePeriodType));
            }
        }

        /// <summary>
        /// Gets or sets the current time period for this query.
        /// </summary>
        public QueryTimePeriodType ActiveTimePeriod
        {
            get { return _activeDatePeriod; }

            // Until it is set, this holds the enum's zero value.
            set { SetProperty(ref _activeDatePeriod, value); }
        }

        /// <summary>
        /// Gets or sets the Date from in DateTime for this query.
        /// </summary>
        public DateTime DateFrom
        {
            // Until it is set, this is DateTime.MinValue. Callers cannot tell an unset date from a
            // chosen one through this property alone.
            get { return _dateFrom; }
            set { SetProperty(ref _dateFrom, value); }
        }

        /// <summary>
        /// Gets or sets the Date to in DateTime for this query.
        /// </summary>
        public DateTime DateTo
        {
            get { return _dateTo; }
            set { SetProperty(ref _dateTo, value); }
        }

        /// <summary>
        /// Gets or sets the contact from <see cref="IContactComposerDataViewModel"/> for this query.
        /// </summary>
        public IContactComposerDataViewModel AddressFrom
        {
            get { return _addressFromComposer; }
            set { SetProperty(ref _addressFromComposer, value); }
        }

        /// <summary>
        /// Gets or sets the contact to <see cref="IContactComposerDataViewModel"/> for this query.
        /// </summary>
        public IContactComposerDataViewModel AddressTo
        {
            get { return _addressToComposer; }
            set { SetProperty(ref _addressToComposer, value); }
        }

        /// <summary>
        /// Gets or sets the SubjectText for this query.
        /// </summary>
        public string Subject
        {
            get { return _subject; }
            set { SetProperty(ref _subject, value); }
        }

        /// <summary>
        /// Gets or sets the KeywordsText for this query.
        /// </summary>
        public string Keywords
        {
            get { return _keywords; }
            set { SetProperty(ref _keywords, value); }
        }

        /// <summary>
        /// Gets all attachments enum description from resource.
        /// </summary>
        public Array Attachments
        {
            get
            {
                // These three types always come first, in this order, whatever order GetEnumList
                // returns.
                var attachments = new List<MuseAttachmentType>
                                  {
                                      MuseAttachmentType.Any,
                                      MuseAttachmentType.DocumentsButSpecifiedFile,
                                      MuseAttachmentType.SpecifiedFile
                                  };

                // Members already in the leading three are filtered out, so each type appears
                // once. The rest keep GetEnumList's order.
                var result = EnumExtensions.GetEnumList<MuseAttachmentType>().Where(v => attachments.Contains(v) == false);

                attachments.AddRange(result);

                // A new array is built on each read, so the list is recomputed every time a
                // binding reads it.
                return attachments.ToArray();
            }
        }

        /// <summary>
        /// Gets or sets the ActiveAttachment for this query.
        /// </summary>
        public MuseAttachmentType ActiveAttachment
        {
            get { return _activeAttachment; }
            set { SetProperty(ref _activeAttachment, value); }
        }

        /// <summary>
        /// Gets or sets the SearchName for this query.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchOptionsDataViewModel"/> class.
        /// </summary>
        public SearchOptionsDataViewModel()
        {
        }

        #region Implementation of ISearchQueryComposer
        /// <summary>
        /// Gets or sets the execute command.
        /// </summary>
        public ICommand ExecuteCommand
        {
            // The command setters raise no change notification, so a command replaced after the
            // view has bound stays unseen. Assign them before binding.
            get { return _executeCommand; }
            set { _executeCommand = value; }
        }

        /// <summary>
        /// Gets or sets the close command.
        /// </summary>
        public ICommand CloseCommand
        {
            get { return _closeCommand; }
            set { _closeCommand = value; }
        }

        /// <summary>
        /// Gets or sets the request save command.
        /// </summary>
        public ICommand RequestSaveCommand
        {
            get { return _requestSaveCommand; }
            set { _requestSaveCommand = value; }
        }

        /// <summary>
        /// Gets or sets the save command.
        /// </summary>
        public ICommand SaveCommand
        {
            get { return _saveCommand; }
            set { _saveCommand = value; }
        }

        /// <summary>
        /// Gets or sets the cancel save command.
        /// </summary>
        public ICommand CancelSaveCommand
        {
            get
            {
                return _cancelSaveCommand;
            }
            set
            {
                _cancelSaveCommand = value;
            }
        }

        /// <summary>
        /// Gets or sets the parent of this presenter.
        /// A parent may not be assigned if <see langword="null"/> is given.
        /// </summary>
        public IComposerDataViewModel Parent
        {
            get { return _parent; }
            // Null is accepted and clears the parent.
            set { SetProperty(ref _parent, value); }
        }
        #endregion

        private SearchOptionsStateNames _state;

        private QueryTimePeriodType _activeDatePeriod;

        private DateTime _dateTo;
        private DateTime _dateFrom;

        private IContactComposerDataViewModel _addressFromComposer;
        private IContactComposerDataViewModel _addressToComposer;

        private string _subject;

        private string _keywords;

        private MuseAttachmentType _activeAttachment;

        private string _name;
        
        private ICommand _executeCommand;

        private ICommand _closeCommand;

        private ICommand _requestSaveCommand;

        private ICommand _saveCommand;

        private ICommand _cancelSaveCommand;
    }
}
