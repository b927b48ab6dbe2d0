namespace Evrania.Services.Windows.CloudClient.Api.DataContract
{
    /// <summary>
    /// Wire names of the members the cloud API's reply envelopes and TTP payloads share.
    /// </summary>
    public static class DataContractParameters
    {
        public const string ParameterCode = "code";
        public const string ParameterMessage = "message";
        public const string ParameterRetryable = "retryable";
        public const string ParameterErrors = "errors";
        public const string ParameterKey = "key";
        public const string ParameterStatus = "status";
        public const string ParameterData = "data";
        public const string ParameterId = "id";
        public const string ParameterSuccess = "success";
        public const string ParameterUrl = "url";
        public const string ParameterSafeUrl = "safeUrl";
    }
}
