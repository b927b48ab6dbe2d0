/*
 * Declares an empty SettingsModule class in the settings namespace; it has no members, so it
 * carries no behavior of its own.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Modules.Settings.Views.Proxy;
using Evrania.Services.Outlook.UI.Modules.Settings.Views.LookAndFeel;

namespace Evrania.Services.Outlook.UI.Modules.Settings
{
    public class SettingsModule
    {

    }
}
