// Stand-in for the mail client itself (Microsoft.Office.Interop.Outlook): a plain in-memory application for the
// example host and the tests. It holds one session with a default store and its default folders, the open
// explorer and inspector windows and the installed add-ins, and raises the application's events: ItemSend when
// an item is sent (a handler may cancel), NewMailEx when the host delivers mail, Quit when the host shuts down.
// The host's part is the public methods not on the Application interface (OpenExplorer, Display, ReceiveMail,
// Shutdown, COMAddIns.Add).
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook.InMemory
{
    public class OutlookApplication : Application
    {
        private readonly OutlookExplorers _explorers;
        private readonly OutlookInspectors _inspectors;
        private readonly Dictionary<object, OutlookInspector> _hidden = new Dictionary<object, OutlookInspector>();
        private object _activeWindow;
        private OutlookExplorer _activeExplorer;

        public OutlookApplication(string version = "16.0.0.0")
        {
            Version = version;
            _explorers = new OutlookExplorers();
            _inspectors = new OutlookInspectors();
            AddIns = new OutlookCOMAddIns();
            Session = new OutlookNameSpace(this);
        }

        public event ApplicationEvents_ItemSendEventHandler ItemSend;

        public event ApplicationEvents_NewMailExEventHandler NewMailEx;

        public event ApplicationEvents_QuitEventHandler Quit;

        public NameSpace Session { get; }

        public string Version { get; }

        public Explorers Explorers => _explorers;

        public Inspectors Inspectors => _inspectors;

        public COMAddIns COMAddIns => AddIns;

        /// <summary>The add-ins the host reports as installed (host side: Add).</summary>
        public OutlookCOMAddIns AddIns { get; }

        /// <summary>The explorer activated last (the first one opened until another is activated); null when none is open.</summary>
        public Explorer ActiveExplorer()
        {
            return _activeExplorer ?? _explorers.Last;
        }

        /// <summary>The inspector activated last, while it is open; null otherwise.</summary>
        public Inspector ActiveInspector()
        {
            return _activeWindow as Inspector;
        }

        /// <summary>The window (explorer or inspector) activated last.</summary>
        public dynamic ActiveWindow()
        {
            return _activeWindow ?? ActiveExplorer();
        }

        public dynamic CreateItem(OlItemType ItemType)
        {
            return new OutlookMailItem(this);
        }

        /// <summary>Host's part: opens a main window on the folder (the Inbox when none is given); raises NewExplorer.</summary>
        public OutlookExplorer OpenExplorer(MAPIFolder folder = null)
        {
            var explorer = new OutlookExplorer(this, folder ?? Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox));
            _explorers.Open(explorer);
            return explorer;
        }

        /// <summary>
        /// Host's part: shows the item in an item window (the one already showing it, if any). A new window raises
        /// NewInspector; the window is then activated.
        /// </summary>
        public OutlookInspector Display(object item)
        {
            var inspector = InspectorFor(item);
            if (_inspectors.Showing(item) == null)
            {
                _hidden.Remove(item);
                _inspectors.Open(inspector);
            }
            inspector.RaiseActivate();
            return inspector;
        }

        /// <summary>The window showing the item, else the item's window that is not shown yet (made once).</summary>
        internal OutlookInspector InspectorFor(object item)
        {
            var inspector = _inspectors.Showing(item);
            if (inspector == null && !_hidden.TryGetValue(item, out inspector))
            {
                inspector = new OutlookInspector(this, item);
                _hidden[item] = inspector;
            }
            return inspector;
        }

        /// <summary>
        /// Host's part: mail arrives. The item is marked received (now, sent, unread) and stored in the Inbox;
        /// NewMailEx then carries its entry id.
        /// </summary>
        public void ReceiveMail(OutlookMailItem mail)
        {
            mail.Receive((OutlookFolder)Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox));
            NewMailEx?.Invoke(mail.EntryID);
        }

        /// <summary>Host's part: the application closes; raises Quit.</summary>
        public void Shutdown()
        {
            Quit?.Invoke();
        }

        /// <summary>Asks the ItemSend handlers; true when none cancelled the send.</summary>
        internal bool RaiseItemSend(object item)
        {
            var cancel = false;
            ItemSend?.Invoke(item, ref cancel);
            return !cancel;
        }

        internal void Activated(object window)
        {
            _activeWindow = window;
            if (window is OutlookExplorer explorer)
            {
                _activeExplorer = explorer;
            }
        }

        internal void Closed(OutlookInspector inspector)
        {
            _inspectors.Close(inspector);
            _hidden.Remove(inspector.Item);
            if (_activeWindow == inspector)
            {
                _activeWindow = null;
            }
        }
    }

    public class OutlookExplorers : Explorers
    {
        private readonly List<OutlookExplorer> _explorers = new List<OutlookExplorer>();

        public event ExplorersEvents_NewExplorerEventHandler NewExplorer;

        internal OutlookExplorer Last => _explorers.Count > 0 ? _explorers[_explorers.Count - 1] : null;

        internal void Open(OutlookExplorer explorer)
        {
            _explorers.Add(explorer);
            NewExplorer?.Invoke(explorer);
        }

        public IEnumerator GetEnumerator()
        {
            return _explorers.GetEnumerator();
        }
    }

    public class OutlookInspectors : Inspectors
    {
        private readonly List<OutlookInspector> _inspectors = new List<OutlookInspector>();

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        public int Count => _inspectors.Count;

        public Inspector this[object Index] => _inspectors[Convert.ToInt32(Index) - 1];

        internal OutlookInspector Showing(object item)
        {
            return _inspectors.Find(i => ReferenceEquals(i.Item, item));
        }

        internal void Open(OutlookInspector inspector)
        {
            _inspectors.Add(inspector);
            NewInspector?.Invoke(inspector);
        }

        internal void Close(OutlookInspector inspector)
        {
            _inspectors.Remove(inspector);
        }

        public IEnumerator GetEnumerator()
        {
            return _inspectors.GetEnumerator();
        }
    }

    /// <summary>A main window: its folder, its selection, its built-in commands.</summary>
    public class OutlookExplorer : Explorer
    {
        private readonly OutlookApplication _application;
        private readonly OutlookCommandBars _commandBars = new OutlookCommandBars();
        private OutlookSelection _selection = new OutlookSelection(new object[0]);

        internal OutlookExplorer(OutlookApplication application, MAPIFolder folder)
        {
            _application = application;
            CurrentFolder = folder;
        }

        public event ExplorerEvents_ActivateEventHandler Activate;

        public event ExplorerEvents_SelectionChangeEventHandler SelectionChange;

        public MAPIFolder CurrentFolder { get; set; }

        public Selection Selection => _selection;

        public CommandBars CommandBars => _commandBars;

        /// <summary>Host's part: the user brings the window to the front; raises Activate.</summary>
        public void RaiseActivate()
        {
            _application.Activated(this);
            Activate?.Invoke();
        }

        /// <summary>Host's part: the user selects the items; raises SelectionChange.</summary>
        public void Select(params object[] items)
        {
            _selection = new OutlookSelection(items);
            SelectionChange?.Invoke();
        }
    }

    public class OutlookSelection : Selection
    {
        private readonly object[] _items;

        internal OutlookSelection(object[] items)
        {
            _items = items;
        }

        public int Count => _items.Length;

        public dynamic this[object Index] => _items[Convert.ToInt32(Index) - 1];

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    /// <summary>An item window: the item it shows, its editor (HTML here; no Word editor) and its bounds.</summary>
    public class OutlookInspector : Inspector
    {
        private readonly OutlookApplication _application;

        internal OutlookInspector(OutlookApplication application, object item)
        {
            _application = application;
            Item = item;
            Width = 800;
            Height = 600;
        }

        public event InspectorEvents_ActivateEventHandler Activate;

        public event InspectorEvents_DeactivateEventHandler Deactivate;

        public event InspectorEvents_CloseEventHandler Close;

        public dynamic CurrentItem => Item;

        internal object Item { get; }

        public OlEditorType EditorType => OlEditorType.olEditorHTML;

        public dynamic WordEditor => null;

        public dynamic HTMLEditor => null;

        public bool IsWordMail()
        {
            return false;
        }

        public int Left { get; set; }

        public int Top { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>Closes the window (saving the item first with olSave); raises Close.</summary>
        void _Inspector.Close(OlInspectorClose SaveMode)
        {
            if (SaveMode == OlInspectorClose.olSave && Item is OutlookMailItem mail)
            {
                mail.Save();
            }
            _application.Closed(this);
            Close?.Invoke();
        }

        /// <summary>Host's part: the user brings the window to the front; raises Activate.</summary>
        public void RaiseActivate()
        {
            _application.Activated(this);
            Activate?.Invoke();
        }
    }

    /// <summary>A window's built-in commands: toggle commands keep their pressed state, ExecuteMso flips it.</summary>
    public class OutlookCommandBars : CommandBars
    {
        private readonly HashSet<string> _pressed = new HashSet<string>();

        /// <summary>Finds a legacy command-bar control; the stand-in has no legacy command bars, so none is found.</summary>
        public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible)
        {
            return null;
        }

        public bool GetPressedMso(string idMso)
        {
            return _pressed.Contains(idMso);
        }

        public void ExecuteMso(string idMso)
        {
            if (!_pressed.Remove(idMso))
            {
                _pressed.Add(idMso);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new object[0].GetEnumerator();
        }
    }

    public class OutlookCOMAddIns : COMAddIns
    {
        private readonly List<OutlookCOMAddIn> _addIns = new List<OutlookCOMAddIn>();

        public int Count => _addIns.Count;

        public COMAddIn Item(object Index)
        {
            return _addIns[Convert.ToInt32(Index) - 1];
        }

        /// <summary>Host's part: an add-in with that ProgId is installed.</summary>
        public void Add(string progId)
        {
            _addIns.Add(new OutlookCOMAddIn(progId));
        }

        public IEnumerator GetEnumerator()
        {
            return _addIns.GetEnumerator();
        }
    }

    public class OutlookCOMAddIn : COMAddIn
    {
        internal OutlookCOMAddIn(string progId)
        {
            ProgId = progId;
        }

        public string ProgId { get; }
    }
}
