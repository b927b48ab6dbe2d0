/*
 * Declares a filter composer with filter text, filter and reset commands, a list of options with
 * the current option and its command, a category, and read-only default-state and has-options
 * flags. The generic form narrows the options to a value type and makes the current choice
 * nullable.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IFilterComposerDataViewModel : INotifyPropertyChanged
    {
        #region Public Properties
        string Filter { get; set; }

        ICommand FilterCommand { get; set; }

        ICommand FilterResetCommand { get; set; }

        IEnumerable<object> FilterOptions { get; set; }

        bool IsDefaultState { get; }

        object CurrentFilterOption { get; set; }

        ICommand FilterOptionCommand { get; set; }

        bool HasOptions { get; }

        DataContainerCategoryNames Category { get; set; }
        #endregion
    }

    public interface IFilterComposerDataViewModel<TOption> : IFilterComposerDataViewModel
        where TOption : struct
    {
        /// <summary>
        /// This member hides the base member with new. An implementer must also supply the
        /// object-typed FilterOptions, and callers get whichever version matches the reference type
        /// they hold.
        /// </summary>
        new IEnumerable<TOption> FilterOptions { get; set; }

        new TOption? CurrentFilterOption { get; set; }
    }
}
