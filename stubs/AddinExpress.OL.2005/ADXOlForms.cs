// Stand-in for Add-in Express for Outlook (AddinExpress.OL): form regions. The forms manager holds the add-in's
// collection items; each item creates, for an explorer or inspector window it is applied to, an instance of
// its form class (a WinForms ADXOlForm), after asking the manager's ADXBeforeFormInstanceCreate handlers, and
// keeps one form per window. No host here switches folders, so ADXFolderSwitch isn't raised.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using AddinExpress.MSO;

namespace AddinExpress.OL
{
    public enum ADXOlExplorerLayout
    {
        adxExplorerTop,
        adxExplorerRight,
        adxExplorerInformationBar,
    }

    public enum ADXOlInspectorLayout
    {
        adxInspectorTop,
        adxInspectorRight,
    }

    public enum ADXOlExplorerItemTypes
    {
        adxExplorerMail,
        adxExplorerAllSupportedItems,
    }

    public enum ADXOlInspectorItemTypes
    {
        adxInspectorMessage,
    }

    public enum ADXOlSplitterBehavior
    {
        adxSplitterHoldProportion,
    }

    public enum ADXOlCachingStrategy
    {
        adxPerItemCashing,
    }

    public enum ADXRegionBorderStyle
    {
        adxRegionBorderNone,
    }

    public enum ADXRegionState
    {
        Hidden,
    }

    public enum ADXOlExplorerAllowedDropRegions
    {
        adxRegionReadingRight,
    }

    /// <summary>Raised before a collection item creates its form for a window; Cancel stops the creation.</summary>
    public class BeforeFormInstanceCreateEventArgs : EventArgs
    {
        public BeforeFormInstanceCreateEventArgs(ADXOlFormsCollectionItem item, object explorerObj, object inspectorObj)
        {
            Item = item;
            ExplorerObj = explorerObj;
            InspectorObj = inspectorObj;
        }

        public ADXOlFormsCollectionItem Item { get; }

        public object ExplorerObj { get; }

        public object InspectorObj { get; }

        public bool Cancel { get; set; }
    }

    public class ADXOlFormsManager : Component
    {
        public ADXOlFormsManager()
        {
            Items = new ADXOlFormsCollection(this);
        }

