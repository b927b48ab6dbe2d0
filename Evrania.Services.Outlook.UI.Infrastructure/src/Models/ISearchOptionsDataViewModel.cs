/*
 * Declares the search options presenter. It holds a time period choice with from and to dates,
 * from and to address composers, a subject, keywords, an attachment type, and a name for saving
 * the query. Commands run the search, close it, and drive a save flow with request, save and
 * cancel steps. It exposes PropertyChanged and, as a presenter, has a composer parent.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface ISearchOptionsDataViewModel : INotifyPropertyChanged, IPresenterDataViewModel
    {
        #region Public Properties

        SearchOptionsStateNames State { get; set; }

        // Time period
        Array TimePeriods { get; }

        QueryTimePeriodType ActiveTimePeriod { get; set; }

        /// <summary>
        /// DateFrom and DateTo are non-nullable DateTime values, so they cannot use null to mean no
        /// date.
        /// </summary>
        DateTime DateFrom { get; set; }

        DateTime DateTo { get; set; }

        // Participant(s): From
        IContactComposerDataViewModel AddressFrom { get; set; }

        // Participant(s): To
        IContactComposerDataViewModel AddressTo { get; set; }

        // Subject
        string Subject { get; set; }

        // Keyword(s)
        string Keywords { get; set; }

        // Attachments
        Array Attachments { get; }

        MuseAttachmentType ActiveAttachment { get; set; }

        // Save Query
        string Name { get; set; }

        // Commands
        ICommand ExecuteCommand { get; set; }

        ICommand CloseCommand { get; set; }

        // Save Query
        ICommand RequestSaveCommand { get; set; }

        ICommand SaveCommand { get; set; }

        ICommand CancelSaveCommand { get; set; }
        #endregion
    }
}
