// Stand-in for the mail client's Office core object model (Microsoft.Office.Core, office.dll): the command-bar
// and COM add-in interfaces the add-in calls. GUIDs and dispatch ids are those the first commit's embedded
// copies show (Evrania.Services.Outlook.Framework/src/Microsoft/Office/Core); the others are left out.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    /// <summary>Base of the Office dispatch objects.</summary>
    public interface _IMsoDispObj
    {
    }

    /// <summary>A control on a command bar.</summary>
    public interface CommandBarControl : _IMsoDispObj
    {
        /// <summary>Runs the control's action, as a click on it would.</summary>
        void Execute();
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    /// <summary>A command-bar button: its state and its Click event.</summary>
    public interface CommandBarButton : CommandBarControl
    {
        MsoButtonState State { get; set; }

        event _CommandBarButtonEvents_ClickEventHandler Click;
    }

    /// <summary>The command bars of a window.</summary>
    [Guid("000C0302-0000-0000-C000-000000000046")]
    [System.Reflection.DefaultMember("Item")]
    public interface _CommandBars : _IMsoDispObj, IEnumerable
    {
        /// <summary>Every argument is optional; a left-out one matches any control.</summary>
        [DispId(0x60020088)]
        CommandBarControl FindControl([Optional] object Type, [Optional] object Id, [Optional] object Tag, [Optional] object Visible);

        [DispId(0x60020120)]
        bool GetPressedMso(string idMso);

        /// <summary>Runs the built-in command with that id, as a click on it would.</summary>
        void ExecuteMso(string idMso);
    }

    /// <summary>The command bars of an explorer or inspector window.</summary>
    public interface CommandBars : _CommandBars
    {
    }

    /// <summary>An add-in the host has loaded.</summary>
    public interface COMAddIn
    {
        string ProgId { get; }
    }

    /// <summary>The host's add-ins; Item is 1-based.</summary>
    public interface COMAddIns : IEnumerable
    {
        int Count { get; }

        COMAddIn Item(object Index);
    }

    public enum MsoButtonState
    {
        msoButtonUp,
        msoButtonDown,
    }
}
