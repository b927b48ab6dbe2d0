// Stand-in for Add-in Express (AddinExpress.MSO): the mail client's application events as one component. When
// the module connects to the host application it subscribes to the application, its explorers and inspectors,
// and raises ItemSend, NewMailEx, Quit, NewInspector, Inspector{Activate,Deactivate,Close}, ExplorerActivate
// and ExplorerSelectionChange to the add-in's handlers (through the module, so OnError sees their exceptions).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Office.Interop.Outlook;

namespace AddinExpress.MSO
{
    public class ADXOlItemSendEventArgs : EventArgs
    {
        public ADXOlItemSendEventArgs(object item)
        {
            Item = item;
        }

        /// <summary>The item being sent (a MailItem).</summary>
        public object Item { get; }

        /// <summary>Set by a handler to stop the send.</summary>
        public bool Cancel { get; set; }
    }

    public delegate void ADXOlItemSend_EventHandler(object sender, ADXOlItemSendEventArgs e);

    public delegate void ADXOlInspector_EventHandler(object sender, object inspector, string folderName);

    public delegate void ADXOlExplorer_EventHandler(object sender, object explorer);

    public delegate void ADXOlNewMailEx_EventHandler(object sender, string entryIdCollection);

    public class ADXOutlookAppEvents : Component, IADXHostComponent
    {
        private readonly List<System.Action> _unhook = new List<System.Action>();
        private ADXAddinModule _module;

        public ADXOutlookAppEvents()
        {
            HandleEvents = new HandledOutlookEvents(false, false);
        }

        public ADXOutlookAppEvents(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public event ADXOlItemSend_EventHandler ItemSend;

        public event ADXOlNewMailEx_EventHandler NewMailEx;

        public event ADXEvents_EventHandler Quit;

        public event ADXOlInspector_EventHandler NewInspector;

        public event ADXOlInspector_EventHandler InspectorActivate;

        public event ADXOlInspector_EventHandler InspectorDeactivate;

        public event ADXOlInspector_EventHandler InspectorClose;

        public event ADXOlExplorer_EventHandler ExplorerActivate;

        public event ADXOlExplorer_EventHandler ExplorerSelectionChange;

        /// <summary>Which of the host's optional event sources (sync objects, reminders) are listened to.</summary>
        public HandledOutlookEvents HandleEvents { get; set; }

        public class HandledOutlookEvents
        {
            public HandledOutlookEvents(bool syncObjects, bool reminders)
            {
                SyncObjects = syncObjects;
                Reminders = reminders;
            }

            public bool SyncObjects { get; }

            public bool Reminders { get; }
        }

        void IADXHostComponent.ConnectTo(ADXAddinModule module, object hostApplication)
        {
            _module = module;
            if (!(hostApplication is Application application))
            {
                return;
            }

            ApplicationEvents_ItemSendEventHandler itemSend = (object item, ref bool cancel) =>
            {
                var args = new ADXOlItemSendEventArgs(item) { Cancel = cancel };
                Deliver(() => ItemSend?.Invoke(this, args));
                cancel = args.Cancel;
            };
            ApplicationEvents_NewMailExEventHandler newMailEx = entryIds => Deliver(() => NewMailEx?.Invoke(this, entryIds));
            ApplicationEvents_QuitEventHandler quit = () => Deliver(() => Quit?.Invoke(this, EventArgs.Empty));
            application.ItemSend += itemSend;
            application.NewMailEx += newMailEx;
            application.Quit += quit;
            _unhook.Add(() =>
            {
                application.ItemSend -= itemSend;
                application.NewMailEx -= newMailEx;
                application.Quit -= quit;
            });

            var inspectors = application.Inspectors;
            InspectorsEvents_NewInspectorEventHandler newInspector = inspector =>
            {
                Hook(inspector);
                Deliver(() => NewInspector?.Invoke(this, inspector, FolderNameOf(inspector)));
            };
            inspectors.NewInspector += newInspector;
            _unhook.Add(() => inspectors.NewInspector -= newInspector);

            var explorers = application.Explorers;
            foreach (Explorer explorer in explorers)
            {
                Hook(explorer);
            }
            ExplorersEvents_NewExplorerEventHandler newExplorer = Hook;
            explorers.NewExplorer += newExplorer;
            _unhook.Add(() => explorers.NewExplorer -= newExplorer);
        }

        void IADXHostComponent.Disconnect()
        {
            foreach (var unhook in _unhook)
            {
                unhook();
            }
            _unhook.Clear();
            _module = null;
        }

        private void Hook(Inspector inspector)
        {
            var events = (InspectorEvents)inspector;
            InspectorEvents_ActivateEventHandler activate = () => Deliver(() => InspectorActivate?.Invoke(this, inspector, FolderNameOf(inspector)));
            InspectorEvents_DeactivateEventHandler deactivate = () => Deliver(() => InspectorDeactivate?.Invoke(this, inspector, FolderNameOf(inspector)));
            InspectorEvents_CloseEventHandler close = null;
            close = () =>
            {
                Deliver(() => InspectorClose?.Invoke(this, inspector, FolderNameOf(inspector)));
                events.Activate -= activate;
                events.Deactivate -= deactivate;
                events.Close -= close;
            };
            events.Activate += activate;
            events.Deactivate += deactivate;
            events.Close += close;
            _unhook.Add(() =>
            {
                events.Activate -= activate;
                events.Deactivate -= deactivate;
                events.Close -= close;
            });
        }

        private void Hook(Explorer explorer)
        {
            var events = (ExplorerEvents)explorer;
            ExplorerEvents_ActivateEventHandler activate = () => Deliver(() => ExplorerActivate?.Invoke(this, explorer));
            ExplorerEvents_SelectionChangeEventHandler selectionChange = () => Deliver(() => ExplorerSelectionChange?.Invoke(this, explorer));
            events.Activate += activate;
            events.SelectionChange += selectionChange;
            _unhook.Add(() =>
            {
                events.Activate -= activate;
                events.SelectionChange -= selectionChange;
            });
        }

        /// <summary>The name of the folder holding the inspector's item; empty when it has none.</summary>
        private static string FolderNameOf(Inspector inspector)
        {
            object item = inspector.CurrentItem;
            object folder = (item as _MailItem)?.Parent;
            return (folder as MAPIFolder)?.Name ?? string.Empty;
        }

        private void Deliver(System.Action handler)
        {
            if (_module != null)
            {
                _module.Deliver(handler);
            }
            else
            {
                handler();
            }
        }
    }
}
