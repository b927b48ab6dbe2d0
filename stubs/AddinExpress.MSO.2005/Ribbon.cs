// Stand-in for Add-in Express (AddinExpress.MSO): the ribbon components (tabs, groups, buttons, split buttons,
// menus, separators, labels, context menus and built-in command overrides). Each keeps the state the add-in
// sets and takes the handlers it subscribes; no host here works the ribbon, so none of its events is raised.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;

namespace AddinExpress.MSO
{
    /// <summary>The host windows whose ribbon shows a control.</summary>
    [Flags]
    public enum ADXRibbons
    {
        msrOutlookExplorer = 1,
        msrOutlookMailRead = 2,
        msrOutlookMailCompose = 4,
        ADXExplorer = msrOutlookExplorer,
        ADXMailRead = msrOutlookMailRead,
        ADXMailCompose = msrOutlookMailCompose,
    }

    public enum ADXRibbonXControlSize
    {
        Regular,
        Large,
    }

    /// <summary>The property the host asks for when it raises PropertyChanging.</summary>
    public enum ADXRibbonControlPropertyType
    {
        rcptVisible,
    }

    /// <summary>How a control added at run time is described to the host.</summary>
    public enum ADXParseMsoXmlTypeAs
    {
        adxParseControlAddInUI,
        ADXParseMsoXmlType_1_6,
    }

    /// <summary>Which built-in controls with the command's IdMso a command override takes over.</summary>
    public enum ADXRibbonCommandTarget
    {
        NonButtonControl,
    }

    /// <summary>The control the host reports an action on.</summary>
    public interface IRibbonControl
    {
        /// <summary>The host window (explorer or inspector) the control was used in.</summary>
        object Context { get; }
    }

    public class ADXCancelEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public class ADXRibbonPropertyChangingEventArgs : EventArgs
    {
        public ADXRibbonPropertyChangingEventArgs(ADXRibbonControlPropertyType propertyType, object value)
        {
            PropertyType = propertyType;
            Value = value;
        }

        public ADXRibbonControlPropertyType PropertyType { get; }

        /// <summary>The value the host will show; a handler may change it.</summary>
        public object Value { get; set; }
    }

    /// <summary>Raised when a dynamic menu opens: the handler adds the menu's items.</summary>
    public class ADXRibbonCreateMenuEventArgs : EventArgs
    {
        private readonly ADXRibbonMenu _menu;

        public ADXRibbonCreateMenuEventArgs(ADXRibbonMenu menu)
        {
            _menu = menu;
        }

