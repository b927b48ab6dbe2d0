/*
 * Shows the settings that one change file overrides as a read-only HTML summary in a dialog. On
 * Load it reads the file with a SettingsReader, applies the changes to a fresh Settings, and
 * points the embedded browser at a blank page. When that page finishes loading, DocumentCompleted
 * opens a new document, and the summary is written into it section by section. Each section lists
 * only the settings the file sets, with passwords masked and disabled capabilities shown as FALSE.
 * The reader kept from Load is reused by ApplyChanges, so that call only works after the dialog
 * has loaded.
 */
using System;
using System.Net;
using System.Windows.Forms;
using Evrania.Services.Windows.Common;


namespace MSW_Customization_Tool {
    public partial class ViewChangeFile : Evrania.Services.Outlook.Forms.Dialogs.Base.BaseStandardDialog
    {
        /// <summary>
        /// Path of the change file, set once in the constructor and used for both the window title
        /// and the reader.
        /// </summary>
        private readonly string _mcxFilePath;

        /// <summary>
        /// Created in Load, so it is still null if ApplyChanges is called before the form has
        /// loaded.
        /// </summary>
        private SettingsReader reader;
        /// <summary>
        /// Set in DocumentCompleted; every Write helper writes into it, so none of them can run
        /// before that event.
        /// </summary>
        private HtmlDocument doc;
        private Settings _settings;

        /// <summary>
        /// The enableApplyChanges flag only enables or disables the Apply button, which closes the
        /// dialog with DialogResult.OK.
        /// </summary>
        public ViewChangeFile(string mcxFilePath, bool enableApplyChanges)
        {
            _mcxFilePath = mcxFilePath;
            InitializeComponent();

            ui_apply_changes_button.Enabled = enableApplyChanges;
        }

        /// <summary>
        /// Replays the change file, already read in Load, onto the caller's settings, for example
        /// after the dialog returns OK.
        /// </summary>
        public void ApplyChanges(Settings settings)
        {
            reader.ApplyChanges(settings);
        }


        private void ViewChangeFile_Load(object sender, EventArgs e)
        {
            CenterToParent();
            Text = System.IO.Path.GetFileName(_mcxFilePath);

            reader = new SettingsReader(_mcxFilePath);
            // The reader is started before any ApplyChanges call, here and in the public
            // ApplyChanges.
            reader.StartRead();

            _settings = new Settings();
            // Applying to a new Settings object leaves the caller's own settings untouched while
            // the file is only being viewed.
            reader.ApplyChanges(_settings);

            // Loading a blank page gives the browser a document; the summary is written only once
            // DocumentCompleted fires.
            ui_webview.Navigate("about:blank");
        }

        private void ui_webview_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Opens an empty document and keeps it for the helpers, so each render starts from
            // blank content.
            doc = ui_webview.Document.OpenNew(false);
            RenderSettings();
        }


        /// <summary>
        /// StartSummary opens the html and body, each section writes a complete table, and
        /// EndSummary closes the page.
        /// </summary>
        private void RenderSettings()
        {
            StartSummary();

            WriteInstallSummary();
            WriteCommsSummary();
            WriteServiceSummary();
            WriteCapsSummary();
            WriteAdvancedSummary();
            WriteCitrixSummary();

            EndSummary();
        }

        /// <summary>
        /// The stylesheet defines the label and value cell classes that WriteOption uses.
        /// </summary>
        public void StartSummary()
        {
            doc.Write("<html>");
            doc.Write("<style>");
            doc.Write("body { border: 1px solid #6E99D2; font-family: Tahoma; padding: 12px; }");
            doc.Write("table { width: 100%; }");
            doc.Write("th { font-size: 11pt; text-align: left; }");
            doc.Write("td.label { font-size: 10pt; font-weight: bold; padding-left: 20px; width: 250px; }");
            doc.Write("td.value { font-size: 10pt; }");
            doc.Write("</style>");
            doc.Write("<body>");
        }

        public void EndSummary()
        {
            doc.Write("</body></html>");
        }


        /// <summary>
        /// Writes one table row with both name and value HTML-encoded, so text such as a&lt;b
        /// appears literally as a&amp;lt;b.
        /// </summary>
        private void WriteOption(string name, string value)
        {
            doc.Write("<tr><td class='label'>" + WebUtility.HtmlEncode(name) + ":</td><td class='value'>" + WebUtility.HtmlEncode(value) + "</td></tr>");
        }

        /// <summary>
        /// Opens a paragraph and table that WriteSectionFooter closes, so the two calls must always
        /// be paired; the name is written without encoding.
        /// </summary>
        private void WriteSectionHeader(string name)
        {
            doc.Write("<p>");
            doc.Write("<table border='0'><tr><th colspan='2'>" + name + "</th></tr>");
        }

        private void WriteSectionFooter()
        {
            doc.Write("</table>");
            doc.Write("</p>");
        }


