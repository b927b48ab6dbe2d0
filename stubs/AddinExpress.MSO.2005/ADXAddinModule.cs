// Stand-in for Add-in Express (AddinExpress.MSO): the add-in module, the component a mail-client add-in derives
// from. It keeps the host application and profile it is connected to, holds the add-in's components in its
// container and raises the module events. The host's part (what the mail client and the add-in loader do
// internally) is the public Connect / StartupComplete / Disconnect methods: a host creates the module, calls
// Connect(application, profileName), then StartupComplete(), and at the end Disconnect().
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Win32;

namespace AddinExpress.MSO
{
    /// <summary>The hosts an add-in can load into.</summary>
    [Flags]
    public enum ADXOfficeHostApp
    {
        ohaOutlook = 1,
    }

    /// <summary>The colour scheme of the host's windows (the add-in reads the scheme from the host's settings).</summary>
    public enum OfficeColorScheme
    {
    }

    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);

    public delegate void ADXError_EventHandler(ADXErrorEventArgs e);

    public delegate void OfficeColorSchemeChanged_EventHandler(object sender, OfficeColorScheme theme);

    /// <summary>An exception raised in an add-in's handler; Handled stops the module's own report.</summary>
    public class ADXErrorEventArgs : EventArgs
    {
        public ADXErrorEventArgs(Exception error)
        {
            ADXError = error;
        }

        public Exception ADXError { get; }

        public bool Handled { get; set; }
    }

    public class ADXAddinModule : Component
    {
        private const string AddinsKey = @"Software\Microsoft\Office\Outlook\Addins\";

        private object _hostApplication;
        private string _outlookProfileName;

        public event ADXEvents_EventHandler AddinInitialize;

        public event ADXEvents_EventHandler AddinStartupComplete;

        public event ADXEvents_EventHandler AddinBeginShutdown;

        public event OfficeColorSchemeChanged_EventHandler OfficeColorSchemeChanged;

        public event ADXError_EventHandler OnError;

        public string AddinName { get; set; }

        public string Description { get; set; }

        public bool HandleShortcuts { get; set; }

        public bool RegisterForAllUsers { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        /// <summary>The host's application object (an Outlook Application); null until connected.</summary>
        public object HostApplication => _hostApplication;

        /// <summary>The name of the mail profile the host runs with.</summary>
        public string OutlookProfileName => _outlookProfileName;

        /// <summary>The container holding the module's components (ribbons, menus, events, forms managers).</summary>
        public virtual IContainer GetContainer()
        {
            return Container;
        }

        /// <summary>
        /// Registers the add-in type with the host: writes its load behaviour and name under the host's add-ins
        /// key of the current user, named by the type's ProgId.
        /// </summary>
        public static void ADXRegister(Type t)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(AddinsKey + ProgIdOf(t)))
            {
                key.SetValue("FriendlyName", t.Name);
                key.SetValue("LoadBehavior", 3);
            }
        }

        /// <summary>Removes what ADXRegister wrote.</summary>
        public static void ADXUnregister(Type t)
        {
            Registry.CurrentUser.DeleteSubKeyTree(AddinsKey + ProgIdOf(t), false);
        }

        private static string ProgIdOf(Type t)
        {
            var attributes = t.GetCustomAttributes(typeof(System.Runtime.InteropServices.ProgIdAttribute), false);
            return attributes.Length > 0 ? ((System.Runtime.InteropServices.ProgIdAttribute)attributes[0]).Value : t.FullName;
        }

        /// <summary>
        /// Host's part: the host loads the add-in into a running application. Keeps the application and profile,
        /// connects the module's components to the application (ADXOutlookAppEvents starts delivering its
        /// events), then raises AddinInitialize.
        /// </summary>
        public void Connect(object hostApplication, string outlookProfileName)
        {
            _hostApplication = hostApplication;
            _outlookProfileName = outlookProfileName;
            foreach (var component in Components())
            {
                component.ConnectTo(this, hostApplication);
            }
            Raise(AddinInitialize);
        }

        /// <summary>Host's part: the host has finished starting; raises AddinStartupComplete.</summary>
        public void StartupComplete()
        {
            Raise(AddinStartupComplete);
        }

        /// <summary>
        /// Host's part: the host unloads the add-in. Disconnects the components from the application and forgets it.
        /// </summary>
        public void Disconnect()
        {
            foreach (var component in Components())
            {
                component.Disconnect();
            }
            _hostApplication = null;
        }

        /// <summary>
        /// Runs an add-in handler as the module does for every event it delivers: an exception is offered to
        /// OnError; when no handler marks it handled, it goes on to the caller.
        /// </summary>
        internal void Deliver(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception ex)
            {
                var args = new ADXErrorEventArgs(new ADXExternalException(ex));
                OnError?.Invoke(args);
                if (!args.Handled)
                {
                    throw;
                }
            }
        }

        private void Raise(ADXEvents_EventHandler handler)
        {
            if (handler != null)
            {
                Deliver(() => handler(this, EventArgs.Empty));
            }
        }

        private IEnumerable<IADXHostComponent> Components()
        {
            var container = GetContainer();
            if (container == null)
            {
                yield break;
            }
            var components = new IComponent[container.Components.Count];
            container.Components.CopyTo(components, 0);
            foreach (var component in components)
            {
                if (component is IADXHostComponent hostComponent)
                {
                    yield return hostComponent;
                }
            }
        }
    }

    /// <summary>The exception OnError carries: the handler's exception is its InnerException.</summary>
    public class ADXExternalException : Exception
    {
        public ADXExternalException(Exception inner)
            : base(inner.Message, inner)
        {
        }
    }

    /// <summary>A module component that follows the module's connection to the host application.</summary>
    public interface IADXHostComponent
    {
        void ConnectTo(ADXAddinModule module, object hostApplication);

        void Disconnect();
    }
}
