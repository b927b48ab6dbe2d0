namespace Evrania.Services.Outlook.Extension.Common
{
    /// <summary>
    /// Installed Product class
    /// </summary>
    public class InstalledProduct
    {
        /// <summary>
        /// Gets or Sets ProductCode
        /// </summary>
        public string ProductCode { get; set; }

        /// <summary>
        /// Gets or Sets ProductName
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Gets or Sets InstalledProductName
        /// </summary>
        public string InstalledProductName { get; set; }


        /// <summary>
        /// Gets or Sets VersionString
        /// </summary>
        public string VersionString { get; set; }

        /// <summary>
        /// Gets or Sets InstallLocation
        /// </summary>
        public string InstallLocation { get; set; }

        /// <summary>
        /// Gets or Sets InstallDate
        /// </summary>
        public string InstallDate { get; set; }

        /// <summary>
        /// Gets or Sets Publisher
        /// </summary>
        public string Publisher { get; set; }

        /// <summary>
        /// Gets or Sets VersionMajor
        /// </summary>
        public string VersionMajor { get; set; }

        /// <summary>
        /// Gets or Sets VersionMinor
        /// </summary>
        public string VersionMinor { get; set; }

        /// <summary>
        /// Gets or Sets ProductId
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// Gets or Sets InstallContext
        /// </summary>
        public string InstallContext { get; set; }

        /// <summary>
        /// Returns a string that represents the current product
        /// </summary>
        /// <returns>String that represents the current product</returns>
        public override string ToString()
        {
            // For example, "Tool (1.2)". Null properties show as empty text.
            return string.Format("{0} ({1})", ProductName, VersionString);
        }
    }
}
