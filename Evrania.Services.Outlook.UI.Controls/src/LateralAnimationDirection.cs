namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Side from which the results of a <see cref="TreeFilter"/> slide in.
    /// </summary>
    public enum LateralAnimationDirection
    {
        FromLeft,

        FromRight
    }
}
