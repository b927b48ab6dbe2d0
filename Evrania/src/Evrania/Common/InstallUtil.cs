/*
 * Installs or uninstalls a service assembly through ManagedInstallerClass.InstallHelper. Each
 * method first checks that the path is non-null and names an existing file, then builds a
 * command-line style argument array for the helper.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.IO;

namespace Evrania.Common
{
	public static class InstallUtil
	{
		public static void InstallService(string assemblyPath, System.ServiceProcess.ServiceAccount? accountType=null,
			string username=null, string password=null)
		{
			if (assemblyPath == null)
				throw new ArgumentNullException("assemblyPath");
			if (!File.Exists(assemblyPath))
				throw new ArgumentException("assembly does not exist", "assemblyPath");

			var argList = new List<string>();
			// With no account type, no /Account switch is passed. User name and password are
			// required only for the User account type, and an empty string counts as missing.
			if (accountType != null)
			{
				argList.Add("/Account=" + accountType.Value.ToString());
				if (accountType.Value == System.ServiceProcess.ServiceAccount.User)
				{
					if (string.IsNullOrEmpty(username))
						throw new ArgumentNullException("username");
					if (string.IsNullOrEmpty(password))
						throw new ArgumentNullException("password");

					argList.Add("/UserName=" + username);
					argList.Add("/Password=" + password);
				}
			}
			argList.Add("/i");
			argList.Add(assemblyPath);
			ManagedInstallerClass.InstallHelper(argList.ToArray());
		}

		public static void UninstallService(string assemblyPath)
		{
			if (assemblyPath == null)
				throw new ArgumentNullException("assemblyPath");
			if (!File.Exists(assemblyPath))
				throw new ArgumentException("assembly does not exist", "assemblyPath");

			ManagedInstallerClass.InstallHelper(new List<string> { "/u", assemblyPath }.ToArray());
		}
	}
}
