namespace Evrania.Services.Outlook.UI.Infrastructure
{
    /// <summary>
    /// State that a sliding panel's view model must expose. All three flags can be set.
    /// </summary>
    public interface ISlidingPanelViewModel
    {
        #region Properties

        bool IsModalWhenOpen { get; set; }
        bool IsOpen { get; set; }
        bool IsPinned { get; set; }

        #endregion
    }
}
