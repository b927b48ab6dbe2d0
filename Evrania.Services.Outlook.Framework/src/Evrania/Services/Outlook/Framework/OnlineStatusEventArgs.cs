/*
 * Event data carrying an online flag and an optional Windows power mode, which is null unless the
 * caller supplies one.
 */
using System;
using Microsoft.Win32;

namespace Evrania.Services.Outlook.Framework
{
    public class OnlineStatusEventArgs : EventArgs
    {
        public Boolean IsOnline { get; private set; }
        public PowerModes? PowerMode { get; private set; }

        public OnlineStatusEventArgs(Boolean isOnline, PowerModes? powerMode = null)
        {
            IsOnline = isOnline;
            PowerMode = powerMode;
        }
    }
}
