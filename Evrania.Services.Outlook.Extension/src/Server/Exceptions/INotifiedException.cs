namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// An error that carries its own texts for the alert shown to the user and for the status line.
    /// </summary>
    public interface INotifiedException
    {
        string AlertMessage { get; }

        string StatusMessage { get; }
    }
}
