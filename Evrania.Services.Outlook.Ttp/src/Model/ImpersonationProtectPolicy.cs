namespace Evrania.Services.Outlook.Ttp.Model
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Defines the impersonation protect policy model.
    /// </summary>
    public class ImpersonationProtectPolicy
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the impersonation protect policy.
        /// </summary>
        public string Policy { get; set; }

        /// <summary>
        /// Enables the scanning of similar domain names.
        /// </summary>
        public bool SimilarDomain { get; set; }

        /// <summary>
        /// Enables the scanning of newly observed domains.
        /// </summary>
        public bool NewlyObservedDomain { get; set; }

        /// <summary>
        /// Enables the scanning of internal users usernames.
        /// </summary>
        public bool InternalUserName { get; set; }

        /// <summary>
        /// Enables the scanning to check if the replyto address matches the address in the sender address.
        /// </summary>
        public bool ReplyToAddressMismatch { get; set; }

        /// <summary>
        /// Enables the feature to re-check URLs within the message at the point of selection so that content changes to a web URL post message delivery can be identified before the user is allowed to access the URL.
        /// </summary>
        public bool TargetedThreatDictionary { get; set; }

        /// <summary>
        /// Enables the scanning of the built in Evrania threat dictionary.
        /// </summary>
        public bool EvraniaThreatDictionary { get; set; }

        /// <summary>
        /// Enables the scanning of a given user’s custom threat dictionary.
        /// </summary>
        public bool CustomThreatDictionary { get; set; }

        /// <summary>
        /// Gets or sets whether the external user banner should be shown
        /// </summary>
        public bool External { get; set; }

        /// <summary>
        /// Gets or sets whether the suspicious user banner should be shown
        /// </summary>
        public bool Suspicious { get; set; }

        /// <summary>
        /// Gets or sets an impersonation protect property value by name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The impersonation protect property value requested.</returns>
        public object this[string propertyName]
        {
            get
            {
                var type = typeof(ImpersonationProtectPolicy);
                // The getter looks up the exact public property name, case-sensitively. An unknown
                // name returns null, and bool values come back boxed.
                PropertyInfo propInfo = type.GetProperty(propertyName);
                if (propInfo != null)
                {

                    return propInfo.GetValue(this, null);
                }

                return null;
            }

            set
            {
                var type = typeof(ImpersonationProtectPolicy);
                // The setter strips spaces and ignores case, so "Similar Domain" and
                // "similardomain" both reach SimilarDomain. An unknown name or a null value
                // changes nothing and raises no error.
                PropertyInfo propInfo = type.GetProperty(propertyName.Replace(" ", string.Empty), BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                if (propInfo != null && value != null)
                {
                    // ChangeType converts the value to the property's type, so the string "true"
                    // becomes a bool. A value that cannot convert throws to the caller.
                    propInfo.SetValue(this, Convert.ChangeType(value, propInfo.PropertyType), null);
                }
            }
        }

        #endregion Public Properties
    }
}
