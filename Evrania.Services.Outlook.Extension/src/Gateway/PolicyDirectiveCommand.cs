namespace Evrania.Services.Outlook.Extension.Gateway
{
    /// <summary>
    /// Contains policy directive types.
    /// </summary>
    public enum PolicyDirectiveCommand
    {
        /// <summary>
        /// Instructs to add policy directive.
        /// </summary>
        Add,

        /// <summary>
        /// Instructs to remove policy directive.
        /// </summary>
        Remove,
    }
}
