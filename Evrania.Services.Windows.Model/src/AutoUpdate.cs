using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Model.Update;
using Evrania.Services.Windows.Model.Utils;
using Microsoft.Win32;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Looks for a newer installer of the product in the update manifest (UpdateManifest), every
    /// polling period while the checker is on. A newer version is announced by
    /// NewVersionAvailable and its installer is downloaded into the update folder, reporting
    /// DownloadProgressChanged; GetBinaryLocation then names the downloaded installer.
    /// </summary>
    public class AutoUpdate : IDisposable
    {
        private const string UninstallKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string ProductNamePart = "Evrania";
        private const string DefaultInstallerName = "update.msi";

        private static readonly ILog _log = LogFactory.GetLogger<AutoUpdate>();

        private static readonly string UpdateFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Evrania", "Updates");

        private readonly object _checkLock = new object();
        private Timer _checker;
        private string _manifestUrl;
        private UpdateDetails _latest;
        private WebClient _download;

        public event Action<UpdateDetails> NewVersionAvailable;

        public event Action<int> DownloadProgressChanged;

        /// <summary>
        /// Percent of the latest version's installer downloaded so far.
        /// </summary>
        public int DownloadProgress { get; private set; }

        public bool DownloadCompleted { get; private set; }

        /// <summary>
        /// The installed product as Windows Installer registered it (the first uninstall entry
        /// whose name holds the product name); null when it is not installed.
        /// </summary>
        public static ProductKeyDetails InstalledProductKey
        {
            get
            {
                foreach (var view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
                {
                    try
                    {
                        using (var hive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                        using (var uninstall = hive.OpenSubKey(UninstallKeyPath))
                        {
                            if (uninstall == null)
                                continue;

                            foreach (var productCode in uninstall.GetSubKeyNames())
                            {
                                using (var product = uninstall.OpenSubKey(productCode))
                                {
                                    var name = product?.GetValue("DisplayName") as string;
                                    if (name == null || name.IndexOf(ProductNamePart, StringComparison.OrdinalIgnoreCase) < 0)
                                        continue;

                                    Version version;
                                    Version.TryParse(product.GetValue("DisplayVersion") as string, out version);
                                    var lcid = product.GetValue("Language");
                                    var language = lcid is int && (int)lcid != 0 ? new CultureInfo((int)lcid).Name : null;
                                    var bitness = view == RegistryView.Registry64 && Environment.Is64BitOperatingSystem
                                        ? ProductKeyDetails.Bitness.X64
                                        : ProductKeyDetails.Bitness.X32;
                                    return new ProductKeyDetails(productCode, version, bitness, language);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Warn("{0}: cannot read installed products ({1})", "UPDAT", ex.Message);
                    }
                }
                return null;
            }
        }

        private static string _outlookCultureName;

        /// <summary>
        /// The user interface language of the mail client: as the add-in reported it (027
        /// OutlookService.SetProductInfo), else its LanguageResources key; null when neither is set.
        /// </summary>
        public static string OutlookCultureName
        {
            set
            {
                _outlookCultureName = value;
            }
            get
            {
                if (!string.IsNullOrEmpty(_outlookCultureName))
                    return _outlookCultureName;

                try
                {
                    bool is64Bit;
                    var major = OfficeHelper.GetMajorVersion(OfficeHelper.OfficeComponent.Outlook, out is64Bit);
                    using (var key = Registry.CurrentUser.OpenSubKey($@"Software\Microsoft\Office\{major}.0\Common\LanguageResources"))
                    {
                        var tag = key?.GetValue("UILanguageTag") as string;
                        if (!string.IsNullOrEmpty(tag))
                            return tag;

                        var lcid = key?.GetValue("UILanguage");
                        return lcid is int ? new CultureInfo((int)lcid).Name : null;
                    }
                }
                catch (Exception ex)
                {
                    _log.Warn("{0}: cannot read the mail client's language ({1})", "UPDAT", ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// The newest update in the manifest at manifestUrl that fits the installed product's
        /// bitness and language and is newer than it; with no installed product, the newest
        /// update. Null when there is none.
        /// </summary>
        public UpdateDetails GetLatestVersion(ProductKeyDetails installed, string manifestUrl)
        {
            var manifest = UpdateManifest.ReadFromUri(manifestUrl);
            if (manifest?.Updates == null)
                return null;

            return manifest.Updates
                .Where(u => u.ProductKey != null && (installed == null || Fits(u.ProductKey, installed)))
                .OrderByDescending(u => u.ProductKey.ProductVersion)
                .FirstOrDefault();
        }

        /// <summary>
        /// The downloaded installer of the latest version; null when none has been downloaded, or
        /// (verifyHash) when its MD5 does not match the manifest's.
        /// </summary>
        public string GetBinaryLocation(bool verifyHash)
        {
            var path = Path.Combine(UpdateFolder, InstallerName(_latest));
            if (!File.Exists(path))
                return null;

            if (verifyHash)
            {
                var expected = _latest?.ProductFile?.FileHash;
                using (var md5 = MD5.Create())
                using (var file = File.OpenRead(path))
                {
                    var actual = HashUtils.ByteArrayToHexString(md5.ComputeHash(file));
                    if (!string.Equals(expected, actual, StringComparison.OrdinalIgnoreCase))
                        return null;
                }
            }
            return path;
        }

        /// <summary>
        /// The manifest carries no text of its own for the inbox notice, so null: the add-in then
        /// uses its built-in notice.
        /// </summary>
        public string GetLatestVersionInboxNotificationBody()
        {
            return null;
        }

        /// <summary>
        /// Turns the periodic check on (first check at once) or off.
        /// </summary>
        public void ToggleAutoChecker(bool enabled, TimeSpan polling, string manifestUrl)
        {
            lock (_checkLock)
            {
                _checker?.Dispose();
                _checker = null;
                _manifestUrl = manifestUrl;
                if (enabled)
                    _checker = new Timer(state => Check(), null, TimeSpan.Zero, polling);
            }
        }

        public void Dispose()
        {
            lock (_checkLock)
            {
                _checker?.Dispose();
                _checker = null;
                _download?.CancelAsync();
                _download = null;
            }
        }

        private void Check()
        {
            lock (_checkLock)
            {
                try
                {
                    var update = GetLatestVersion(InstalledProductKey, _manifestUrl);
                    if (update == null || (_latest != null && update.ProductKey.ProductVersion == _latest.ProductKey.ProductVersion))
                        return;

                    _latest = update;
                    if (_log.IsInfoEnabled)
                        _log.Info("{0}: new version available: {1}", "UPDAT", update);
                    NewVersionAvailable?.Invoke(update);
                    StartDownload(update);
                }
                catch (Exception ex)
                {
                    _log.Error("{0}: update check failed", "UPDAT", ex);
                }
            }
        }

        private void StartDownload(UpdateDetails update)
        {
            if (string.IsNullOrEmpty(update.Download?.Url))
                return;

            Directory.CreateDirectory(UpdateFolder);
            var path = Path.Combine(UpdateFolder, InstallerName(update));
            var partPath = path + ".part";
            DownloadProgress = 0;
            DownloadCompleted = false;

            _download?.CancelAsync();
            var client = new WebClient();
            client.DownloadProgressChanged += (s, e) =>
            {
                if (e.ProgressPercentage == DownloadProgress)
                    return;
                DownloadProgress = e.ProgressPercentage;
                DownloadProgressChanged?.Invoke(DownloadProgress);
            };
            client.DownloadFileCompleted += (s, e) => DownloadFinished(e, partPath, path);
            client.DownloadFileAsync(new Uri(update.Download.Url), partPath);
            _download = client;
        }

        private void DownloadFinished(AsyncCompletedEventArgs e, string partPath, string path)
        {
            if (e.Cancelled || e.Error != null)
            {
                if (e.Error != null)
                    _log.Error("{0}: installer download failed", "UPDAT", e.Error);
                File.Delete(partPath);
                return;
            }

            File.Delete(path);
            File.Move(partPath, path);
            DownloadCompleted = true;
            if (DownloadProgress != 100)
            {
                DownloadProgress = 100;
                DownloadProgressChanged?.Invoke(DownloadProgress);
            }
        }

        private static bool Fits(ProductKeyDetails update, ProductKeyDetails installed)
        {
            return update.ProductVersion > installed.ProductVersion
                && (update.ProductBitness == ProductKeyDetails.Bitness.Any || update.ProductBitness == installed.ProductBitness)
                && (string.IsNullOrEmpty(update.Language) || string.IsNullOrEmpty(installed.Language)
                    || string.Equals(update.Language, installed.Language, StringComparison.OrdinalIgnoreCase));
        }

        private static string InstallerName(UpdateDetails update)
        {
            var name = Path.GetFileName(update?.ProductFile?.FileName ?? string.Empty);
            return string.IsNullOrEmpty(name) ? DefaultInstallerName : name;
        }
    }
}