        public void AddControl(ADXRibbonCustomControl control)
        {
            _menu.Controls.Add(control);
        }
    }

    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);

    public delegate void ADXRibbonCommand_EventHandler(object sender, IRibbonControl control, bool pressed, ADXCancelEventArgs e);

    public delegate void ADXRibbonCreateMenu_EventHandler(object sender, ADXRibbonCreateMenuEventArgs e);

    public delegate void ADXRibbonPropertyChanging_EventHandler(object sender, ADXRibbonPropertyChangingEventArgs e);

    /// <summary>The controls of a tab, group or menu, in order; adding a control makes this its Collection.</summary>
    public class ADXRibbonControlCollection : IEnumerable, IDisposable
    {
        private readonly List<ADXRibbonCustomControl> _controls = new List<ADXRibbonCustomControl>();

        public int Count => _controls.Count;

        public ADXRibbonCustomControl this[int index] => _controls[index];

        public void Add(ADXRibbonCustomControl control)
        {
            control.Collection = this;
            _controls.Add(control);
        }

        public IEnumerator GetEnumerator()
        {
            return _controls.GetEnumerator();
        }

        /// <summary>Disposes the controls and empties the collection.</summary>
        public void Dispose()
        {
            foreach (var control in _controls.ToArray())
            {
                control.Collection = null;
                control.Dispose();
            }
            _controls.Clear();
        }
    }

    /// <summary>The base of every ribbon component: the state the add-in sets and the host reads.</summary>
    public class ADXRibbonCustomControl : Component
    {
        private readonly ADXRibbonControlCollection _controls = new ADXRibbonControlCollection();

        public ADXRibbonCustomControl()
        {
            Visible = true;
            Enabled = true;
        }

        public ADXRibbonCustomControl(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public event ADXRibbonPropertyChanging_EventHandler PropertyChanging;

        public string Id { get; set; }

        public string IdMso { get; set; }

        public string Caption { get; set; }

        public string Description { get; set; }

        public string ScreenTip { get; set; }

        public string SuperTip { get; set; }

        public bool Visible { get; set; }

        public bool Enabled { get; set; }

        public object Tag { get; set; }

        public ADXRibbons Ribbons { get; set; }

        public string InsertAfterId { get; set; }

        public string InsertAfterIdMso { get; set; }

        public ADXParseMsoXmlTypeAs ParseMsoXmlTypeAs { get; set; }

        public Color ImageTransparentColor { get; set; }

        /// <summary>The child controls (of a tab, group, menu or context menu).</summary>
        public ADXRibbonControlCollection Controls => _controls;

        /// <summary>The collection this control was added to; null for a control added nowhere.</summary>
        public ADXRibbonControlCollection Collection { get; internal set; }

        /// <summary>
        /// Tells the host to ask for the control's properties again. The stand-in host reads them from the
        /// control each time it needs them, so nothing it holds goes stale.
        /// </summary>
        public void Invalidate()
        {
        }
    }

    public class ADXRibbonTab : ADXRibbonCustomControl
    {
        public ADXRibbonTab()
        {
        }

        public ADXRibbonTab(IContainer container)
            : base(container)
        {
        }

        /// <summary>The contextual tab set the tab belongs to (e.g. "TabSetSearch").</summary>
        public string Context { get; set; }

        /// <summary>Whether this tab is the one shown (the last one activated).</summary>
        public bool IsActive { get; private set; }

        /// <summary>Selects this tab; the other tabs of the module are no longer the active one.</summary>
        public void Activate()
        {
            if (Container != null)
            {
                foreach (var component in Container.Components)
                {
                    if (component is ADXRibbonTab tab)
                    {
                        tab.IsActive = false;
                    }
                }
            }
            IsActive = true;
        }
    }

    public class ADXRibbonGroup : ADXRibbonCustomControl
    {
        public ADXRibbonGroup()
        {
        }

        public ADXRibbonGroup(IContainer container)
            : base(container)
        {
        }
    }

    public class ADXRibbonButton : ADXRibbonCustomControl
    {
        public ADXRibbonButton()
        {
        }

        public ADXRibbonButton(IContainer container)
            : base(container)
        {
        }

        public event ADXRibbonOnAction_EventHandler OnClick;

        public bool ToggleButton { get; set; }

        public bool Pressed { get; set; }

        public Image Glyph { get; set; }

        public ADXRibbonXControlSize Size { get; set; }
    }

    public class ADXRibbonSplitButton : ADXRibbonCustomControl
    {
        public ADXRibbonSplitButton()
        {
        }

        public ADXRibbonSplitButton(IContainer container)
            : base(container)
        {
        }

        public event ADXRibbonOnAction_EventHandler OnClick;

        public Image Glyph { get; set; }

        public ADXRibbonXControlSize Size { get; set; }
    }

    public class ADXRibbonMenu : ADXRibbonCustomControl
    {
        public ADXRibbonMenu()
        {
        }

        public ADXRibbonMenu(IContainer container)
            : base(container)
        {
        }

        public event ADXRibbonCreateMenu_EventHandler OnCreate;

        /// <summary>A dynamic menu raises OnCreate each time it opens, so its items can be added then.</summary>
        public bool Dynamic { get; set; }

        public Image Glyph { get; set; }

        public ADXRibbonXControlSize Size { get; set; }
    }

    public class ADXRibbonMenuSeparator : ADXRibbonCustomControl
    {
        public ADXRibbonMenuSeparator()
        {
        }

        public ADXRibbonMenuSeparator(IContainer container)
            : base(container)
        {
        }
    }

    public class ADXRibbonLabel : ADXRibbonCustomControl
    {
        public ADXRibbonLabel()
        {
        }

        public ADXRibbonLabel(IContainer container)
            : base(container)
        {
        }
    }

    /// <summary>The add-in's items on the host's built-in context menus named in ContextMenuNames.</summary>
    public class ADXRibbonContextMenu : ADXRibbonCustomControl
    {
        public ADXRibbonContextMenu()
        {
        }

        public ADXRibbonContextMenu(IContainer container)
            : base(container)
        {
        }

        public StringCollection ContextMenuNames { get; } = new StringCollection();
    }

    /// <summary>Takes over the built-in control with the IdMso: OnAction runs first and may cancel the built-in action.</summary>
    public class ADXRibbonCommand : ADXRibbonCustomControl
    {
        public ADXRibbonCommand()
        {
        }

        public ADXRibbonCommand(IContainer container)
            : base(container)
        {
        }

        public event ADXRibbonCommand_EventHandler OnAction;

        public ADXRibbonCommandTarget ActionTarget { get; set; }
    }
}
