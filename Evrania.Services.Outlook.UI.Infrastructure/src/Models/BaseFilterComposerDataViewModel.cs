using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    ///     Represents the <see cref="IFilterComposerDataViewModel"/> template
    /// </summary>
    public abstract class BaseFilterComposerDataViewModel : ObservableBase, IFilterComposerDataViewModel
    {
        #region Fields

        /// <summary>
        ///     <see cref="CurrentFilterOption"/> Value
        /// </summary>
        private object _currentFilterOption;
        /// <summary>
        ///     <see cref="Filter"/> Value
        /// </summary>
        private string _filter;
        /// <summary>
        ///     <see cref="FilterCommand"/> Value
        /// </summary>
        private ICommand _filterCommand;
        /// <summary>
        ///     <see cref="FilterOptions"/> Value
        /// </summary>
        private IEnumerable<object> _filterOptions;
        /// <summary>
        ///     <see cref="FilterResetCommand"/> Value
        /// </summary>
        private ICommand _filterResetCommand;
        /// <summary>
        ///     <see cref="FilterOptionCommand"/> Value
        /// </summary>
        private ICommand _filterOptionCommand;

        #endregion

        /// <summary>
        ///     Is Filter Composer at its default state?
        /// </summary>
        public abstract bool IsDefaultState { get; }

        #region Constructors

        /// <summary>
        /// Category is stored before the command is built, and FilterOptions is left unset here, so
        /// a new composer reports no options until a subclass or caller assigns them.
        /// </summary>
        protected BaseFilterComposerDataViewModel(DataContainerCategoryNames category)
        {
            Category = category;

            FilterOptionCommand = new DelegateCommand<object>(
                (obj) =>
                {
                    // The chosen option is stored before the filter runs, so FilterCommand sees
                    // the new option together with the current Filter text.
                    CurrentFilterOption = obj;
                    // FilterCommand may be null or refuse the pattern; in either case only the
                    // option changes and no filtering runs.
                    if (FilterCommand?.CanExecute(Filter) ?? false)
                        FilterCommand.Execute(Filter);
                },
                (obj) => HasOptions
            );
        }

        #endregion

        #region IFilterComposerDataViewModel Member Implementations

        /// <summary>
        ///     Currently selected Filter Option
        /// </summary>
        public object CurrentFilterOption
        {
            get => _currentFilterOption;
            set => SetProperty(protField: ref _currentFilterOption, value: value, triggerNotifyForDependentProperties: new string[]{ nameof(IsDefaultState)});
        }

        /// <summary>
        ///     Current Filter's <see cref="string"/> pattern
        /// </summary>
        public string Filter
        {
            get => _filter;
            // Changing the pattern also raises FilterOptionCommand and IsDefaultState, so bindings
            // on the option command and the default-state indicator re-read them.
            set => SetProperty(protField: ref _filter, value: value, triggerNotifyForDependentProperties: new string[]{ nameof(FilterOptionCommand), nameof(IsDefaultState)});
        }

        /// <summary>
        ///     <see cref="ICommand"/> to invoke a <see cref="Filter"/>ing
        /// </summary>
        public ICommand FilterCommand {
            get => _filterCommand;
            set => SetProperty(protField: ref _filterCommand, value: value, propertyName: nameof(FilterCommand));
        }

        public ICommand FilterOptionCommand
        {
            get => _filterOptionCommand;
            set => SetProperty(protField: ref _filterOptionCommand, value: value, propertyName: nameof(FilterOptionCommand));
        }

        /// <summary>
        ///     List of Filter Options
        /// </summary>
        public IEnumerable<object> FilterOptions
        {
            get => _filterOptions;
            // Replacing the options raises HasOptions, which the option command's CanExecute
            // depends on.
            set
            {
                SetProperty(protField: ref _filterOptions, value: value, triggerNotifyForDependentProperties: new string[]{ nameof(HasOptions)});
                (FilterOptionCommand as DelegateCommandBase)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        ///     <see cref="ICommand"/> to reset <see cref="Filter"/>ing to un-filtered <see cref="DataItemViewModel{TCategory}"/>s
        /// </summary>
        public ICommand FilterResetCommand {
            get => _filterResetCommand;
            set => SetProperty(protField: ref _filterResetCommand, value: value, propertyName: nameof(FilterResetCommand));
        }

        /// <summary>
        ///     Whether the Filter Option dictionary has elements
        /// </summary>
        public bool HasOptions
        {
            get
            {
                // The property is read once into a local so the null check and Any() look at the
                // same sequence.
                var options = FilterOptions;

                // Null and empty option lists both count as having no options, which disables
                // FilterOptionCommand.
                if(options == null)
                    return false;

                return options.Any();
            }
        }

        /// <summary>
        ///     Filter Composers <see cref="DataContainerCategoryNames"/>
        /// </summary>
        public DataContainerCategoryNames Category { get; set; }

        #endregion
    }
}
