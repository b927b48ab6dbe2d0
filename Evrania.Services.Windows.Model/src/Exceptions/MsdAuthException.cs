using System;

namespace Evrania.Services.Windows.Model.Exceptions
{
    /// <summary>
    /// Base of the sign-in failures the service reports to the add-in as authentication faults.
    /// </summary>
    public class MsdAuthException : Exception
    {
        public MsdAuthException(string message) : base(message)
        {
        }
    }
}
