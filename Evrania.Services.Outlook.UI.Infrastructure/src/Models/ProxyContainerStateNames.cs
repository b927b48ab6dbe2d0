/*
 * Steps of loading, editing and saving proxy settings, with a second set of names mapped onto the
 * same values.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public enum ProxyContainerStateNames
    {
        Unknow,
        NoData,
        Loading,
        Loaded,
        Editing,
        Saving,
        Saved,
        Invalid,
        // The names 026's proxy settings view model uses.
        Default = Unknow,
        ProxyWaitingOnLoad = NoData,
        ProxyLoading = Loading,
        ProxyFinishedLoading = Loaded,
        ProxyReadyToChange = Editing,
        /// <summary>
        /// ProxyWaitingOnSave shares Invalid's value, so the two cannot be told apart at runtime.
        /// </summary>
        ProxyWaitingOnSave = Invalid,
        ProxySaving = Saving,
        ProxyFinishedSaving = Saved
    }
}
