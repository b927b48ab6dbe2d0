/*
 * Installs this program as a Windows service, starting from the defaults that InitializeComponent
 * sets in the designer part: the NetworkService account, automatic start and the service name
 * "msdsrv". Handlers hooked up in the constructor then override those defaults from the installer
 * context parameters, just before install and just before uninstall. An optional ServiceName
 * parameter lets several copies be installed side by side, and the same parameter must be given
 * again at uninstall.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Evrania.Services.Windows.Host
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : System.Configuration.Install.Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
            // Both handlers read Context, so they must run as install events rather than in the
            // constructor.
            BeforeInstall += new InstallEventHandler(ProjectInstaller_BeforeInstall);
            BeforeUninstall += new InstallEventHandler(ProjectInstaller_BeforeUninstall);
            Console.WriteLine();
        }

        private void ProjectInstaller_BeforeInstall(object sender, InstallEventArgs e)
        {
            // A missing or unrecognised Account value matches no case and keeps the designer
            // default, NetworkService.
            switch (Context.Parameters["Account"])
            {
                case "LocalService":
                    serviceProcessInstaller.Account = ServiceAccount.LocalService;
                    break;
                case "LocalSystem":
                    serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
                    break;
                case "NetworkService":
                    serviceProcessInstaller.Account = ServiceAccount.NetworkService;
                    break;
                case "User":
                    serviceProcessInstaller.Account = ServiceAccount.User;
                    // Only the User account carries credentials, taken from the UserName and
                    // Password parameters.
                    serviceProcessInstaller.Username = Context.Parameters["UserName"];
                    serviceProcessInstaller.Password = Context.Parameters["Password"];
                    break;
            }
            // This adds a delay to the Automatic start type set in the designer; it does not
            // change the start type itself.
            serviceInstaller.DelayedAutoStart = true;
            if (!String.IsNullOrEmpty(Context.Parameters["ServiceName"]))
            {
                serviceInstaller.ServiceName = Context.Parameters["ServiceName"];
            }
        }

        private void ProjectInstaller_BeforeUninstall(object sender, InstallEventArgs e)
        {
            // Without this, uninstall targets the designer name "msdsrv" and not a custom name
            // given at install.
            if (!String.IsNullOrEmpty(Context.Parameters["ServiceName"]))
            {
                serviceInstaller.ServiceName = Context.Parameters["ServiceName"];
            }
        }
    }
}
