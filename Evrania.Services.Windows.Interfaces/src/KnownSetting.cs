using System;
using System.Linq;
using Evrania.Logging;

namespace Evrania.Services.Windows.Interfaces.Data
{
    /// <summary>Defined settings registered with the group policy settings registry. These definitions exist
    /// to identify settings which are *explicitly supported* by VELLENIA.</summary>
    public static class KnownSetting
    {
        private const string PolicyPathFormat = @"software\policies\{0}\{1}\{2}";

        /// <summary>The url to used to contact the auto update service for updates</summary>
        public static readonly KnownSettingDefinition<string> AutoUpdateUrl = new KnownSettingDefinition<String>(
            "Global.AutoUpdate.URL", @"https://updates.example/update/descriptor/latest/",
            GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.General)
        );

        /// <summary>When FedRamp is enabled, VELLENIA uses the following setting for the auto update service url</summary>
        public static readonly KnownSettingDefinition<string> AutoUpdateUrlFedRamp = new KnownSettingDefinition<String>(
            "Global.AutoUpdateFedRamp.URL", @"https://updates-gov.example/update/descriptor/latest/",
            GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.General)
        );

        /// <summary>Gets whether or not auto update checking is enabled</summary>
        public static readonly KnownSettingDefinition<bool> AutoUpdateEnabled = new KnownSettingDefinition<bool>(
            "Global.AutoUpdate.Enable", true, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.General)
        );

        /// <summary>Gets whether the update url can be overriden by the settings download service</summary>
        public static readonly KnownSettingDefinition<bool> AutoUpdateOverrideUrl = new KnownSettingDefinition<bool>(
            "vellenia4.overrideupdateurl", false, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.General)
        );

        /// <summary>Gets whether or not the auto update service will download and run the installer automatically</summary>
        public static readonly KnownSettingDefinition<bool> AutoUpdateDownloadAndInstall = new KnownSettingDefinition<bool>(
            "Global.AutoUpdate.DownloadAndInstall", false, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.General)
        );
        
        /// <summary>Gets the polling interval of the auto update service (default every 24 hours)</summary>
        public static readonly KnownSettingDefinition<TimeSpan> AutoUpdatePolling = new KnownSettingDefinition<TimeSpan>(
            "Global.AutoUpdate.Polling", TimeSpan.FromHours(24), GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.General)
        );

        /// <summary>Gets whether or not FedRamp is enabled by the administrator on the machine</summary>
        public static readonly KnownSettingDefinition<bool> FedRampEnabled = new KnownSettingDefinition<bool>(
            "Global.FedRamp.Enable", false, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.General)
        );

        /// <summary>Gets the duration before the Exchange Server ping timeout period to constitute a pre-duplication</summary>
        public static readonly KnownSettingDefinition<TimeSpan> ContinuityPreDuplicationPeriod = new KnownSettingDefinition<TimeSpan>(
            "Session.Continuity.PreDupeDuration", TimeSpan.FromHours(1), GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Gets/sets the duration for Exchange server response before being used as a reason for continuity</summary>
        public static readonly KnownSettingDefinition<TimeSpan> ContinuityExchangeServerPingTimeout = new KnownSettingDefinition<TimeSpan>(
            "Session.Continuity.ContinuityExchangeServerPingTimeout", TimeSpan.FromSeconds(3), GroupPolicyClassNames.Machine,
            string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Gets the period of time which the Hard continuity Outlook queue is monitored for changes beginning.</summary>
        /// <remarks>Registry access to the key is disabled to prevent overriding the key via registry policy.</remarks>
        ///  <remarks>To prevent the key from being overwritten by local registry access which will
        /// allow the continuity mechanism to be tampered with we need to protect some keys</remarks>
        public static readonly KnownSettingDefinition<TimeSpan> ContinuityPostDupeDuration = new KnownSettingDefinition<TimeSpan>(
            "Session.Continuity.PostDupeDuration", TimeSpan.FromMinutes(10)
        );
        
        /// <summary>Defines how often VELLENIA will initiate a Hard Continuity since the previous Hard Continuity attempt</summary>
        public static readonly KnownSettingDefinition<TimeSpan> ContinuityHardFrequency = new KnownSettingDefinition<TimeSpan>(
            "Session.Continuity.HardFrequency", TimeSpan.FromMinutes(3), GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Defines how often VELLENIA will initiate a Online InBox Duplication.</summary>
        public static readonly KnownSettingDefinition<TimeSpan> OnlineInboxFrequency = new KnownSettingDefinition<TimeSpan>(
            "Session.Continuity.OnlineInboxFrequency", TimeSpan.FromMinutes(1), GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Defines how far back to check for new messages to be copied from the archive</summary>
        public static readonly KnownSettingDefinition<TimeSpan> OnlineInboxBacktrackPeriod = new KnownSettingDefinition<TimeSpan>(
            "Session.Continuity.OnlineInboxBacktrackPeriod", TimeSpan.FromMinutes(10), GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Defines the number of attempts of trying to ping and contact Evrania via the Archive API before declaring Evrania unavailable</summary>
        public static readonly KnownSettingDefinition<int> OnlineInboxAttempts = new KnownSettingDefinition<int>(
            "Session.Continuity.OnlineInboxMaxAttempts", 3, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Defines how long the soft continuity condition should last for</summary>
        public static readonly KnownSettingDefinition<TimeSpan> ContinuitySoftDuration = new KnownSettingDefinition<TimeSpan>(
            "Session.Continuity.SoftDuration", TimeSpan.FromMinutes(5), GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Defines the subject prefix for new continuity messages injected by the injection object</summary>
        public static readonly KnownSettingDefinition<string> NewContinuityMessageSubjectPrefix = new KnownSettingDefinition<string>(
            "Session.Continuity.NewMessagePrefix", "", GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Defines the duration for which VELLENIA assumes Exchange to be healthy after Exchange is used to process messages.</summary>
        /// <remarks>For example, VELLENIA will sense the availability of Evrania every 30 seconds and perform the logic to determine if continuity
        /// should be enabled or disabled. If during this time the user uses Outlook and messages are routed through Exchange but continuity is
        /// active then continuity is only removed when we are able to measure that Exchange is regardless available. After a send the default
        /// is 10 minutes, after pinging it does it's regular frequency like 5 minutes</remarks>
        public static readonly KnownSettingDefinition<TimeSpan> EndContinuityExchangeAvailable = new KnownSettingDefinition<TimeSpan>(
            "Session.Continuity.EndContinuityExchangeAvailable", TimeSpan.FromMinutes(3), GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Defines the duration for which VELLENIA assumes Evrania to be healthy after Evrania is used to process messages.</summary>
        /// <remarks>For example, VELLENIA will sense the availability of Exchange every 30 seconds and perform the logic to determine if continuity
        /// should be enabled or disabled. If during this time the user uses Outlook and messages are routed through Evrania but continuity is
        /// active then continuity is only removed when we are able to measure that Evrania is regardless available. After a send the default
        /// is 10 minutes, after pinging it does it's regular frequency like 5 minutes</remarks>
        public static readonly KnownSettingDefinition<TimeSpan> EndContinuityEvraniaUnavailable = new KnownSettingDefinition<TimeSpan>(
            "Session.Continuity.EndContinuityEvraniaUnavailable", TimeSpan.FromMinutes(3), GroupPolicyClassNames.Machine,
            string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Defines the frequency of availability checks against VELLENIA during soft continuity conditions</summary>
        public static readonly KnownSettingDefinition<TimeSpan> ContinuitySoftPingPeriod = new KnownSettingDefinition<TimeSpan>(
            "Session.Continuity.SoftPingPeriod", TimeSpan.FromSeconds(30), GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Defines how long to pause when soft continuity is triggered before starting the soft continuity ping cycle</summary>
        public static readonly KnownSettingDefinition<TimeSpan> ContinuitySoftPingPeriodStart = new KnownSettingDefinition<TimeSpan>(
            "Session.Continuity.SoftPingPeriodStart", TimeSpan.FromSeconds(60), GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Defines the maximum number of items which the predupe queue will wait for when attempting to predupe</summary>
        /// <remarks>By default, the predupe queue will try to track messages as they are sent and if the total queue level does not change it will attempt to predupe
        /// at the next interval (default 5 seconds). It will only note progress if the size of the queue decreases (is sent).</remarks>
        public static readonly KnownSettingDefinition<int> ContinuityPredupeMaxStepIn = new KnownSettingDefinition<int>(
            "Session.Continuity.PredupeMaxStepIn", 1000, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Gets/sets whether to force Outlook to save mail items after applying properties to the item</summary>
        /// <remarks>VELLENIA will search for mail items using the Outlook store search object. The indexer requires the mail item to be saved BEFORE the items specific smash tag becomes
        /// available to perform searches on. So if this is false, VELLENIA will not be able to find the messages for removal on softwide or any message removal. Beware of the 
        /// performance depletion on saving 2x the amount required.</remarks>
        public static readonly KnownSettingDefinition<bool> ContinuitySaveSmashTagForMailItem = new KnownSettingDefinition<bool>(
            "Session.Continuity.SaveSmashTagForMailItem", true, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Gets/sets whether to ignore the properties and deletedatetime of flagged messages in continuity for deletion</summary>
        /// <remarks>In Exchange messages with flags and reminders can not be deleted from the Deleted Items or perhaps other folders due to a lock NDR which is delivered
        /// to the Outlook mailbox. VELLENIA does not have any further visibility at this point since messages are deleted locally.</remarks>
        public static readonly KnownSettingDefinition<bool> ContinuityDeleteHard = new KnownSettingDefinition<bool>(
            "Session.Continuity.DeleteHard", true, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Used by administrators to push usernames/passwords used for proxy authentication if required</summary>
        /// <remarks>Nullable to override and provide the system with an undefined state to detect in client when no policy is set in order to (pseudo)
        /// make this setting transient - it will be removed when the user's gpo declares no setting</remarks>
        public static readonly KnownSettingDefinition<bool?> WebProxyEnabled = new KnownSettingDefinition<bool?>(
            "Global.WebProxy.Enabled", null, GroupPolicyClassNames.Machine, 
            string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.ProxySettings)
        );

        /// <summary>Gets the proxy type which the administrator has specified</summary>
        /// <remarks>Defaults to the system proxy setting if there is no policy set to indicate the type of proxy to use</remarks>
        public static readonly KnownSettingDefinition<ProxyType> WebProxyType = new KnownSettingDefinition<ProxyType>(
            "Global.WebProxy.Type", ProxyType.System, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.ProxySettings)
        );

        /// <summary>The static Web Proxy URL - to be set on WebProxyDetectionType=2</summary>
        public static readonly KnownSettingDefinition<string> WebProxyUrl = new KnownSettingDefinition<string>(
            "Global.WebProxy.URL", string.Empty, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.ProxySettings)
        );

        /// <summary>The static Web Proxy port - to be set on WebProxyDetectionType=2</summary>
        public static readonly KnownSettingDefinition<int> WebProxyPort = new KnownSettingDefinition<int>(
            "Global.WebProxy.Port", 80, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.ProxySettings)
        );

        /// <summary>The static Web Proxy username - to be set on WebProxyDetectionType=2</summary>
        public static readonly KnownSettingDefinition<string> WebProxyUserName = new KnownSettingDefinition<string>(
            "Global.WebProxy.Username", string.Empty, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.ProxySettings)
        );

        /// <summary>The static Web Proxy Password - to be encrypted in the credential vault</summary>
        public static readonly KnownSettingDefinition<string> WebProxyPassword = new KnownSettingDefinition<string>(
            "Global.WebProxy.Password", string.Empty, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.ProxySettings)
        );

        /// <summary>If policy/registry has set the WebProxy settings then VELLENIA will lock any changes to these settings in the user profile and only respect
        /// the values in the policy area - as if there were no settings in the user area</summary>
        public static readonly KnownSettingDefinition<bool> PreventWebProxySettingsUpdate = new KnownSettingDefinition<bool>(
            "Global.Policy.PreventWebProxySettingsUpdate", false, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.ProxySettings)
        );

        /// <summary>When policy/registry has set the WebProxy settings then VELLENIA will lock any changes to these settings in the user profile and only respect
        /// the values in the policy area - as if there were no settings in the user area</summary>
        public static readonly KnownSettingDefinition<bool> PreventWebProxySecurityUpdate = new KnownSettingDefinition<bool>(
            "Global.Policy.PreventWebProxySecurityUpdate", false, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.ProxySettings)
        );

        /// <summary>The udp port to bind for incoming log messages</summary>
        public static readonly KnownSettingDefinition<int> LogUdpListenerPort = new KnownSettingDefinition<int>(
            "Global.Logging.Udp.Port", 3249, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Logging)
        );

        /// <summary>Specify package wide log location</summary>
        public static readonly KnownSettingDefinition<string> LogDirectory = new KnownSettingDefinition<string>(
            "Global.Logging.LogDirectory", null, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Logging)
        );

        /// <summary>Gets a value describing whether to log a user's username on login</summary>
        public static readonly KnownSettingDefinition<bool> LogUsername = new KnownSettingDefinition<bool>(
            "Global.LogUsername", false, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Logging)
        );

        /// <summary>Setting to enable DB logging</summary>
        public static readonly KnownSettingDefinition<bool> EnableDbLogging = new KnownSettingDefinition<bool>(
            "Global.EnableDbLogging", false, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Logging)
        );

        /// <summary>Enables impersonation logging</summary>
        public static readonly KnownSettingDefinition<bool> EnableImpersonationLogging = new KnownSettingDefinition<bool>(
            "Global.EnableImpersonationLogging", false, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Logging)
        );

        /// <summary>The override data folder to at a system level force all settings and data into</summary>
        public static readonly KnownSettingDefinition<string> OverrideDataFolder = new KnownSettingDefinition<string>(
            "Global.OverrideDataFolder", null, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Logging)
        );

        /// <summary>Sets the log level for all VELLENIA Cores (Local, Service, Client, Self Destruct)</summary>
        public static readonly KnownSettingDefinition<LogLevel> LoggingLevel = new KnownSettingDefinition<LogLevel>(
            "Global.Logging.LogLevel", LogLevel.Warn, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Logging)
        );

        /// <summary>Sets the maximum size (MB) of each log file</summary>
        public static readonly KnownSettingDefinition<int> LoggingMaxFileSize = new KnownSettingDefinition<int>(
            "Global.Logging.MaxFileSize", 10, 1, 1024, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Logging)
        );

        /// <summary>Sets the maximum number of log roll files for each log file</summary>
        public static readonly KnownSettingDefinition<int> LoggingMaxLogRolls = new KnownSettingDefinition<int>(
            "Global.Logging.MaxRolls", 7, 1, 365, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Logging)
        );

        /// <summary>Enables or disables the use of SQL db - used to enable or disable the persistence data store for example</summary>
        public static readonly KnownSettingDefinition<bool> EnableSql = new KnownSettingDefinition<bool>(
            "Global.Settings.EnableSql", false, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Database)
        );

        /// <summary>Sets the injection persistence group ('mysql', or 'mssql', ... (ef6.mysql)) to use for persisting events which occur in injection</summary>
        /// <remarks>Currently not used on the client. Injection components are only loaded in the context of Exchange server (or AStore)</remarks>
        public static readonly KnownSettingDefinition<string> InjectionPersistenceProviderGroup = new KnownSettingDefinition<string>(
            "Global.Injection.Persistence.ProviderGroup", "sqlite", GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Database)
        );

        /// <summary>Sets the MS SQL database connection string used if MS SQL persistence connector is being used</summary>
        /// <remarks>Currently not used on the client. Injection components are only loaded in the context of Exchange server (or AStore)</remarks>
        public static readonly KnownSettingDefinition<string> InjectionMssqlConnectionString = new KnownSettingDefinition<string>(
            "Global.Injection.Persistence.Mssql.ConnectionString", null, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Database)
        );

        /// <summary>Sets the MySQL database connection string used if MySQL persistence connector is being used</summary>
        /// <remarks>Currently not used on the client. Injection components are only loaded in the context of Exchange server (or AStore)</remarks>
        public static readonly KnownSettingDefinition<string> InjectionMysqlConnectionString = new KnownSettingDefinition<string>(
            "Global.Injection.Persistence.Mysql.ConnectionString", null, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Database)
        );

        /// <summary>Sets the location on disk where the MySQL ADO MSIL assembly is located for binding before use and/or it's location</summary>
        /// <remarks>Currently not used on the client. Injection components are only loaded in the context of Exchange server (or AStore)</remarks>
        public static readonly KnownSettingDefinition<string> InjectionMysqlConnectorLocation = new KnownSettingDefinition<string>(
            "Global.Injection.Persistence.Mysql.ConnectorLocation", null, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Database)
        );
        
        /// <summary>Sets the size of the LFS file chunks uploaded to the Large File Store service via the private transport route</summary>
        /// <remarks>This is used by the injection system, therefore, only to be pushed to Exchange/AStore systems and does not make sense for the client</remarks>
        public static readonly KnownSettingDefinition<int> LargeFileSendMbChunkSize = new KnownSettingDefinition<int>(
            "Global.LargeFileSend.MbChunkSize", 5, 1, 50, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );
        
        /// <summary>Sets the delay between LFS upload attempts if a workload cannot be handled by the Large File Store service</summary>
        /// <remarks>This is used by the injection system, therefore, only to be pushed to Exchange/AStore systems and does not make sense for the client</remarks>
        public static readonly KnownSettingDefinition<int> LargeFileSendRetryDelaySeconds = new KnownSettingDefinition<int>(
            "Global.LargeFileSend.RetryDelaySeconds", 30, 1, 300, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Sets the maximum retry timeout in minutes</summary>
        /// <remarks>This is used by the injection system, therefore, only to be pushed to Exchange/AStore systems and does not make sense for the client</remarks>
        public static readonly KnownSettingDefinition<int> LargeFileSendRetryTimeoutMinutes = new KnownSettingDefinition<int>(
            "Global.LargeFileSend.RetryTimeoutMinutes", 5, 1, 20, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Reloads the outgoing and incoming queues on injection startup</summary>
        /// <remarks>This is used by the injection system, therefore, only to be pushed to Exchange/AStore systems and does not make sense for the client</remarks>
        public static readonly KnownSettingDefinition<bool> LargeFileSendLoadQueuesOnStartup = new KnownSettingDefinition<bool>(
            "Global.LargeFileSend.LoadQueuesOnStartup", true, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );
        
        /// <summary>Do not re-enable queues which were disabled when shut-down on the next run of injection</summary>
        /// <remarks>This is used by the injection system, therefore, only to be pushed to Exchange/AStore systems and does not make sense for the client</remarks>
        public static readonly KnownSettingDefinition<bool> LargeFileSendEnableQueuesOnStartup = new KnownSettingDefinition<bool>(
            "Global.LargeFileSend.EnableQueuesOnStartup", true, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Defines the number of injection threads used for outgoing large file send messages</summary>
        /// <remarks>This is used by the injection system, therefore, only to be pushed to Exchange/AStore systems and does not make sense for the client</remarks>
        public static readonly KnownSettingDefinition<int> LargeFileSendMaxThreadsPerPool = new KnownSettingDefinition<int>(
            "Global.LargeFileSend.MaxThreadsPerPool", 1, 1, 5, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );
        
        /// <summary>Sets the max retry attempts before a message is put to the dead letter queue (discard)</summary>
        /// <remarks>This is used by the injection system, therefore, only to be pushed to Exchange/AStore systems and does not make sense for the client</remarks>
        public static readonly KnownSettingDefinition<int> LargeFileSendMaxResendAttempts = new KnownSettingDefinition<int>(
            "Global.LargeFileSend.MaxResendAttempts", 3, 0, 3, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );
        
        /// <summary>Sets whether all attachments should be uploaded (true), or whether only non-inline attachments should be uploaded (false)(default)</summary>
        /// <remarks>This is used by the injection system, therefore, only to be pushed to Exchange/AStore systems and does not make sense for the client</remarks>
        public static readonly KnownSettingDefinition<bool> LargeFileSendAllAttachments = new KnownSettingDefinition<bool>(
            "Global.LargeFileSend.AllAttachments", false, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Prevent returning the outgoing item to the modified state after large file send processing has completed to commit the modified message (subject or body)</summary>
        /// <remarks>This is used by the injection system, therefore, only to be pushed to Exchange/AStore systems and does not make sense for the client</remarks>
        public static readonly KnownSettingDefinition<bool> LargeFileSendPreventCommit = new KnownSettingDefinition<bool>(
            "Global.LargeFileSend.PreventCommit", false, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );
        
        /// <summary>Controls whether the LFS outbox can be seen in the normal mailbox</summary>
        /// <remarks>This is used by the injection system, therefore, only to be pushed to Exchange/AStore systems and does not make sense for the client</remarks>
        public static readonly KnownSettingDefinition<bool> LargeFileSendShowLfsOutbox = new KnownSettingDefinition<bool>(
            "Global.LargeFileSend.ShowLfsOutbox", false, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Controls whether we copy attachments into a temporary outbox _LFSSHARE folder to ensure file handles are closed and we can guarantee uploads</summary>
        /// <remarks>This is used by the injection system, therefore, only to be pushed to Exchange/AStore systems and does not make sense for the client</remarks>
        public static readonly KnownSettingDefinition<bool> LargeFileSendCopyAttachments = new KnownSettingDefinition<bool>(
            "Global.LargeFileSend.CopyAttachments", true, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Controls whether to enable legacy approval settings for in-efficient MTA forwarding configurations</summary>
        /// <remarks>This is used by the injection system, therefore, only to be pushed to Exchange/AStore systems and does not make sense for the client</remarks>
        public static readonly KnownSettingDefinition<bool> LargeFileShareUseLegacySettings = new KnownSettingDefinition<bool>(
            "Global.LargeFileShare.UseLegacySettings", false, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );




        /// <summary>Gets/Sets the maximum persistent body size to cache on disk</summary>
        /// <remarks>Anything over this size would only persist on disk whilst the container is actively loaded by the service.</remarks>
        public static readonly KnownSettingDefinition<int> DataCacheSize = new KnownSettingDefinition<int>(
            "Global.Service.MaxCacheSizeInMB", 250, 1, 1024, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Gets/Sets the time in which VELLENIA can detect no inactivity and attempt to load the message release background worker</summary>
        public static readonly KnownSettingDefinition<TimeSpan> InactivityReleasePeriod = new KnownSettingDefinition<TimeSpan>(
            "Global.Service.InactivityReleasePeriod", TimeSpan.FromMinutes(5), GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );


        /// <summary>Indicates (must be set by administrator via GP) whether the VELLENIA service will run in the local system context or in the context of a local or domain user account</summary>
        public static readonly KnownSettingDefinition<AccountType> ServiceAccountType = new KnownSettingDefinition<AccountType>(
            "Global.Service.AccountType", AccountType.Network_Service, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>The username to use for logging into the service if it must be ran in this context</summary>
        public static readonly KnownSettingDefinition<string> ServiceUsername = new KnownSettingDefinition<string>(
            "Global.Service.Username", null, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>The password for the username specified to use for logging into the service if it must be ran in this context</summary>
        public static readonly KnownSettingDefinition<string> ServicePassword = new KnownSettingDefinition<string>(
            "Global.Service.Password", null, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );

        /// <summary>Controls how often VELLENIA will check for a user's service application version</summary>
        public static readonly KnownSettingDefinition<TimeSpan> VelleniaServicePolling = new KnownSettingDefinition<TimeSpan>(
            "Global.VelleniaService.Polling", TimeSpan.FromMinutes(1), GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service)
        );



        /// <summary>Panes: The currently selected folder set to be loaded when VELLENIA is loaded into the Outlook suite. This value is adjusted if any user changes in the UI occur</summary>
        /// <remarks>Mainly used in Exchange email environments as an organisation does not wish all lics of VELLENIA/email to be made active at any one time</remarks>
        public static readonly KnownSettingDefinition<string> FolderViewDefault = new KnownSettingDefinition<string>(
            "Global.FolderView.Default", @"Live", GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );

        /// <summary>Whether to allow the user to switch the view (Live, Sent, or Held) for folder 1</summary>
        public static readonly KnownSettingDefinition<bool> FolderViewCanSwitch = new KnownSettingDefinition<bool>(
            "Global.FolderView.CanSwitch", true, GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );

        /// <summary>Panes: The currently selected message set to be loaded when VELLENIA is loaded into the Outlook suite. This value is adjusted if any user changes in the UI occur</summary>
        /// <remarks>Mainly used in Exchange email environments as an organisation does not wish all lics of VELLENIA/email to be made active at any one time</remarks>
        public static readonly KnownSettingDefinition<string> MessageViewDefault = new KnownSettingDefinition<string>(
            "Global.MessageView.Default", @"Full", GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );

        /// <summary>Whether to allow the user to switch the view (Full or Quick) for message view 1</summary>
        public static readonly KnownSettingDefinition<bool> MessageViewCanSwitch = new KnownSettingDefinition<bool>(
            "Global.MessageView.CanSwitch", false, GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );

        /// <summary>Message Pane: Enable or disable the extraction of highlight tokens from the body of the message and display them in the message preview control</summary>
        /// <remarks>N.B. Cloud service only. for Evrania service the highlight token data is retrieved and extracted during the MsgXmlCreationThread</remarks>
        public static readonly KnownSettingDefinition<bool> MessageViewEnableHighlightTokens = new KnownSettingDefinition<bool>(
            "Global.MessageView.EnableHighlightTokens", true, GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );

        /// <summary>Purely the baseline of the safelink url to use when a URL is rewritten by Evrania's URL Protection (SafeLinks) service</summary>
        /// <remarks>The prefix which precedes the original address in a rewritten link</remarks>
        public static readonly KnownSettingDefinition<string> BrandingSetUrlPrefix = new KnownSettingDefinition<string>(
            "Global.Branding.UrlPrefix", @"", GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );

        /// <summary>Sets the position of the outlook preview pane when VELLENIA is loaded - since Outlook does not initially\commonly persist this</summary>
        public static readonly KnownSettingDefinition<PanePositionNames> PreviewPanePosition = new KnownSettingDefinition<PanePositionNames>(
            "Global.PreviewPane.Position", PanePositionNames.Right, GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );

        /// <summary>Gets/sets the theme (and the original theme) before VELLENIA was loaded</summary>
        public static readonly KnownSettingDefinition<ColorThemeNames> Theme = new KnownSettingDefinition<ColorThemeNames>(
            "Global.Theme", ColorThemeNames.Default, GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );

        /// <summary>gets whether to prevent look and feel policy setting</summary>
        public static readonly KnownSettingDefinition<bool> PreventLookAndFeelUpdate = new KnownSettingDefinition<bool>(
            "Global.Policy.PreventLookAndFeelUpdate", false, GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );


        /// <summary>gets whether to prevent hold notification policy setting</summary>
        public static readonly KnownSettingDefinition<bool> PreventHoldNotificationUpdate = new KnownSettingDefinition<bool>(
            "Global.Policy.PreventHoldNotificationUpdate", false, GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );

        /// <summary>Gets/sets whether the client icon shold be shown in the task bar</summary>
        /// <remarks>Exchange only</remarks>
        public static readonly KnownSettingDefinition<bool> ShowTaskbarIcon = new KnownSettingDefinition<bool>(
            "Global.ShowTaskbarIcon", true, GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );

        /// <summary>Sets the mask of PrivateAlert.Level in use for notifying the users</summary>
        /// <remarks>AlertLevel : 1=Small Print in Explorer (deprecated), 2=Balloon Notification in Explorer (deprecated), 4=Popup Alert Box in Outlook (deprecated for popup in pane), 8=Popup Alert Box for held messages</remarks>
        public static readonly KnownSettingDefinition<int> AlertNotificationLevel = new KnownSettingDefinition<int>(
            "Padea.Alerts.NotificationLevel", 1 | 2, GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );

        /// <summary>Turns off notifications for any new on hold emails</summary>
        public static readonly KnownSettingDefinition<bool> OnHoldItemsIgnoreNotifications = new KnownSettingDefinition<bool>(
            "Global.Notifications.OnHoldItems.Ignore", false, GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );

        /// <summary>Sets how often (minutes) we check for new on hold items. Defaults to 1hr.</summary>
        public static readonly KnownSettingDefinition<TimeSpan> OnHoldItemsNewItemsFrequency = new KnownSettingDefinition<TimeSpan>(
            "Session.OnHoldItems.OnHoldItemsNewItemsFrequency", TimeSpan.FromMinutes(60), GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );

        /// <summary>Defines how often to ping the server for a new app version download.</summary>
        public static readonly KnownSettingDefinition<TimeSpan> AppVersionInfoPingFrequency = new KnownSettingDefinition<TimeSpan>(
            "Session.AppVersionInfo.AppVersionInfoPingFrequency", TimeSpan.FromHours(24), GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );

        /// <summary>Defines how often to check if the cached app version info is due to be updated.</summary>
        public static readonly KnownSettingDefinition<TimeSpan> AppVersionInfoDueFrequency = new KnownSettingDefinition<TimeSpan>(
            "Session.AppVersionInfo.AppVersionInfoDueFrequency", TimeSpan.FromMinutes(2), GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );

        /// <summary>Gets whether tracking is disabled</summary>
        public static readonly KnownSettingDefinition<bool> DisableTracking = new KnownSettingDefinition<bool>(
            "Global.Tracking.Disabled", false, GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );

        /// <summary>Gets whether the user is allowed to disable tracking</summary>
        public static readonly KnownSettingDefinition<bool> CanDisableTracking = new KnownSettingDefinition<bool>(
            "Global.Tracking.CanDisable", false, GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Preferences)
        );



        /// <summary>Gets whether or not VELLENIA will use Evrania Discovery Services, in the case where autodiscovery fails/routing etc fails</summary>
        public static readonly KnownSettingDefinition<bool> UseDiscoveryWorkarounds = new KnownSettingDefinition<bool>(
            "Global.AutoDiscovery.Workarounds", true, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Discovery)
        );

        /// <summary>Gets/sets whether to use an override url for discovery - normally for MITM situations</summary>
        public static readonly KnownSettingDefinition<bool> UseGridOverride = new KnownSettingDefinition<bool>(
            "Global.AutoDiscovery.UseGridOverride", false, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Discovery)
        );

        /// <summary>Gets the override url*</summary>
        public static readonly KnownSettingDefinition<string> GridOverrideUrl = new KnownSettingDefinition<string>(
            "Global.AutoDiscovery.GridOverrideUrl", string.Empty, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Discovery)
        );


        /// <summary>Takes and enables a slow path approach to forcing impersonation in all requests made to Evrania</summary>
        public static readonly KnownSettingDefinition<bool> ForceImpersonation = new KnownSettingDefinition<bool>(
            "Global.ForceImpersonation", false, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Security)
        );

        /// <summary>Turns off certificate validation - mainly relates to ADB2C</summary>
        public static readonly KnownSettingDefinition<bool> IgnoreCertificateErrors = new KnownSettingDefinition<bool>(
            "Global.IgnoreCertificateErrors", false, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Security)
        );

        /// <summary>Sets the period of time after which an ad account is declared lockout</summary>
        public static readonly KnownSettingDefinition<TimeSpan> AdLockoutInterval = new KnownSettingDefinition<TimeSpan>(
            "Global.Authentication.Ad.Lockout", TimeSpan.FromMinutes(30), GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Security)
        );

        /// <summary>Number of retries of the connection to the AD server before indicating a failure to establish network connectivity to the resource</summary>
        public static readonly KnownSettingDefinition<int> AdRetryCount = new KnownSettingDefinition<int>(
            "Global.Authentication.Ad.RetryCount", 1, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Security)
        );

        /// <summary>Sets the maximum number of automatic SSO authentication request before requesting authentication - defaults to 1</summary>
        public static readonly KnownSettingDefinition<int> MaxAutoSsoAuthenticationAttempts = new KnownSettingDefinition<int>(
            "Global.Sso.MaxAutoAuthenticationAttempts", 1, GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Security)
        );

        /// <summary>Indicates whether automatic SSO authentication should require a domain when using implicit permission - used in multi-tenant environments</summary>
        public static readonly KnownSettingDefinition<bool> AutoSsoAuthenticationRequiresDomain = new KnownSettingDefinition<bool>(
            "Global.Sso.AutoAuthenticationRequiresDomain", true, GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Security)
        );

        /// <summary>Indicates whether automatic SSO authentication request should time out after a specified period (especially for Gtess shards) until permissions are verified</summary>
        /// <remarks>The period for automatic SSO authentication requests is 15 seconds to allow for network congestion/latency causing SSL changeover timeout errors.</remarks>
        public static readonly KnownSettingDefinition<int> AutoSsoAuthenticationTimeoutSeconds = new KnownSettingDefinition<int>(
            "Global.Sso.AutoAuthenticationTimeoutSeconds", 15, GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Security)
        );







        /// <summary>Gets/sets whether to use the default (existing) setting in local storage</summary>
        public static readonly KnownSettingDefinition<bool> IgnoreLocalSettings = new KnownSettingDefinition<bool>(
            "Global.Settings.IgnoreLocal", false, GroupPolicyClassNames.User, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.General)
        );

        /// <summary>The list of recipients the automated support ticket should be sent to (only used in IT or user self help, not Admin)</summary>
        public static readonly KnownSettingDefinition<string[]> FeedbackRecipients = new KnownSettingDefinition<string[]>("Global.Feedback.Recipients", new string[] { "feedback@support.example" });





        /// <summary>Never send diagnostic logs for memory</summary>
        public static readonly KnownSettingDefinition<bool> DisableContinuousWorkingSetLog = new KnownSettingDefinition<bool>("Global.DisableContinuousWorkingSetLog", true);

        /// <summary>The maximum age an attachment can be on disk whilst being opened in Outlook with Attachment Caching enabled.</summary>
        public static readonly KnownSettingDefinition<TimeSpan> AttachmentCachingMaxFileAge = new KnownSettingDefinition<TimeSpan>("Global.AttachmentCaching.MaxAge", TimeSpan.FromHours(1));

        /// <summary>Gets whether the add-in status panel is displayed</summary>
        public static readonly KnownSettingDefinition<bool> AddInStatusPanelDisplay = new KnownSettingDefinition<bool>("Global.Padea.AddIn.StatusPanel.Display", true);

        /// <summary>Setting to attempt to bind to vellenia api rather than from within outlook</summary>
        public static readonly KnownSettingDefinition<bool> BindTransportToVelleniaApi = new KnownSettingDefinition<bool>("Global.Injection.Api.BindToVelleniaApi", false);

        /// <summary>Test setting to allow VELLENIA to run in a local terminal server environment (XenDesktop, and MS wts test virtual system)</summary>
        public static readonly KnownSettingDefinition<bool> FakeTerminalServer = new KnownSettingDefinition<bool>("Global.FakeTerminalServer", false);

        /// <summary>For application insights', defines the number of analytic events to combine into a single payload when we use batch submissions. Defaults to 10.</summary>
        public static readonly KnownSettingDefinition<int> AnalyticsEventsPerApiBatchCall = new KnownSettingDefinition<int>("Analytics.EventsPerApiBatchCall", 10, 5, 100, GroupPolicyClassNames.Machine, string.Format(PolicyPathFormat, PolicyCategoryNames.Evrania, PolicyCategoryNames.EvraniaForOutlook, PolicyCategoryNames.Service));
    }
}
