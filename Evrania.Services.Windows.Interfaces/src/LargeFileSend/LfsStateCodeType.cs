namespace Evrania.Services.Windows.Interfaces.Data.LargeFileSend
{
    /// <summary>
    /// None is 0 and is the default value, meaning no error.
    /// </summary>
    public enum LfsStateCodeType
    {
        /// <summary>
        /// Default state indicating there are no error codes.
        /// </summary>
        None,
        /// <summary>
        /// Can be used for while we are in discussions to use this as a hard constraint on queuing.
        /// </summary>
        NoRecipients,
        /// <summary>
        /// Associated with <see cref="System.Threading.ThreadAbortException" />.
        /// </summary>
        ThreadAbortException,
        /// <summary>
        /// System.Net.HttpWebException account for any HTTP errors such as 403s/401s/400s etc.  This generally indicates we know the server but we can't continue.
        /// </summary>
        CommunicationError,
        /// <summary>
        /// Something bad happened and we don't know what it is as our uploader would need to support understanding an arbitrary exception.
        /// </summary>
        Exception,
        // Names the callers in the other parts use.
        ChunkCommunicationError,
        ChunkGeneralError,
        SoapClientError
    }
}
