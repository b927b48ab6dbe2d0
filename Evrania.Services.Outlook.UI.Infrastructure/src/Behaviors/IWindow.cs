/*
 * Abstracts a top-level window to the members a dialog needs: settable content, owner and style,
 * Show and Close, and a Closed event.
 */
using System;
using System.Windows;

namespace Evrania.Services.Outlook.UI.Infrastructure.Behaviors
{
    #region Interfaces

    #region public interface IWindow

    public interface IWindow
    {
        #region Events

        event EventHandler Closed;

        #endregion

        #region Properties

        object Content { get; set; }
        /// <summary>
        /// Typed object, so each implementation decides which owners it accepts.
        /// </summary>
        object Owner { get; set; }
        Style Style { get; set; }

        #endregion

        #region Methods

        void Show();
        void Close();

        #endregion
    }

    #endregion

    #endregion
}
