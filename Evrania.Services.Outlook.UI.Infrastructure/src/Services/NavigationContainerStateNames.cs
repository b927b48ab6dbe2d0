namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    /// <summary>
    /// The two layouts of the navigation container, switched by ChangeContainerState.
    /// </summary>
    public enum NavigationContainerStateNames
    {
        Expanded,
        Compacted,
        // The name 013's navigation view model uses for the compacted layout.
        Collapsed = Compacted
    }
}
