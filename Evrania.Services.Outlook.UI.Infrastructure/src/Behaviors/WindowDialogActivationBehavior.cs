/*
 * Supplies a WPF Window-backed IWindow by overriding CreateWindow; WindowWrapper forwards every
 * IWindow member to the one Window it creates.
 */
using System;
using System.Windows;

namespace Evrania.Services.Outlook.UI.Infrastructure.Behaviors
{
    public class WindowDialogActivationBehavior : DialogActivationBehavior
    {
        /// <summary>
        /// Each call builds a new wrapper and so a new Window; none is reused.
        /// </summary>
        protected override IWindow CreateWindow()
        {
            return new WindowWrapper();
        }
    }

    public class WindowWrapper : IWindow
    {
        private readonly Window window;

        public WindowWrapper()
        {
            // A WPF Window must be created on an STA thread, so constructing the wrapper elsewhere
            // throws.
            this.window = new Window();
        }

        public event EventHandler Closed
        {
            // Handlers attach to the Window itself, so the sender they receive is the Window, not
            // this wrapper.
            add { this.window.Closed += value; }
            remove { this.window.Closed -= value; }
        }

        public object Content
        {
            get { return this.window.Content; }
            set { this.window.Content = value; }
        }

        public object Owner
        {
            get { return this.window.Owner; }
            // The as cast turns any non-Window value into null, clearing the owner instead of
            // throwing.
            set { this.window.Owner = value as Window; }
        }

        public Style Style
        {
            get { return this.window.Style; }
            set { this.window.Style = value; }
        }

        public void Show()
        {
            this.window.Show();
        }

        public void Close()
        {
            this.window.Close();
        }
    }
}
