using System;
using System.IO;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Threading;
using Microsoft.Win32;
using System.Diagnostics;
using System.Security.Principal;
using Evrania.Logging;
using Evrania.Services.Windows.Common;

namespace Evrania.Services.Windows.Client
{
	/// <summary>
	/// Bootstraps Outlook services.
	/// </summary>
	internal static class OutlookServiceAspect
	{
		#region Constants
		/// <summary>
		/// Name of global service in Service Control Manager
		/// </summary>
		private const string LegacyGlobalServiceName = "msw";
		private const string GlobalServiceName = "msdsrv";

		/// <summary>
		/// Name of desktop service in Service Control Manager (this constant is identical to the one above, though might be different later)
		/// </summary>
		private const string DesktopServiceName = "msddsk";

		/// <summary>
		/// Per-machine Run key under HKLM, read for the desktop helper path.
		/// </summary>
		private const string DesktopServiceRegKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
		
		private const string DesktopServiceRegValue = "MSD.Desktop";

		/// <summary>
		/// Fixed wait after the desktop process goes input-idle, before callers try to connect.
		/// </summary>
		private static readonly TimeSpan DesktopProcessHeatUp = TimeSpan.FromSeconds(5);

		private static readonly ILog _log = LogFactory.GetLogger(nameof(OutlookServiceAspect));
		#endregion

		public static void StartServices()
		{
			bool isGlobal = IsGlobalService;
			if (_log.IsDebugEnabled) _log.Debug("is global service: {0}", isGlobal);

			if (isGlobal)
			{
				StartGlobalService();
			}
			else
			{
				try
				{

					StartDesktopService();
				}
				catch (InvalidOperationException)
				{
					// Startup error is common in initial startup, retry once will typically work
					_log.Info("Trying one more time to launch desktop service, as the previous launch failed.");
					// Retried only once; a second InvalidOperationException reaches the caller.
					StartDesktopService();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether current installation is Global.
		/// </summary>
		/// <value><c>true</c> if global; otherwise, <c>false</c>.</value>
		private static bool IsGlobalService
		{
			get
			{
				// Either service name counts as a machine-wide install, even if it is stopped.
				return ServiceController.GetServices().Any(s => s.ServiceName == GlobalServiceName || s.ServiceName == LegacyGlobalServiceName);
			}
		}

		/// <summary>
		/// Attempts to starts the service locally
		/// On fail - throws TimeoutException | InvalidOperationException
		/// </summary>
		private static void StartGlobalService()
		{
			// Search for the new Global service, if we find the legacy one and it's off that's fine becasue we might onoy have qa and only that.
			ServiceController service = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == GlobalServiceName);
			if (service == null)
			{
				service = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == LegacyGlobalServiceName);
			}
			if (service == null)
			{
				throw new InvalidOperationException("global or legacy service not found on this machine");
			}

			// Only a stopped service is started; services in pending states are left as they are.
			if (service.Status == ServiceControllerStatus.Stopped)
			{
				if (_log.IsDebugEnabled) _log.Debug("starting service...");
				service.Start();
				try
				{
					service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
				}
				catch (System.ServiceProcess.TimeoutException)
				{
					throw new System.ServiceProcess.TimeoutException("could start service in reasonable time");
				}
			}
		}


		private static string DesktopServicePath
		{
			get
			{
				string servicePath = null;

				using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
				{
					using (var key = hklm.OpenSubKey(DesktopServiceRegKey))
					{
						if (key != null)
						{
							servicePath = (string)key.GetValue(DesktopServiceRegValue, "");

							if (!string.IsNullOrEmpty(servicePath))
							{
								// Strips surrounding quotes and backslashes, so a quoted path such
								// as "C:\x\a.exe" becomes C:\x\a.exe.
								servicePath = servicePath.Trim('"', '\\');
							}
						}
					}
				}

				return servicePath;
			}
		}

		private static string GetProcessOwner(string processName)
		{
			// Escapes backslashes and quotes so the name stays a single WQL string literal.
			string escapedName = (processName ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"");
			string query = "Select * from Win32_Process Where Name = \"" + escapedName + "\"";
			ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
			ManagementObjectCollection processList = searcher.Get();

			foreach (ManagementObject obj in processList)
			{
				object[] argList = { string.Empty, string.Empty };
				int returnVal = Convert.ToInt32(obj.InvokeMethod("GetOwner", argList));
				// GetOwner returns 0 on success; the first process with a readable owner decides
				// the result.
				if (returnVal == 0)
				{
					// return DOMAIN\user
					string owner = argList[1] + "\\" + argList[0];
					if (_log.IsDebugEnabled) _log.Debug("process owner: {0}", owner);

					return owner;
				}
			}

			return null;
		}

		private static bool IsDesktopProcessRunning
		{
			get
			{
				string currentUser = WindowsIdentity.GetCurrent().Name;
				if (_log.IsDebugEnabled) _log.Debug("my identity: {0}", currentUser);

				Process[] processes = Process.GetProcessesByName(DesktopServiceName);
				foreach (Process process in processes)
				{
					if (process.ProcessName == DesktopServiceName)
					{
						// Looks up owners by image name, so the owner returned may belong to
						// another process with the same name.
						var owner = GetProcessOwner(process.ProcessName + ".exe");
						if (_log.IsDebugEnabled) _log.Debug("running process name: {0}, process owner: {1}", process.ProcessName, owner);
						if (string.Compare(owner, currentUser, StringComparison.InvariantCultureIgnoreCase) == 0)
						{
							// correct process has been found
							return true;
						}
					}
				}

				return false;
			}
		}

		private static void StartDesktopService()
		{
			if (IsDesktopProcessRunning)
			{
				if (_log.IsDebugEnabled) _log.Debug("desktop process already running");

				// since the service isn't interested in this result it does not need to wait for full startup
				// just continue normally
			}
			else
			{
				string path = DesktopServicePath;

				// check if the file exists (do not throw up dialog boxes, etc.):
				if (string.IsNullOrEmpty(path))
				{
					if (_log.IsWarnEnabled) _log.Warn("path to desktop service not found");
				}
				// File.Exists is false for a null or empty path, so a missing registry value also
				// clears path.
				if (!File.Exists(path))
				{
					if (_log.IsWarnEnabled) _log.Warn("desktop service not found at " + path);
					path = null;
				}

				if (path != null)
				{
					if (_log.IsDebugEnabled) _log.Debug("starting desktop process from " + path);
					try
					{
						var process = Process.Start(path);
						if (_log.IsDebugEnabled) _log.Debug("waiting for an input handle...");
						try
						{
							// Throws InvalidOperationException when the process has no graphical
							// interface, which triggers the retry in StartServices.
							process.WaitForInputIdle();
						}
						catch (InvalidOperationException exc)
						{
							_log.Debug("waiting on input handle failed, exception: ", exc);
							throw;
						}
					}
					catch (Exception exc)
					{
						if (_log.IsDebugEnabled) _log.Debug("desktop process did not start, exception: ", exc);
						throw;
					}

					// Wait while process heats up
					if (_log.IsDebugEnabled) _log.Debug("waiting {0} for desktop process to heat up...", DesktopProcessHeatUp);
					Thread.Sleep(DesktopProcessHeatUp);

					if (_log.IsDebugEnabled) _log.Debug("process started");
				}
			}
		}
	}
}
