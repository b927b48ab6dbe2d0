namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Carries the serialized API binding of the server that answered an authentication request.
    /// The parameterless constructor leaves ApiBinding null.
    /// </summary>
    public class McAuthServiceResponse : IMcAuthServiceResponse
    {

        /// <summary>
        /// Get or set the API binding of the the server that sent a response 
        /// to an authentication request.
        /// </summary>
        public string ApiBinding { get; set; }

        public McAuthServiceResponse(){}
        public McAuthServiceResponse(string serializedApiBinding)
        {
            ApiBinding = serializedApiBinding;
        }
    }
}
