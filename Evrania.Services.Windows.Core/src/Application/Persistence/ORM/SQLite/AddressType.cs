namespace Evrania.Services.Windows.Core.Application.Persistence.ORM.SQLite
{
    /// <summary>
    /// The Type column of the message/recipient link tables: which recipient list an address is on
    /// (the values SqlitePersistence writes as 0, 1 and 2).
    /// </summary>
    internal enum AddressType
    {
        To = 0,
        Cc = 1,
        Bcc = 2
    }
}
