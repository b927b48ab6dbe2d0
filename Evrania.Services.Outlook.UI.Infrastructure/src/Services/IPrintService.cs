/*
 * Declares a print preview service as a check-then-run pair over the same item and parent WPF
 * Window, plus a settable IsPreviewing flag.
 */
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using System;
using System.Windows;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface IPrintService : IDisposable
    {
        Boolean CanExecutePrintPreview(IDataItemViewModel dataContext, Window parentWindow);
        void ExecutePrintPreview(IDataItemViewModel dataContext, Window parentWindow);
        Boolean IsPreviewing { get; set; }
    }
}
