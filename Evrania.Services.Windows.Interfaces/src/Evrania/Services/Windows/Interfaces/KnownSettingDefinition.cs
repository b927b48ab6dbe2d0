/*
 * Immutable description of one named setting: its value type, its default, optional min and max,
 * and an optional Group Policy class and registry path. Every constructor chain ends in the one
 * that checks the name and records typeof(T). The Group Policy constructors set their two members
 * after that. Nothing here checks that the default lies between min and max.
 */
using System;

namespace Evrania.Services.Windows.Interfaces.Data
{
    /// <summary>
    /// Known Setting definition is a meta object representing a valid setting in the system.
    /// <remarks>
    /// Type must be bool, int, long, TimeSpan or String (anything serializable for IPC).
    /// </remarks>
    /// <example>
    /// KnownSettingDefinition&lt;TimeSpan&gt;("OnlineInboxPingFrequency", TimeSpan.FromSeconds(15), TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(120))
    /// </example>
    /// </summary>
    public sealed class KnownSettingDefinition<T>
    {
        #region Properties

        public string Name { get; }

        public Type Type { get; }

        public T DefaultValue { get; }

        public T MinValue { get; }

        public T MaxValue { get; }

        public string GroupPolicyRegistryPath { get; }

        public GroupPolicyClassNames GroupPolicyClass { get; }

        #endregion

        /// <summary>
        /// Without bounds, MinValue and MaxValue are default(T), e.g. 0 for int or TimeSpan.Zero,
        /// which cannot be told apart from explicit zero bounds.
        /// </summary>
        public KnownSettingDefinition(string name, T defaultValue) : this(name, defaultValue, default(T), default(T))
        {
        }

        public KnownSettingDefinition(string name, T defaultValue, T minValue, T maxValue)
        {
            // Null, empty and blank names are all rejected with ArgumentNullException.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }

            this.Name = name;
            this.Type = typeof(T);
            this.DefaultValue = defaultValue;
            this.MinValue = minValue;
            this.MaxValue = maxValue;
        }

        /// <summary>
        /// The non-policy constructors leave GroupPolicyRegistryPath null and GroupPolicyClass at
        /// the enum's default.
        /// </summary>
        public KnownSettingDefinition(string name, T defaultValue, GroupPolicyClassNames gpoClass, string gpoRegistryPath)
            : this(name, defaultValue, default(T), default(T), gpoClass, gpoRegistryPath)
        {
        }

        public KnownSettingDefinition(
            string name,
            T defaultValue,
            T minValue,
            T maxValue,
            GroupPolicyClassNames gpoClass,
            string gpoRegistryPath)
            : this(name, defaultValue, minValue, maxValue)
        {
            GroupPolicyRegistryPath = gpoRegistryPath;
            GroupPolicyClass = gpoClass;
        }
    }
}