        /// <summary>
        /// A row is written only when HasOverride is true, so a section with no overrides shows
        /// just its heading.
        /// </summary>
        public void WriteInstallSummary()
        {
            WriteSectionHeader("Install and Update");

            if (_settings.InstallDir.HasOverride)       WriteOption("Install Path", _settings.InstallDir.DisplayValue);
            if (_settings.AutoUpdateEnabled.HasOverride) WriteOption("Enable Automatic Updates", _settings.AutoUpdateEnabled.DisplayValue);
            if (_settings.AutoUpdateUrl.HasOverride)     WriteOption("AutoUpdate URL", _settings.AutoUpdateUrl.DisplayValue);
            WriteSectionFooter();
        }


        public void WriteCommsSummary()
        {
            WriteSectionHeader("Communication");

            if (_settings.WebProxyType.HasOverride) WriteOption("Proxy Configuration", _settings.WebProxyType.DisplayValue);
            if (_settings.WebProxyUrl.HasOverride) WriteOption("Proxy URL", _settings.WebProxyUrl.DisplayValue);
            if (_settings.WebProxyUser.HasOverride) WriteOption("Proxy Username", _settings.WebProxyUser.DisplayValue);
            // Shows PasswordChar repeated as many times as DataProtection.Measure returns for the
            // stored value, never the value itself; a result of 5 gives five mask characters.
            if (_settings.WebProxyPass.HasOverride) WriteOption("Proxy Password", new string(Global.PasswordChar, DataProtection.Measure(_settings.WebProxyPass.DisplayValue)));

            // Here a single override produces two rows: a fixed "true" flag followed by the URL.
            if (_settings.GridOverrideUrl.HasOverride)
            {
                WriteOption("UseGridOverride", "true");
                WriteOption("GridOverrideUrl", _settings.GridOverrideUrl.DisplayValue);
            }
            
            WriteSectionFooter();
        }


        public void WriteServiceSummary()
        {
            WriteSectionHeader("Service Settings");

            if (_settings.ServiceAccountType.HasOverride) WriteOption("Service Account",    _settings.ServiceAccountType.DisplayValue);
            if (_settings.ServiceUserName.HasOverride)    WriteOption("Service Username",   _settings.ServiceUserName.DisplayValue);
            if (_settings.ServicePassword.HasOverride)    WriteOption("Service Password",   new string(Global.PasswordChar, DataProtection.Measure(_settings.ServicePassword.DisplayValue)));
            if (_settings.DataCacheSize.HasOverride)      WriteOption("Data Cache Size",    _settings.DataCacheSize.DisplayValue);
            if (_settings.LogPath.HasOverride)            WriteOption("Log Path",           _settings.LogPath.DisplayValue);
            if (_settings.MaxLogSize.HasOverride)         WriteOption("Maximum Log File Size", _settings.MaxLogSize.DisplayValue);
            if (_settings.MaxLogRolls.HasOverride)        WriteOption("Maximum Log Rolls",  _settings.MaxLogRolls.DisplayValue);
            if (_settings.LoggingLevel.HasOverride)       WriteOption("Log Level",          _settings.LoggingLevel.DisplayValue);
            
            WriteSectionFooter();
        }


        public void WriteCapsSummary()
        {
            WriteSectionHeader("Outlook Capabilities");

            // Each entry in DisabledCaps becomes a row with the value FALSE; an empty list leaves
            // only the heading.
            foreach (var cap in _settings.DisabledCaps)
            {
                WriteOption(cap, "FALSE");
            }

            WriteSectionFooter();
        }

        public void WriteAdvancedSummary()
        {
            WriteSectionHeader("Advanced Settings");

            if (_settings.PreDupeDuration.HasOverride)     WriteOption("PreDupe Duration",     _settings.PreDupeDuration.DisplayValue);
            if (_settings.PostDupeDuration.HasOverride)    WriteOption("PostDupe Duration",    _settings.PostDupeDuration.DisplayValue);
            if (_settings.HardFrequency.HasOverride)       WriteOption("Hard Continuity Frequency", _settings.HardFrequency.DisplayValue);
            if (_settings.SoftDuration.HasOverride)        WriteOption("Soft Continuity Duration", _settings.SoftDuration.DisplayValue);
            if (_settings.EndContinuityExchange.HasOverride) WriteOption("End Event - Exchange Online", _settings.EndContinuityExchange.DisplayValue);
            if (_settings.EndContinuityEvrania.HasOverride) WriteOption("End Event - Evrania Offline", _settings.EndContinuityEvrania.DisplayValue);
            // This entry is gated on IsOverride, not HasOverride.
            if (_settings.LocalIgnore.IsOverride)           WriteOption("Ignore Local Settings", _settings.LocalIgnore.DisplayValue);
            if (_settings.AddInStatusPanelDisplay.HasOverride) WriteOption("Status Panel display",   _settings.AddInStatusPanelDisplay.DisplayValue);

            WriteSectionFooter();
        }

        /// <summary>
        /// Same pattern as the other sections, for the injection provider group and connection
        /// string.
        /// </summary>
        public void WriteCitrixSummary()
        {
            WriteSectionHeader("Citrix Settings");

            if (_settings.InjectionPersistenceProviderGroup.HasOverride)    WriteOption("Persistence provider group", _settings.InjectionPersistenceProviderGroup.DisplayValue);
            if (_settings.InjectionMssqlConnectionString.HasOverride)       WriteOption("Sql connection string", _settings.InjectionMssqlConnectionString.DisplayValue);

            WriteSectionFooter();
        }
    }
}
