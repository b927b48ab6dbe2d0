/*
 * Starts the WinForms app: sets visual styles and text rendering, initializes FormConstants with
 * an empty collection, then runs MainForm until it closes.
 */
using System;
using System.Windows.Forms;
using System.Collections.Specialized;
using Evrania.Services.Outlook.Forms.Common;

namespace MSW_Customization_Tool
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			FormConstants.Initialize(new NameValueCollection());
			Application.Run(new MainForm());
		}
	}
}
