namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum BodyType
    {
        PlainText,
        Html,
        Best,
        Rfc822
    }
}
