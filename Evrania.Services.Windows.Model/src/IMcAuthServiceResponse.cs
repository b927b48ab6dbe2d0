namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Base properties for any class between the Logic and Data layers
    /// </summary>
    public interface IMcAuthServiceResponse
    {
        /// <summary>
        /// Binding value carried from an auth response to later calls; IMcAuthService.Logout takes
        /// a binding string.
        /// </summary>
        string ApiBinding { get; set; }
    }
}
