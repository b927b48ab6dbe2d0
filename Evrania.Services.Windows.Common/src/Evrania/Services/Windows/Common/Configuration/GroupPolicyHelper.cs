using System;
using System.Collections.Specialized;
using System.Security.AccessControl;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Win32;

namespace Evrania.Services.Windows.Common.Configuration
{
    /// <summary>
    /// Provides helper methods for reading configuration values from Group Policy registry entries,
    /// with support for both secure and unsecured access.
    /// </summary>
    /// <remarks>
    /// Use this class to retrieve configuration values set via group policy in either user or machine context.
    /// Values can optionally be processed by an encryption/decryption provider when accessing secured settings.
    /// This class is thread-safe and designed for integration with Windows registry-based group policy infrastructure.
    /// </remarks>
    public static class GroupPolicyHelper
    {
        /// <summary>
        /// Represents the static identifier for the default registry value or key name.
        /// </summary>
        private const string DefaultRegKey = "";

        /// <summary>
        /// Internal method for reading a group policy-backed registry setting.
        /// Attempts to read a value associated with the specified <paramref name="regKeyName"/>
        /// under the given user or machine-level group policy registry path. Applies encryption or decryption
        /// via <paramref name="encryptionProvider"/> if provided.
        /// </summary>
        /// <param name="gpoClass">The class of group policy to read from (User or Machine).</param>
        /// <param name="regPath">The registry path under HKLM or HKCU, depending on class.</param>
        /// <param name="regKeyName">The registry value name to read.</param>
        /// <param name="encryptionProvider">Optional provider to encrypt/decrypt the value before returning.</param>
        /// <param name="ignoreDefaultKey">If true, does not require the default value of the key to be 1.</param>
        /// <returns>The resolved string value, or <c>null</c> if input is invalid or registry value is absent.</returns>
        private static string ReadInternal(
            GroupPolicyClassNames gpoClass,
            string regPath,
            string regKeyName,
            Func<string, string> encryptionProvider,
            bool ignoreDefaultKey)
        {
            // A null, empty or whitespace path returns null without touching the registry.
            if (string.IsNullOrWhiteSpace(regPath))
            {
                return null;
            }

            string value = null;
            // RegistryView.Default follows the process bitness, so a 32-bit process on a 64-bit
            // system reads the redirected view of HKLM.
            using (RegistryKey hive = RegistryKey.OpenBaseKey((gpoClass == GroupPolicyClassNames.Machine)
                    ? RegistryHive.LocalMachine
                    : RegistryHive.CurrentUser, RegistryView.Default))
            using (RegistryKey key = hive.OpenSubKey(
                regPath,
                RegistryKeyPermissionCheck.ReadSubTree,
                RegistryRights.ExecuteKey))
            {
                // OpenSubKey returns null when the key is missing; the null-conditional then
                // yields null and the method returns null. A default value that is not a DWORD
                // is treated as absent.
                int? regKey = key?.GetValue(DefaultRegKey) as int?;
                // When the default key is not ignored, the value is read only if the key's default
                // value is exactly 1; a missing key or default value means no value.
                if (ignoreDefaultKey || (regKey.HasValue && regKey == 1))
                {
                    // With ignoreDefaultKey set and a missing key, key is still null here, so the
                    // null-conditional gives null rather than throwing.
                    object kValue = key?.GetValue(regKeyName);
                    if (kValue != null)
                    {
                        // Every registry type goes through ToString, so a multi-string or binary
                        // value yields its type name rather than its contents.
                        value = encryptionProvider != null ? encryptionProvider(kValue.ToString()) : kValue.ToString();
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Reads a secure (encrypted) value from group policy registry, with optional decryption.
        /// </summary>
        /// <param name="gpoClass">The <see cref="GroupPolicyClassNames"/> class of registry scope.</param>
        /// <param name="regPath">The full registry path under group policy.</param>
        /// <param name="regKeyName">The registry key name to read.</param>
        /// <param name="encryptionProvider">Optional provider for encryption/decryption of the value.</param>
        /// <param name="ignoreDefaultKey">If true, ignores the default-key logic and always applies any value found at the named key.</param>
        /// <returns>The group policy value, or null if not present.</returns>
        public static string ReadSecure(
            GroupPolicyClassNames gpoClass,
            string regPath,
            string regKeyName,
            Func<string, string> encryptionProvider = null,
            bool ignoreDefaultKey = true)
        {
            // When no provider is given, DataProtection.Protect is applied to the raw registry
            // value before it is returned.
            return ReadInternal(gpoClass, regPath, regKeyName, encryptionProvider ?? new Func<string, string>(DataProtection.Protect), ignoreDefaultKey);
        }

        /// <summary>
        /// Reads a plain (unsecured) value from group policy registry.
        /// </summary>
        /// <param name="gpoClass">The <see cref="GroupPolicyClassNames"/> class of registry scope.</param>
        /// <param name="regPath">The full registry path under group policy.</param>
        /// <param name="regKeyName">The registry key name to read.</param>
        /// <param name="ignoreDefaultKey">If true, ignores the default-key logic and always applies any value found at the named key.</param>
        /// <returns>The group policy value, or null if not present.</returns>
        public static string Read(GroupPolicyClassNames gpoClass, string regPath, string regKeyName, bool ignoreDefaultKey = true) =>
            ReadInternal(gpoClass, regPath, regKeyName, null, ignoreDefaultKey);

        /// <summary>
        /// Reads a secure (encrypted) value from group policy registry and adds it to the collection.
        /// </summary>
        /// <param name="nvCollection">The name-value collection to add the value to.</param>
        /// <param name="gpoClass">The <see cref="GroupPolicyClassNames"/> class of registry scope.</param>
        /// <param name="regPath">The full registry path under group policy.</param>
        /// <param name="regKeyName">The registry key name to read.</param>
        /// <param name="encryptionProvider">Optional provider for encryption/decryption of the value.</param>
        /// <param name="ignoreDefaultKey">If true, ignores the default-key logic and always applies any value found at the named key.</param>
        /// <returns>The group policy value, or null if not present.</returns>
        public static string ReadSecure(
            this NameValueCollection nvCollection,
            GroupPolicyClassNames gpoClass,
            string regPath,
            string regKeyName,
            Func<string, string> encryptionProvider = null,
            bool ignoreDefaultKey = true)
        {
            string value = ReadSecure(gpoClass, regPath, regKeyName, encryptionProvider, ignoreDefaultKey);
            // NameValueCollection.Add appends, so reading the same name twice stores both values
            // under one key, and a null result is added too.
            nvCollection.Add(regKeyName, value);
            return value;
        }

        /// <summary>
        /// Reads a plain (unsecured) value from group policy registry and adds it to the collection.
        /// </summary>
        /// <param name="nvCollection">The name-value collection to add the value to.</param>
        /// <param name="gpoClass">The <see cref="GroupPolicyClassNames"/> class of registry scope.</param>
        /// <param name="regPath">The full registry path under group policy.</param>
        /// <param name="regKeyName">The registry key name to read.</param>
        /// <param name="ignoreDefaultKey">If true, ignores the default-key logic and always applies any value found at the named key.</param>
        /// <returns>The group policy value, or null if not present.</returns>
        public static string Read(this NameValueCollection nvCollection, GroupPolicyClassNames gpoClass, string regPath, string regKeyName, bool ignoreDefaultKey = true)
        {
            // The value is added even when it is null, so the key is present in the collection
            // with a null value.
            string value = Read(gpoClass, regPath, regKeyName, ignoreDefaultKey);
            nvCollection.Add(regKeyName, value);
            return value;
        }

        /// <summary>
        /// Reads a secure (encrypted) value from group policy registry, for a known setting definition.
        /// </summary>
        /// <typeparam name="T">The type of the known setting.</typeparam>
        /// <param name="knownSetting">The <see cref="KnownSettingDefinition{T}"/> instance representing the setting.</param>
        /// <param name="encryptionProvider">Optional provider for encryption/decryption of the value.</param>
        /// <param name="ignoreDefaultKey">If true, ignores the default-key logic and always applies any value found at the named key.</param>
        /// <returns>The group policy value, or null if not present.</returns>
        public static string ReadSecure<T>(KnownSettingDefinition<T> knownSetting, Func<string, string> encryptionProvider = null, bool ignoreDefaultKey = true) =>
            ReadSecure(knownSetting.GroupPolicyClass, knownSetting.GroupPolicyRegistryPath, knownSetting.Name, encryptionProvider, ignoreDefaultKey);

        /// <summary>
        /// Reads a plain (unsecured) value from group policy registry, for a known setting definition.
        /// </summary>
        /// <typeparam name="T">The type of the known setting.</typeparam>
        /// <param name="knownSetting">The <see cref="KnownSettingDefinition{T}"/> instance representing the setting.</param>
        /// <param name="ignoreDefaultKey">If true, ignores the default-key logic and always applies any value found at the named key.</param>
        /// <returns>The group policy value, or null if not present.</returns>
        public static string Read<T>(KnownSettingDefinition<T> knownSetting, bool ignoreDefaultKey = true) =>
            Read(knownSetting.GroupPolicyClass, knownSetting.GroupPolicyRegistryPath, knownSetting.Name, ignoreDefaultKey);

        /// <summary>
        /// Reads a secure (encrypted) value from group policy registry for a known setting and adds it to the collection.
        /// </summary>
        /// <typeparam name="T">The type of the known setting.</typeparam>
        /// <param name="nvCollection">The name-value collection to add the value to.</param>
        /// <param name="knownSetting">The <see cref="KnownSettingDefinition{T}"/> instance representing the setting.</param>
        /// <param name="encryptionProvider">Optional provider for encryption/decryption of the value.</param>
        /// <param name="ignoreDefaultKey">If true, ignores the default-key logic and always applies any value found at the named key.</param>
        /// <returns>The group policy value, or null if not present.</returns>
        public static string ReadSecure<T>(
            this NameValueCollection nvCollection,
            KnownSettingDefinition<T> knownSetting,
            Func<string, string> encryptionProvider = null,
            bool ignoreDefaultKey = true) =>
            ReadSecure(nvCollection, knownSetting.GroupPolicyClass,
                knownSetting.GroupPolicyRegistryPath, knownSetting.Name, encryptionProvider, ignoreDefaultKey);

        /// <summary>
        /// Reads a plain (unsecured) value from group policy registry for a known setting and adds it to the collection.
        /// </summary>
        /// <typeparam name="T">The type of the known setting.</typeparam>
        /// <param name="nvCollection">The name-value collection to add the value to.</param>
        /// <param name="knownSetting">The <see cref="KnownSettingDefinition{T}"/> instance representing the setting.</param>
        /// <param name="ignoreDefaultKey">If true, ignores the default-key logic and always applies any value found at the named key.</param>
        /// <returns>The group policy value, or null if not present.</returns>
        public static string Read<T>(this NameValueCollection nvCollection, KnownSettingDefinition<T> knownSetting, bool ignoreDefaultKey = true) =>
            Read(nvCollection, knownSetting.GroupPolicyClass, knownSetting.GroupPolicyRegistryPath, knownSetting.Name, ignoreDefaultKey);
    }
}
