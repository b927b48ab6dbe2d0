using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Evrania.Logging;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.ArchiveSearch;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Windows;
using Evrania.Services.Windows.Interfaces.Data;

using SortDirection = Evrania.Services.Windows.Interfaces.Data.ArchiveQuery.SortDirection;
using SortField = Evrania.Services.Windows.Interfaces.Data.ArchiveQuery.SortField;
using ArchiveQuery = Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Model class for <see cref="IQuery"/>.
    /// </summary>
    public sealed class SearchQueryModel : ObservableBase, IQuery, IQueryValidator, IEquatable<SearchQueryModel>
    {
        private QueryValidator _queryValidator;

        /// <summary>
        /// Gets or sets the name of this query. 
        /// </summary>
        public string Name
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_name))
                {
                    return _name;
                }

                // With no explicit name, the name is generated from the current criteria on every
                // read and is not stored, so it follows later criteria changes.
                return new MuseQueryDescriber().GenerateName(this);
            }

            set { SetProperty(ref _name, value); }
        }

        /// <summary>
        /// Gets or sets the internal user configured identifier.
        /// </summary>
        public string Id
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_id))
                {
                    return _id;
                }

                // Falls back to the same generated name as Name, so a query with neither value set
                // has identical Id and Name.
                return new MuseQueryDescriber().GenerateName(this);
            }

            set { SetProperty(ref _id, value); }
        }

        /// <summary>
        /// Gets or sets the size of the result page this query is expected to run on.
        /// </summary>
        public int PageSize
        {
            get
            {
                // Zero means unset and maps to SearchesBase.QueryPageSize; negative values are
                // returned as they are.
                if (_pageSize == 0)
                {
                    return SearchesBase.QueryPageSize;
                }

                return _pageSize;
            }
            set { SetProperty(ref _pageSize, value); }
        }

        /// <summary>
        /// Gets or sets the index at which this query's result will be executed from.
        /// </summary>
        public int RowNumber
        {
            get { return 0; }
            set { SetProperty(ref _rowNumber, value); }
        }

        /// <summary>
        /// Gets or sets the query creationtimestamp. Must be in ISORoundtrip format.
        /// </summary>
        public string Created
        {
            get { return _created; }
            set { SetProperty(ref _created, value); }
        }

        /// <summary>
        /// Gets the type of query for what archiving searchables this query is intended for.
        /// </summary>
        public QueryType TypeOfQuery
        {
            get { return _typeOfQuery; }
            set { SetProperty(ref _typeOfQuery, value); }
        }

        /// <summary>
        /// Gets or sets the mailbox(es) to run this query. 
        /// If value is a mailbox with domain not resolved and if resolve is true then resolve the mailbox with domain.
        /// </summary>
        public Tuple<string, bool> Mailbox
        {
            get { return _mailbox; }
            set
            {
                SetProperty(ref _mailbox, value);

                // Assigning Mailbox always overwrites SentMailbox with the new address, or with
                // null when the tuple is null. A distinct SentMailbox must be assigned after
                // Mailbox.
                SentMailbox = value?.Item1;
            }
        }

        /// <summary>
        /// Gets the mailbox used for Sent messages.
        /// </summary>
        public string SentMailbox
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_sentMailbox))
                {
                    return _sentMailbox;
                }

                // A blank SentMailbox falls back to the address in Mailbox, so the two stay in
                // step unless SentMailbox was set explicitly.
                return Mailbox?.Item1;
            }
            set { SetProperty(ref _sentMailbox, value); }
        }

        /// <summary>
        /// Gets or sets text to search in the body of the message.
        /// </summary>
        public string TextEdit
        {
            get { return _textEdit; }
            set { SetProperty(ref _textEdit, value); }
        }

        /// <summary>
        /// Gets or sets the sent direction.
        /// </summary>
        /// <remarks>
        /// Allowed values are given by <see cref="SendDirection"/>.
        /// </remarks>
        public SendDirection SentSelect
        {
            get { return _sentSelect; }
            set { SetProperty(ref _sentSelect, value); }
        }

        /// <summary>
        /// Gets or sets to whom or from whom specified in <see cref="SentSelect"/> the message was sent.
        /// </summary>
        public string SentEdit
        {
            get { return _sentEdit; }

            set { SetProperty(ref _sentEdit, value); }
        }

        /// <summary>
        /// Gets or sets the date selection.
        /// </summary>
        /// <remarks>
        /// Allowed values are given by <see cref="QueryTimePeriodType"/>.
        /// </remarks>
        public QueryTimePeriodType DateSelect
        {
            get { return _dateSelect; }

            set { SetProperty(ref _dateSelect, value); }
        }

        /// <summary>
        /// Gets or sets the start date of the query criteria.
        /// </summary>
        public string DateFrom
        {
            get { return _dateFrom; }

            set { SetProperty(ref _dateFrom, value); }
        }

        /// <summary>
        /// Gets or sets the end date of the query criteria.
        /// </summary>
        public string DateTo
        {
            get { return _dateTo; }

            set { SetProperty(ref _dateTo, value); }
        }

        /// <summary>
        /// Gets or sets the folder identifier for the folder to search into.
        /// </summary>
        public string FolderId
        {
            get { return _folderId; }
            set { SetProperty(ref _folderId, value); }
        }

        /// <summary>
        /// Gets or sets the <see cref="ArchiveFolderModel"/> this query was run on.
        /// </summary>
        public ArchiveFolderModel SelectedFolder
        {
            get { return _selectedFolder; }

            set
            {
                SetProperty(ref _selectedFolder, value);

                // Assigning a folder overwrites FolderId, and a null folder clears it. Anything
                // that needs its own FolderId must assign it after SelectedFolder.
                FolderId = value?.FolderId;
            }
        }

        /// <summary>
        /// Gets or sets the id of the <see cref="SmartFolder"/> to query run for.
        /// </summary>
        public string SmartFolder
        {
            get { return _smartFolder; }
            set { SetProperty(ref _smartFolder, value); }
        }
        
        /// <summary>
        /// Gets or sets the IsAttached attribute.
        /// </summary>
        /// <remarks>
        /// Allowed values are given by <see cref="MuseAttachmentType"/>.
        /// </remarks>
        public MuseAttachmentType DocsSelect
        {
            get { return _docsSelect; }

            set { SetProperty(ref _docsSelect, value); }
        }

        /// <summary>
        /// Gets or sets file name or extension for attachment specified in <see cref="DocsSelect"/>.
        /// Only applicable if <see cref="DocsSelect"/> is selected attachment type 
        /// and if the <see cref="TypeOfQuery"/> is <see cref="QueryType.Standard"/>.
        /// </summary>
        public string DocsEdit
        {
            get { return _docsEdit; }

            set { SetProperty(ref _docsEdit, value); }
        } 
        
        /// <summary>
        /// Gets or sets the name of the attribute in the search result on which sorting has to be done.
        /// </summary>
        /// <remarks>
        /// Allowed values are determined by <see cref="SortField"/>.
        /// </remarks>
        public SortField Field
        {
            get { return _field; }

            set
            {
                // SortField is derived from Field and has no setter, so this also raises its
                // change notification for bindings.
                SetProperty("Field", ref _field, value, new[] { "SortField" });
            }
        }

        /// <summary>
        /// Gets the property name of the attribute in the search result on which sorting has to be done.
        /// </summary>
        public string SortField
        {
            // This has no backing field. It changes only through Field, and its notification comes
            // from Field's setter.
            get { return Field.ToEnumXmlValue(); }
        }

        /// <summary>
        /// Gets or sets the sort order for sorting search results specified in <see cref="Field"/>.
        /// </summary>
        /// <remarks>
        /// Allowed values are determined by <see cref="SortDirection"/>.
        /// </remarks>
        public SortDirection Direction
        {
            get { return _direction; }

            set
            {
                // SortDirection is derived from Direction, so its change notification is raised
                // here.
                SetProperty("Direction", ref _direction, value, new[] { "SortDirection" });
            }
        }

        /// <summary>
        /// Gets the sort order for sorting search results specified in <see cref="SortField"/>.
        /// </summary>
        public string SortDirection
        {
            get { return Direction.ToEnumXmlValue(); }
        }

        /// <summary>
        /// Gets or sets the route for returning query search results.
        /// </summary>
        public MailRoute RouteSelect
        {
            get { return _routeSelect; }
            set { SetProperty(ref _routeSelect, value); }
        }

        /// <summary>
        /// Gets a value indicating whether this query is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return (_queryValidator ?? (_queryValidator = new QueryValidator(this))).IsValid;
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="SearchQueryModel"/>.
        /// </summary>
        /// <param name="query">
        /// The query with default core properties.
        /// </param>
        public SearchQueryModel(SearchQueryModel query)
            : this(query, query?.SelectedFolder, query?.Mailbox?.Item1)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="SearchQueryModel"/>.
        /// </summary>
        /// <param name="query">
        /// The query with default core properties.
        /// </param>
        public SearchQueryModel(IQuery query)
            : this(query, null, query?.Mailbox?.Item1)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="SearchQueryModel"/>.
        /// </summary>
        /// <param name="currentMailbox">Give me the mailbox belonging to base/main, asking Sync-Center.</param>
        /// <param name="typeOfQuery">Default query type.</param>
        public SearchQueryModel(string currentMailbox, QueryType typeOfQuery = QueryType.Standard)
        {
            // A new query starts from the same defaults as a reset, with a new Created timestamp
            // and a new validator.
            Reset(currentMailbox, typeOfQuery);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="SearchQueryModel"/>.
        /// </summary>
        /// <param name="query">
        /// Query specifying core properties of search, including query type.
        /// </param>
        /// <param name="folder">
        /// Search folder to run the query optionally.
        /// </param>
        /// <param name="currentMailbox">
        /// The current mailbox on the <paramref name="query"/> is running.
        /// </param>
        public SearchQueryModel(IQuery query, ArchiveFolderModel folder, string currentMailbox)
        {
            if(query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            if (Log.IsDebugEnabled)
            {
                // The check skips building the concatenated message when debug logging is off.
                Log.Debug("Initializing SearchQueryModel with Query:'" + query.Name + "' for mailbox:'" + currentMailbox + "'" + (folder != null ? " and Folder:'" + folder.Name + "'" : ""));
            }

            // A null, empty or whitespace value leaves Direction at its current value. Enum.Parse
            // ignores case and throws ArgumentException for a name that is not a SortDirection
            // member.
            if (!string.IsNullOrWhiteSpace(query.SortDirection ?? string.Empty) && query.SortDirection != null)
            {
                Direction = (SortDirection)Enum.Parse(typeof(SortDirection), query.SortDirection, true);
            }

            // A blank value leaves Field unchanged, and an unknown name throws ArgumentException,
            // as above.
            if (!string.IsNullOrWhiteSpace(query.SortField ?? string.Empty) && query.SortField != null)
            {
                Field = (SortField)Enum.Parse(typeof(SortField), query.SortField, true);
            }

            // When the source is a SearchQueryModel with no explicit name, its getter returns the
            // generated name, and that name is stored here as an explicit one.
            Name = query.Name;
            TextEdit = query.TextEdit;
            SentSelect = query.SentSelect;
            SentEdit = query.SentEdit;
            DateSelect = query.DateSelect;

            // A blank source date is not copied, so the field keeps its current value, which is
            // null in a new instance.
            if (!string.IsNullOrWhiteSpace(query.DateFrom ?? string.Empty) && query.DateFrom != null)
            {
                DateFrom = query.DateFrom;
            }

            if (!string.IsNullOrWhiteSpace(query.DateTo ?? string.Empty) && query.DateTo != null)
            {
                DateTo = query.DateTo;
            }

            // Order matters. The folder setter writes FolderId first, and the next line restores
            // the source's FolderId only when no folder was given.
            SelectedFolder = folder;
            FolderId = SelectedFolder?.FolderId ?? query.FolderId;
            SmartFolder = query.SmartFolder;
            DocsSelect = query.DocsSelect;
            DocsEdit = query.DocsEdit;
            RouteSelect = query.RouteSelect;
            Created = query.Created;
            PageSize = query.PageSize;
            // As with Name, a blank source Id arrives as the generated name and is stored as an
            // explicit Id.
            Id = query.Id;
            TypeOfQuery = query.TypeOfQuery;
            // Mailbox must be assigned before SentMailbox, because this setter overwrites
            // SentMailbox.
            Mailbox = query.Mailbox;
            SentMailbox = currentMailbox; // Do NOT copy SentMailbox from previous query, use the currentMailbox when the search was invoked. 

            _queryValidator = null; // force recreation of qeury validator
            _queryValidator = new QueryValidator(this);

            AcceptChanges();
        }

        /// <summary>
        /// Only GetSmartFolder calls this. Mailbox, sort settings and Created are left at their
        /// defaults, and no validator is created here.
        /// </summary>
        private SearchQueryModel(string name)
        {
            Name = name;
            PageSize = SearchesBase.QueryPageSize;
            RowNumber = 0;
            TypeOfQuery = QueryType.Standard;
        }

        /// <summary>
        /// callerName is filled in by the compiler and is used only in the debug log.
        /// </summary>
        private void Reset(string currentMailbox, QueryType typeOfQuery = QueryType.Standard, [CallerMemberName] string callerName = null)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Reseting SearchQueryModel to Default for mailbox:'" + currentMailbox + "' (called from '" + callerName + ")");
            }

            // The backing field is written directly, so no change notification is raised for Name,
            // and the getter then generates a name from the reset criteria.
            _name = null;
            // By default results are sorted by sent date, newest first.
            Direction = ArchiveQuery.SortDirection.Descending;
            Field = ArchiveQuery.SortField.DateSent;
            TextEdit = null;
            SentSelect = SendDirection.Any;
            SentEdit = null;
            DateSelect = QueryTimePeriodType.Any;
            SelectedFolder = null;
            FolderId = null;
            SmartFolder = null;
            DocsSelect = MuseAttachmentType.Any;
            DocsEdit = null;
            RouteSelect = MailRoute.All;

            // Yep the "time of creation" is incorrectly named "Created".
            Created = DateTime.UtcNow.ToIso8601String();
            PageSize = SearchesBase.QueryPageSize;
            TypeOfQuery = typeOfQuery;
            Id = null;
            
            // Item2 is true, so the mailbox is marked for domain resolution as described on
            // Mailbox.
            Mailbox = new Tuple<string, bool>(currentMailbox, true);
            SentMailbox = Mailbox?.Item1; // Do NOT copy SentMailbox from previous query, use the currentMailbox when the search was invoked. 

            _queryValidator = null; // force recreation of qeury validator
            _queryValidator = new QueryValidator(this);

            AcceptChanges();
        }

        /// <summary>
        /// Gets the collection of <see cref="SearchQueryModel"/> from given <paramref name="smartfolders"/>.
        /// </summary>
        /// <param name="smartfolders">
        /// The collection of <see cref="SmartFolder"/>.
        /// </param>
        /// <returns>
        /// The collection of <see cref="SearchQueryModel"/>.
        /// </returns>
        public static SearchQueryModel[] GetQueries(IEnumerable<SmartFolder> smartfolders)
        {
            if(smartfolders == null)
            {
                throw new ArgumentNullException(nameof(smartfolders));
            }

            // Returns one model per smart folder, in input order. An empty input gives an empty
            // array, and a null element throws NullReferenceException inside GetSmartFolder.
            return smartfolders.Select(GetSmartFolder).ToArray();
        }

        private static SearchQueryModel GetSmartFolder(SmartFolder smartfolder)
        {
            // Id is set to the folder's ItemId, so the Id getter never falls back to a generated
            // name for these queries.
            SearchQueryModel smart = new SearchQueryModel(smartfolder.Name)
            {
                SmartFolder = smartfolder.ItemId,
                DateSelect = QueryTimePeriodType.LastTooDays,
                Id = smartfolder.ItemId
            };
            return smart;
        }

        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<SearchQueryModel>();

        /// <summary>
        /// The page size starts at the default here as well, so instances built without Reset still
        /// report a non-zero page size.
        /// </summary>
        private int _pageSize = SearchesBase.QueryPageSize;

        private string _name;

        private string _id;

        private int _rowNumber;

        private string _created;

        private QueryType _typeOfQuery;

        private Tuple<string, bool> _mailbox;

        private string _sentMailbox;

        private string _textEdit;

        private SendDirection _sentSelect;

        private string _sentEdit;

        private QueryTimePeriodType _dateSelect;

        private string _dateFrom;

        private string _dateTo;

        private string _folderId;

        private ArchiveFolderModel _selectedFolder;

        private string _smartFolder;

        private MuseAttachmentType _docsSelect;

        private string _docsEdit;

        private SortField _field;

        private SortDirection _direction;

        private MailRoute _routeSelect;

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="other">
        /// Another object to compare to.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if other and this instance are the same type and represent the same value;
        /// otherwise, <see langword="false"/>.
        /// </returns>
        public bool Equals(SearchQueryModel other)
        {
            // Strings are compared ordinally, so "Inbox" and "inbox" differ. Name and Id are read
            // through their getters, so two unnamed queries compare by their generated names.
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            return TypeOfQuery == other.TypeOfQuery && 
                Equals(DateSelect, other.DateSelect) && 
                string.Equals(DateFrom, other.DateFrom, StringComparison.Ordinal) && 
                string.Equals(DateTo, other.DateTo, StringComparison.Ordinal) && 
                Equals(SentSelect, other.SentSelect) && 
                string.Equals(SentEdit, other.SentEdit, StringComparison.Ordinal) && 
                string.Equals(DocsEdit, other.DocsEdit, StringComparison.Ordinal) && 
                Equals(DocsSelect, other.DocsSelect) && 
                Equals(Direction, other.Direction) && 
                string.Equals(SortDirection, other.SortDirection, StringComparison.Ordinal) && 
                string.Equals(FolderId, other.FolderId, StringComparison.Ordinal) && 
                string.Equals(Id, other.Id, StringComparison.Ordinal)  && 
                string.Equals(SmartFolder, other.SmartFolder, StringComparison.Ordinal) && 
                string.Equals(Name, other.Name, StringComparison.Ordinal) && 
                string.Equals(SentMailbox, other.SentMailbox, StringComparison.Ordinal) && 
                Equals(Mailbox, other.Mailbox) &&
                Equals(RouteSelect, other.RouteSelect) &&
                Equals(Field, other.Field) &&
                string.Equals(TextEdit, other.TextEdit, StringComparison.Ordinal) &&
                PageSize == other.PageSize;
        }

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="other">
        /// Another object to compare to.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if other and this instance are the same type and represent the same value;
        /// otherwise, <see langword="false"/>.
        /// </returns>
        public bool Equals(SearchesBase other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            // string.Equals without a comparison argument is ordinal. Mailbox tuples compare by
            // value, so two tuples holding the same address and flag are equal.
            return string.Equals(Name, other.Name) &&
                    string.Equals(TextEdit, other.TextEdit) &&
                    SentSelect == other.SentSelect &&
                    string.Equals(SentEdit, other.SentEdit) &&
                    DateSelect == other.DateSelect &&
                    string.Equals(DateFrom, other.DateFrom) &&
                    string.Equals(DateTo, other.DateTo) &&
                    DocsSelect == other.DocsSelect &&
                    string.Equals(DocsEdit, other.DocsEdit) &&
                    RouteSelect == other.RouteSelect &&
                    string.Equals(SortField, other.SortField) &&
                    string.Equals(SortDirection, other.SortDirection) &&
                    Equals(Mailbox, other.Mailbox) &&
                    string.Equals(SmartFolder, other.SmartFolder) &&
                    string.Equals(SentMailbox, other.SentMailbox) &&
                    RowNumber == other.RowNumber &&
                    PageSize == other.PageSize &&
                    TypeOfQuery == other.TypeOfQuery &&
                    string.Equals(FolderId, other.FolderId);
        }

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="obj">
        /// The object to compare with the current instance. 
        /// </param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="obj"/> and this instance are the same type and represent 
        /// the same value; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The class is sealed, so this check rejects every object that is not a
            // SearchQueryModel, including an IQuery with identical values.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((SearchQueryModel)obj);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer that is the hash code for this instance.
        /// </returns>
        public override int GetHashCode()
        {
            // Each field folds in as hash = hash * 397 ^ fieldHash; for example, 1 then 2 gives 1
            // * 397 ^ 2 = 399. Overflow wraps under C#'s default unchecked arithmetic, and null
            // fields contribute 0.
            int hashCode = (Name != null ? Name.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (TextEdit != null ? TextEdit.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (int)SentSelect;
            hashCode = (hashCode*397) ^ (SentEdit != null ? SentEdit.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (int)DateSelect;
            hashCode = (hashCode*397) ^ (DateFrom != null ? DateFrom.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (DateTo != null ? DateTo.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (int)DocsSelect;
            hashCode = (hashCode*397) ^ (DocsEdit != null ? DocsEdit.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (int)RouteSelect;
            hashCode = (hashCode*397) ^ (SortField != null ? SortField.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (SortDirection != null ? SortDirection.GetHashCode() : 0);
            // The Tuple hash combines both items, so the same address with a different flag
            // usually hashes differently.
            hashCode = (hashCode*397) ^ (Mailbox != null ? Mailbox.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (SmartFolder != null ? SmartFolder.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (SentMailbox != null ? SentMailbox.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ RowNumber;
            hashCode = (hashCode*397) ^ PageSize;
            hashCode = (hashCode*397) ^ (int)TypeOfQuery;
            hashCode = (hashCode*397) ^ (FolderId != null ? FolderId.GetHashCode() : 0);
            return hashCode;
        }

        /// <summary>
        /// Serves as a hash function for an object. 
        /// </summary>
        /// <param name="obj">The object for which to retrieve the hash code.</param>
        /// <returns>The hash code of <paramref name="obj"/>.</returns>
        public int GetHashCode(object obj)
        {
            // This delegates to obj's own GetHashCode, so a null obj throws
            // NullReferenceException.
            return obj.GetHashCode();
        }
    }
}