        public ADXOlFormsManager(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public delegate void BeforeFormInstanceCreate_EventHandler(object sender, BeforeFormInstanceCreateEventArgs args);

        public event BeforeFormInstanceCreate_EventHandler ADXBeforeFormInstanceCreate;

        public ADXOlFormsCollection Items { get; }

        /// <summary>The add-in module whose assembly holds the form classes.</summary>
        internal ADXAddinModule Owner { get; private set; }

        public void SetOwner(ADXAddinModule owner)
        {
            Owner = owner;
        }

        /// <summary>Asks the handlers whether the item's form may be created for the window.</summary>
        internal bool MayCreate(ADXOlFormsCollectionItem item, object window)
        {
            var isInspector = window is Microsoft.Office.Interop.Outlook.Inspector;
            var args = new BeforeFormInstanceCreateEventArgs(item, isInspector ? null : window, isInspector ? window : null);
            ADXBeforeFormInstanceCreate?.Invoke(this, args);
            return !args.Cancel;
        }

        /// <summary>Finds a form class by its full name: in the owner's assembly first, then in every loaded one.</summary>
        internal Type FindFormType(string formClassName)
        {
            var type = Owner?.GetType().Assembly.GetType(formClassName, false, true);
            if (type != null)
            {
                return type;
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(formClassName, false, true);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }
    }

    public class ADXOlFormsCollection : IEnumerable
    {
        private readonly ADXOlFormsManager _manager;
        private readonly List<ADXOlFormsCollectionItem> _items = new List<ADXOlFormsCollectionItem>();

        internal ADXOlFormsCollection(ADXOlFormsManager manager)
        {
            _manager = manager;
        }

        public int Count => _items.Count;

        public ADXOlFormsCollectionItem this[int index] => _items[index];

        public void Add(ADXOlFormsCollectionItem item)
        {
            item.Manager = _manager;
            _items.Add(item);
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    /// <summary>One form region: where and for which items its form shows, and the forms made for each window.</summary>
    public class ADXOlFormsCollectionItem : Component
    {
        private readonly Dictionary<object, ADXOlForm> _forms = new Dictionary<object, ADXOlForm>();
        private ADXOlForm _currentForm;

        public ADXOlFormsCollectionItem()
        {
            Enabled = true;
        }

        public ADXOlFormsCollectionItem(IContainer container)
            : this()
        {
            container.Add(this);
        }

        internal ADXOlFormsManager Manager { get; set; }

        public string FormClassName { get; set; }

        /// <summary>A disabled item creates no forms.</summary>
        public bool Enabled { get; set; }

        public ADXOlExplorerLayout ExplorerLayout { get; set; }

        public ADXOlInspectorLayout InspectorLayout { get; set; }

        public ADXOlExplorerItemTypes ExplorerItemTypes { get; set; }

        public ADXOlInspectorItemTypes InspectorItemTypes { get; set; }

        public string ExplorerMessageClass { get; set; }

        public string InspectorMessageClass { get; set; }

        public ADXOlSplitterBehavior Splitter { get; set; }

        public ADXOlCachingStrategy Cached { get; set; }

        public ADXRegionBorderStyle RegionBorder { get; set; }

        public ADXRegionState DefaultRegionState { get; set; }

        public ADXOlExplorerAllowedDropRegions ExplorerAllowedDropRegions { get; set; }

        public bool IsMinimizedStateAllowed { get; set; }

        public bool IsHiddenStateAllowed { get; set; }

        public bool RestoreFromMinimizedState { get; set; }

        public bool AlwaysShowHeader { get; set; }

        public bool CloseButton { get; set; }

        public bool IsDragDropAllowed { get; set; }

        /// <summary>
        /// Creates the item's form for the explorer or inspector window when it has none yet, the item is
        /// enabled and no ADXBeforeFormInstanceCreate handler cancels; the form then is the item's current one.
        /// </summary>
        public void ApplyTo(object explorerOrInspector)
        {
            if (explorerOrInspector == null || !Enabled || _forms.ContainsKey(explorerOrInspector))
            {
                return;
            }
            if (Manager != null && !Manager.MayCreate(this, explorerOrInspector))
            {
                return;
            }
            var type = Manager?.FindFormType(FormClassName) ?? Type.GetType(FormClassName, false, true);
            if (type == null)
            {
                throw new InvalidOperationException("Form class not found: " + FormClassName);
            }
            var form = (ADXOlForm)Activator.CreateInstance(type);
            form.Attach(this, explorerOrInspector);
            _forms[explorerOrInspector] = form;
            _currentForm = form;
        }

        /// <summary>The item's form for the window; null when none was created for it.</summary>
        public ADXOlForm GetForm(object explorerOrInspector)
        {
            if (explorerOrInspector != null && _forms.TryGetValue(explorerOrInspector, out var form))
            {
                return form;
            }
            return null;
        }

        /// <summary>The form the item created or showed last; null when there is none.</summary>
        public ADXOlForm GetCurrentForm()
        {
            return _currentForm;
        }

        internal void Shown(ADXOlForm form)
        {
            _currentForm = form;
        }

        internal void Closed(ADXOlForm form)
        {
            _forms.Remove(form.Window);
            if (_currentForm == form)
            {
                _currentForm = null;
            }
        }
    }

    /// <summary>A form region: a WinForms form shown in an explorer or inspector window.</summary>
    public class ADXOlForm : Form
    {
        private bool _active;

        public delegate void ADXBeforeFormShow_EventHandler();

        public delegate void ADXFolderSwitch_EventHandler(object sender, ADXFolderSwitchEventArgs args);

        /// <summary>Raised before the form becomes visible.</summary>
        public event ADXBeforeFormShow_EventHandler ADXBeforeFormShow;

        /// <summary>Raised when the user switches the explorer to another folder.</summary>
        public event ADXFolderSwitch_EventHandler ADXFolderSwitch;

        public class ADXFolderSwitchEventArgs : EventArgs
        {
        }

        /// <summary>The collection item that made the form.</summary>
        internal ADXOlFormsCollectionItem Item { get; private set; }

        /// <summary>The explorer or inspector window the form is in.</summary>
        internal object Window { get; private set; }

        /// <summary>The inspector window the form is in; null in an explorer.</summary>
        public object InspectorObj => Window as Microsoft.Office.Interop.Outlook.Inspector;

        /// <summary>Whether the form has the focus.</summary>
        public bool Active => _active;

        /// <summary>The window handle dialogs of the region are owned by: the form is its own window here.</summary>
        public IntPtr CurrentOutlookWindowHandle => IsHandleCreated ? Handle : IntPtr.Zero;

        internal void Attach(ADXOlFormsCollectionItem item, object window)
        {
            Item = item;
            Window = window;
        }

        protected override void SetVisibleCore(bool value)
        {
            if (value && !Visible)
            {
                ADXBeforeFormShow?.Invoke();
                Item?.Shown(this);
            }
            base.SetVisibleCore(value);
        }

        protected override void OnActivated(EventArgs e)
        {
            _active = true;
            base.OnActivated(e);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            _active = false;
            base.OnDeactivate(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Item?.Closed(this);
            }
            base.Dispose(disposing);
        }
    }
}
