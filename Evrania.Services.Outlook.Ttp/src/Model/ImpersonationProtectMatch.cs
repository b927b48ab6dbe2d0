namespace Evrania.Services.Outlook.Ttp.Model
{
    /// <summary>
    /// Defines the impersonation match model.
    /// </summary>
    public class ImpersonationProtectMatch
    {
        #region Public Properties

        /// <summary>
        /// Gets the impersonation protect match type.
        /// </summary>
        public ImpersonationProtectMatchType MatchType { get; }

        /// <summary>
        /// Gets the impersonation protect match type description.
        /// </summary>
        public string MatchTypeDescription
        {
            get
            {
                // Each known match type maps to a fixed display label. Any other value, including
                // a number cast to the enum, gets "Unsupported".
                switch (MatchType)
                {
                    case ImpersonationProtectMatchType.CustomThreatDictionary:
                        return "Custom Threat Dictionary";

                    case ImpersonationProtectMatchType.External:
                        return "External";

                    case ImpersonationProtectMatchType.InternalUserName:
                        return "Internal Username";

                    case ImpersonationProtectMatchType.EvraniaThreatDictionary:
                        return "Evrania Threat Dictionary";

                    case ImpersonationProtectMatchType.NewlyObservedDomain:
                        return "Newly Observed Domain";

                    case ImpersonationProtectMatchType.SimilarDomain:
                        return "Similar Domain";

                    default:
                        return "Unsupported";
                }
            }
        }

        /// <summary>
        /// Gets the match details.
        /// </summary>
        public string Details { get; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImpersonationProtectMatch"/> class.
        /// </summary>
        public ImpersonationProtectMatch()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImpersonationProtectMatch"/> class with the specified impersonation protect match type and details.
        /// </summary>
        /// <param name="impersonationProtectMatchType">The impersonation protect match type.</param>
        /// <param name="details">The match details.</param>
        public ImpersonationProtectMatch(ImpersonationProtectMatchType impersonationProtectMatchType, string details)
        {
            // Both properties are get-only, so this is the only place they are set. The
            // parameterless constructor leaves MatchType at the enum's default value and Details
            // null.
            MatchType = impersonationProtectMatchType;
            Details = details;
        }

        #endregion Constructors
    }
}
