namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// The continuity toggle as the UI shows it: whether it is visible (the capability is on), enabled (the service
    /// supports it and is not starting) and active (the session runs in continuity).
    /// </summary>
    public class ContinuityState
    {
        public bool IsActive { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsVisible { get; set; }
    }
}
