/*
 * Lets the user pick a save path through a save-file dialog that starts in a given folder or in
 * the Personal folder, returning null on cancel. When the caller is not on an STA thread whose
 * context scheduler matches UiScheduler.UiTaskScheduler, the dialog is run through
 * UiScheduler.UiExecute instead.
 */
using System;
using System.Windows.Forms;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.WindowsApi;

namespace Evrania.Services.Outlook.Extension.Views
{
	public class FileOperationsView : IFileFolderOperationsView
	{
		public string ChooseTargetPath(string fileName, string initialDirectory)
		{
			SaveFileDialog dialog = new SaveFileDialog
			{
				FileName = fileName,
				Filter = "All Files (*.*)|*.*"
			};
			// Only null triggers the fallback; an empty string is passed to the dialog unchanged.
			if (initialDirectory == null)
			{
				dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			}
			else
			{
				dialog.InitialDirectory = initialDirectory;
			}
			string result = string.Empty;
			// Short-circuit order matters: the scheduler comparison is only evaluated on STA
			// threads. The result written inside the lambda is read only after UiExecute returns.
			if (System.Threading.Thread.CurrentThread.GetApartmentState() != System.Threading.ApartmentState.STA || System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext() != UiScheduler.UiTaskScheduler)
			{
				UiScheduler.UiExecute(() => UpdateSaveFilePath(dialog, out result), this, true, int.MaxValue);
				return result;
			}

			UpdateSaveFilePath(dialog, out result);
			return result;
		}

		private static void UpdateSaveFilePath(SaveFileDialog dialog, out string result)
		{
			// A cancelled or closed dialog yields null, which ChooseTargetPath passes straight
			// back.
			result = DialogResult.OK == dialog.ShowDialog() ? dialog.FileName : null;
		}
	}
}
