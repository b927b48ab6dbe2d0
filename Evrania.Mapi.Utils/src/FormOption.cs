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

        eFolder = 3,

        /// <summary>
        /// The option the form server installer (023) passes; no value of its own is known, so it
        /// leaves the choice of form registry to the library, as eDefault does.
        /// </summary>
        FORM_SERVER_OPTION_LENIENT = eDefault
    }
}
