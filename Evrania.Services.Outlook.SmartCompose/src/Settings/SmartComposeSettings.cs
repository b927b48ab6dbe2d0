namespace Evrania.Services.Outlook.SmartCompose.Settings
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.Serialization;

    using Logging;

    using Persistence;

    using Serialization;

    /// <summary>
    /// Configurable settings for the smart compose add-ins 
    /// </summary>
    [Serializable]
    public class SmartComposeSettings
    {
        private static readonly ILog _log = Log.Default.GetLogger(typeof(SmartComposeSettings));

        /// <summary>
        /// The image file extensions.
        /// </summary>
        public const string ImageFileExtensions = "gif,png,jpg,img,ico,tiff,bmp";
        
        /// <summary>
        /// Minimum token length required to begin WEBSERCH search
        /// </summary>
        public static int MinimumTokenLength { get; set; }

        /// <summary>
        /// Maximum number of email hints to display to the user
        /// </summary>
        public static int MaximumEmailHints { get; set; }

        /// <summary>
        /// Maximum number of attachment hints to display to the user
        /// </summary>
        public static int MaximumAttachmentHints { get; set; }

        /// <summary>
        /// The maximum images hints.
        /// </summary>
        public static int MaximumImagesHints { get; set; }

        /// <summary>
        /// Included the email subject property in the search query
        /// </summary>
        public static bool IncludeSubject { get; set; }

        /// <summary>
        /// Included the email body in the search query
        /// </summary>
        public static bool IncludeBody { get; set; }

        /// <summary>
        /// Light yellow highlight color used to highlight linkable matches 
        /// </summary>
        public static Color HighlightColor
        {
            get { return Color.FromArgb(255, 255, 110); }
        }

        /// <summary>
        /// Included the recipients email address in the search results
        /// </summary>
        public static bool IncludeTo { get; set; }

        /// <summary>
        /// The interval. In this case how often to check for new keyword search hints
        /// </summary>
        public static int SearchInterval { get; set; }

        /// <summary>
        /// The maximum search attempts. In this case, how many times are we willing to make a call to the SPS before we give up.
        /// LInked to smart compose search interval. Interval is UI specified, search attempts is a default value.
        /// </summary>
        public static int MaximumSearchAttempts { get; set; }

        /// <summary>
        /// How sensitive should search be on keywords. i.e .w1 w2 w3 but only receive two results, should we search with three or two ? 
        /// </summary>
        public static SearchSensitivityLevel KeywordSearchSensitivityLevel { get; set; }

        /// <summary>
        /// The search query period. 
        /// </summary>
        public static SmartComposeSearchQueryPeriod SearchQueryPeriod { get; set; }

        /// <summary>
        /// Ignore email body with a specific length within search results.
        /// We cannot filter this out from the search rest results, therefore we need to ignore this from the UI.
        /// The search the rest result might return the email body but has no effect on the email content in the UI.
        /// If, when we follow up with our request for the WEBSRCH results and check the emails there is a match for the embedded email body, we can ignore that email
        /// </summary>
        public static bool IgnoreEmbeddedImagesFromSearchResults { get; set; }

        /// <summary>
        /// Initializes settings for Smart compose, setting default values
        /// </summary>
        public SmartComposeSettings()
        {
        }

        /// <summary>
        /// Initializes settings for Smart compose
        /// </summary>
        static SmartComposeSettings()
        {
            // The static constructor applies defaults first so that any property missing from the
            // saved list, or left blank, keeps its default after Load runs.
            SetDefaults();
            // Load swallows its own failures, so type initialisation never throws from here; a
            // corrupt or unreadable store leaves the defaults in place.
            Load();
        }

        /// <summary>
        /// Saves the settings to disk
        /// </summary>
        public static void Save()
        {
            try
            {
                var type = typeof(SmartComposeSettings);
                var properties = type.GetProperties();

                // Every public static property is written, including the read-only HighlightColor;
                // Load can never set it back, because its value does not parse as bool, int or
                // either enum.
                var smartcomposeSettings = properties
                    .Select(property => new { property, value = property.GetValue(null, System.Reflection.BindingFlags.GetProperty, null, null, CultureInfo.InvariantCulture) })
                    .Select(e => new SmartComposeSetting { Name = e.property.Name, Value = e.value.ToString() })
                    .ToList();

                // SerializeObject returns null on failure, and WriteValue ignores a null or blank
                // value, so a failed serialization leaves the previous file unchanged.
                var settings = smartcomposeSettings.SerializeObject();
                // The profile name must match the one used in Load, because it becomes the
                // directory that holds the key file.
                var persistedFile = new EncryptedIsoCache("smcomposesettings");
                persistedFile.WriteValue("UserSettings", settings);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to save smart compose settings. {0}", ex.Message);
                }
            }
        }

        /// <summary>
        /// Loads the settings from disk
        /// </summary>
        public static void Load()
        {
            try
            {
                var persistedFile = new EncryptedIsoCache("smcomposesettings");
                var settingsXml = persistedFile.ReadValue("UserSettings");
                // ReadValue yields null when the file is missing, cannot be read or cannot be
                // decrypted, so every such case falls back to defaults.
                if (settingsXml == null)
                {
                    SetDefaults();
                    return;
                }

                List<SmartComposeSetting> settings = settingsXml.Deserialize<List<SmartComposeSetting>>();
                // Deserialize returns null instead of throwing when the XML is malformed.
                if (settings == null)
                {
                    SetDefaults();
                    return;
                }

                var type = typeof(SmartComposeSettings);
                var properties = type.GetProperties();
                for (var i = 0; i < properties.Count(); i++)
                {
                    string propertyName = properties[i].Name;
                    // Settings are matched by property name, so renaming a property drops its
                    // saved value silently and the default stays.
                    int index = settings.FindIndex(info => info.Name == propertyName);

                    if (index < 0)
                    {
                        continue;
                    }

                    var settingValue = settings[index].Value;

                    if(string.IsNullOrWhiteSpace(settingValue))
                    {
                        continue;
                    }

                    // Values are tried as bool, then int, then enum, and the first success is
                    // used; a bool or int value stored under an enum or other property would make
                    // SetValue throw, and the catch would abandon the remaining properties.
                    bool boolValue;
                    bool parseBoolSuccess = bool.TryParse(settingValue, out boolValue);

                    if (parseBoolSuccess)
                    {
                        properties[i].SetValue(null, boolValue, null);
                        continue;
                    }

                    int intValue;
                    bool parseIntSuccess = int.TryParse(settingValue, out intValue);

                    if (parseIntSuccess)
                    {
                        properties[i].SetValue(null, intValue, null);
                        continue;
                    }

                    // Enum values are stored with ToString, for example "Medium", and only these
                    // two property names are parsed back; a new enum property needs its own branch
                    // here.
                    if (propertyName == "KeywordSearchSensitivityLevel")
                    {
                        SearchSensitivityLevel enumKeywordSensitivityLevelValue;
                        // A failed TryParse leaves the enum at its zero value, and that zero value
                        // is assigned rather than the default being kept.
                        System.Enum.TryParse(settingValue, out enumKeywordSensitivityLevelValue);
                        properties[i].SetValue(null, enumKeywordSensitivityLevelValue, null);
                        continue;
                    }

                    if (propertyName == "SearchQueryPeriod")
                    {
                        SmartComposeSearchQueryPeriod enumSmartComposeSearchQueryPeriodValue;
                        System.Enum.TryParse(settingValue, out enumSmartComposeSearchQueryPeriodValue);
                        properties[i].SetValue(null, enumSmartComposeSearchQueryPeriodValue, null);
                    }
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to load smart compose settings. {0}", ex.Message);
                }
            }
        }

        /// <summary>
        /// Setting the default Smart Compose settings values. 
        /// </summary>
        private static void SetDefaults()
        {
            // Defaults: hints are capped at 5 of each kind, searching starts at 3 characters, and
            // the interval and attempt count are both 10.
            MinimumTokenLength = 3;
            MaximumEmailHints = 5;
            MaximumAttachmentHints = 5;
            MaximumImagesHints = 5;
            IncludeSubject = true;
            IncludeBody = true;
            IncludeTo = false;
            SearchInterval = 10;
            MaximumSearchAttempts = 10;
            KeywordSearchSensitivityLevel = SearchSensitivityLevel.Medium;
            SearchQueryPeriod = SmartComposeSearchQueryPeriod.LastMonth;
            IgnoreEmbeddedImagesFromSearchResults = true;
        }

        /// <summary>
        /// Data model for smart compose settings
        /// </summary>
        [Serializable]
        public class SmartComposeSetting
        {
            /// <summary>
            /// Gets or sets the name of this settings item
            /// </summary>
            [DataMember]
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the value of this settings item
            /// </summary>
            [DataMember]
            public string Value { get; set; }
        }
    }
}
