namespace Evrania.Mapi.Utils
{
    /// <summary>
    /// The numeric values are passed to the native library unchanged as uint.
    /// </summary>
    public enum FormOption
    {
        
        eDefault = 0,

        eLocal = 1,

        ePersonal = 2,

        eFolder = 3
    }
}
