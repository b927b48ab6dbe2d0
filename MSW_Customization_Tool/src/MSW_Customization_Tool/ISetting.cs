/*
 * Declares the service account choice and the contract for one configurable setting. A setting has
 * a name, a base value and an optional override, each readable as an object and as text, plus
 * display strings for showing them.
 */
using System.Diagnostics.CodeAnalysis;

namespace MSW_Customization_Tool {
    public enum AccountType
    {
        /// <summary>
        /// Use Network Service account for service.
        /// </summary>
        Network_Service,

        /// <summary>
        /// Use a custom service account.
        /// </summary>
        Custom
    }

    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "Don't care, and don't compare.")]
    public interface ISetting
    {
        string Name { get; }

        /// <summary>
        /// The suppressed rule flags exceptions thrown from property getters, so reading these
        /// display strings may throw.
        /// </summary>
        string DisplayValue      { [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")] get; }
        string BaseDisplayValue  { [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")] get; }

        bool   HasBaseValue   { get; }
        object BaseValueObj   { get; set; }
        string BaseText       { get; set; }

        /// <summary>
        /// There are two separate override flags; the change file viewer tests HasOverride for most
        /// settings but IsOverride for the ignore-local-settings entry.
        /// </summary>
        bool   IsOverride  { get; }
        bool   HasOverride { get; }

        object OverrideValue  { get; set; }
        string OverrideText   { get; set; }
    }
}
