// Stand-in for Add-in Express (AddinExpress.MSO): the command-bar components (a context menu of the host, its
// popups and buttons) for hosts without a ribbon context menu. They keep the state and the event handlers the
// add-in sets; no host here builds the menu or clicks its buttons.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace AddinExpress.MSO
{
    public enum ADXMsoButtonStyle
    {
        adxMsoButtonCaption,
        adxMsoButtonIconAndCaption,
    }

    public delegate void ADXClick_EventHandler(object sender);

    /// <summary>The controls of a command bar or popup, in order.</summary>
    public class ADXCommandBarControls : IEnumerable
    {
        private readonly List<ADXCommandBarControl> _controls = new List<ADXCommandBarControl>();

        public void Add(ADXCommandBarControl control)
        {
            _controls.Add(control);
        }

        public IEnumerator GetEnumerator()
        {
            return _controls.GetEnumerator();
        }
    }

    /// <summary>The base of the command-bar controls: the state the add-in sets.</summary>
    public class ADXCommandBarControl : Component
    {
        public ADXCommandBarControl()
        {
            Visible = true;
        }

        public ADXCommandBarControl(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public string Caption { get; set; }

        public string TooltipText { get; set; }

        public string ControlTag { get; set; }

        public bool Temporary { get; set; }

        public int UpdateCounter { get; set; }

        public bool Visible { get; set; }

        public bool BeginGroup { get; set; }
    }

    public class ADXCommandBarButton : ADXCommandBarControl
    {
        public ADXCommandBarButton()
        {
        }

        public ADXCommandBarButton(IContainer container)
            : base(container)
        {
        }

        public event ADXClick_EventHandler Click;

        public ADXMsoButtonStyle Style { get; set; }
    }

    public class ADXCommandBarPopup : ADXCommandBarControl
    {
        public ADXCommandBarPopup()
        {
        }

        public ADXCommandBarPopup(IContainer container)
            : base(container)
        {
        }

        public ADXCommandBarControls Controls { get; } = new ADXCommandBarControls();
    }

    /// <summary>The add-in's controls on a built-in context menu of the host (named by CommandBarName).</summary>
    public class ADXContextMenu : Component
    {
        public ADXContextMenu()
        {
        }

        public ADXContextMenu(IContainer container)
        {
            container.Add(this);
        }

        public event EventHandler BeforeAddControls;

        public string CommandBarName { get; set; }

        public string CommandBarTag { get; set; }

        public ADXCommandBarControls Controls { get; } = new ADXCommandBarControls();

        public ADXOfficeHostApp SupportedApp { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        public bool Temporary { get; set; }

        public int UpdateCounter { get; set; }
    }
}
