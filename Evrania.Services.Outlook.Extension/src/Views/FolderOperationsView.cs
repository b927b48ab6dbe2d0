/*
 * Asks the user to pick a folder through a folder-browser dialog. The dialog starts at the given
 * directory, or at the user's Personal folder when none is given, and the chosen path is returned
 * on OK and null otherwise.
 */
using System;
using System.Windows.Forms;

namespace Evrania.Services.Outlook.Extension.Views
{
	public class FolderOperationsView : IFileFolderOperationsView
	{
		public string ChooseTargetPath(string fileName, string initialDirectory)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog
				{ SelectedPath = initialDirectory ?? Environment.GetFolderPath(Environment.SpecialFolder.Personal) };
			string target = string.Empty;

			System.Threading.ApartmentState at = System.Threading.Thread.CurrentThread.GetApartmentState();
			// The dialog needs an STA thread. From any other thread it is shown synchronously
			// through UiScheduler, so the caller still receives the result.
			if (at != System.Threading.ApartmentState.STA)
			{
				UiScheduler.UiExecuteSync(delegate
				{
					target = DialogResult.OK == dialog.ShowDialog() ? dialog.SelectedPath : null;
				});
			}
			else
			{
				target = DialogResult.OK == dialog.ShowDialog() ? dialog.SelectedPath : null;
			}

			return target;
		}
	}
}
