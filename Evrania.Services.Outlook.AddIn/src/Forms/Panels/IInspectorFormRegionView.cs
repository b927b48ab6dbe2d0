using Evrania.Services.Outlook.Extension.Views;

namespace Evrania.Services.Outlook.AddIn.Forms.Panels
{
    /// <summary>
    /// The form region of a mail window that shows the status parts its mode holds.
    /// </summary>
    public interface IInspectorFormRegionView
    {
        InspectorRegionMode Mode { get; set; }
    }
}
