/*
 * Contract for the help service: it holds a help context and its data, maps a data container
 * category to an online help id, and opens the help view or a general help window. It must be
 * initialised before use and reports property changes.
 */
using CommonServiceLocator;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using Evrania.Services.Outlook.Extension.Help;
using System.Net.NetworkInformation;
using System.Windows;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
	public interface IHelpService : INotifyPropertyChanged, IDisposable, IRequireInitialisation
	{
		IHelpContext Context { get; }
		IHelpDataViewModel HelpData { get; set; }

		void SetContext(IHelpContext context);
		OnlineHelpAspectId GetHelpId(DataContainerCategoryNames category);

        Task ActivateContainerAsync();
        void OpenGeneralHelpWindow();
    }
}
