namespace Evrania.Services.Outlook.UI.Infrastructure
{
    #region Enumerations

    #region NavigationEventSource

    /// <summary>
    /// Where a navigation request came from: the side menu's sections, the UI itself, the mail client's ribbon,
    /// inspector or add-in, the tray menu, an alert, a search or a quick action. Analytics and the menu state read it.
    /// </summary>
    public enum NavigationEventSource
    {
        Ui,
        User,
        Primary,
        Secondary,
        Execute,
        Search,
        QuickAction,
        External,
        InspectorExternal,
        Outlook,
        AddinRequest,
        AddinRibbon,
        TaskTrayContextMenu,
        AuthenticationErrorAlert,
        OnHoldItemsAlert,
        UpdateAvailableAlert
    }

    #endregion

    #endregion
}
