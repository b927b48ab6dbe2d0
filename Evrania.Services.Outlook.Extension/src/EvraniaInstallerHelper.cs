using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Common;

namespace Evrania.Services.Outlook.Extension
{
    /// <summary>
    /// Evrania installer helper class
    /// </summary>
    public class EvraniaInstallerHelper
    {
        #region Variables

        /// <summary>
        /// The log object
        /// </summary>
        private static readonly ILog _log = Logging.Log.Default.GetLogger<EvraniaInstallerHelper>();

        /// <summary>
        /// List of Evrania installed products
        /// </summary>
        private static List<InstalledProduct> _products = new List<InstalledProduct>();

        /// <summary>
        /// The product name used to identify Evrania products
        /// </summary>
        private const string EvraniaProductName = "Evrania";

        /// <summary>
        /// A flag specifying if the list is already populated or not
        /// </summary>
        private static bool _initialized = false;

        #endregion Variables

        /// <summary>
        /// Constructor of <see cref="EvraniaInstallerHelper"/>
        /// </summary>
        public EvraniaInstallerHelper()
        {
            Initialize();
        }

        #region Methods

        /// <summary>
        /// The static flag means the product scan runs once per process, the first time any
        /// instance is constructed.
        /// </summary>
        private void Initialize()
        {
            if (_initialized) return;
            Initialize(MicrosoftInstaller.InstalledProducts);
            _initialized = true;
        }

        /// <summary>
        /// Initializes with list of assigned products
        /// </summary>
        public void Initialize(IEnumerable<InstalledProduct> assignList)
        {
            // Locking the shared static list keeps a re-initialization from interleaving with
            // another one.
            lock (_products)
            {
                // Count() enumerates assignList once here, and the loop enumerates it again; a
                // null list throws here, outside the try.
                if (_log.IsDebugEnabled) _log.Debug("Installs: Found {0} installations. Retrieving Evrania products.", assignList.Count());

                try
                {
                    _products.Clear();
                    foreach (InstalledProduct ip in assignList)
                    {
                        // Names are matched as a case-insensitive substring, so any product whose
                        // name contains the product name is a candidate.
                        if (ip != null && !string.IsNullOrEmpty(ip.ProductName) && ip.ProductName.IndexOf(EvraniaProductName, StringComparison.InvariantCultureIgnoreCase) != -1)
                        {
                            var product = IsRightProduct(ip);
                            if (product != null)
                            {
                                _products.Add(product);
                            }
                            if (_log.IsDebugEnabled) _log.Debug("Installs: Evrania installed product found: {0}, action: {1}", ip.ToString(), product != null ? "ADDED" : "SKIPPED");
                        }
                    }

                    if (_log.IsDebugEnabled) _log.Debug("Installs: Added {0} valid Evrania products.", _products.Count);
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled) _log.Error("Installs: Initialize failed for Installed products ", ex);
                }
            }
        }

        /// <summary>
        /// Checks if the product info is valid. If not it returns null.
        /// </summary>
        /// <param name="product">The product object to be validated</param>
        /// <returns>null if the product is not valid, the valid product otherwise</returns>
        private static InstalledProduct IsRightProduct(InstalledProduct product)
        {
            InstalledProduct result = null;
            if (product == null)
            {
                if (_log.IsErrorEnabled) _log.Error("Installs: Product == null");
                return null;
            }

            if (string.IsNullOrEmpty(product.VersionString) || string.IsNullOrEmpty(product.ProductCode) || string.IsNullOrEmpty(product.ProductName))
            {
                if (_log.IsErrorEnabled) _log.Error("Installs: Unable to find product info. VersionString = {0}, ProductCode = {1}, ProductName = {2}",
                    product.VersionString ?? "null", product.ProductCode ?? "null", product.ProductName ?? "null");
                return null;
            }
            try
            {
                // A version that does not start with a digit is reduced to its first dotted
                // number. For example, "v2.5.1 beta" becomes "2.5.1". The result is a copy, so the
                // original product is not changed.
                if (!Char.IsDigit(product.VersionString[0]))
                {
                    string version = Regex.Match(product.VersionString, @"(\d+)\.(\d+)(\.(\d+)(\.(\d+))?)?").Value;
                    if (!string.IsNullOrEmpty(version))
                    {
                        result = new InstalledProduct
                        {
                            ProductCode = product.ProductCode,
                            ProductName = product.ProductName,
                            VersionString = version,
                            InstallLocation = product.InstallLocation,
                            ProductId = product.ProductId,
                            InstallContext = product.InstallContext
                        };
                    }
                    else
                    {
                        if (_log.IsDebugEnabled) _log.Debug("Installs: Evrania product skipped as version doesn't match the expected format: {0}", product.ToString());
                    }
                }
                else
                {
                    result = product;
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("Installs: Failed to find product info for {0} ", product.ToString(), ex);
            }

            return result;
        }

        /// <summary>
        /// Returns the first product that it's name starts with the given value
        /// </summary>
        /// <param name="prefix">The string prefix to be matched</param>
        /// <returns>First product that it's name starts with the given out</returns>
        public InstalledProduct FindProductStartsWith(string prefix)
        {
            // The products list is read without the lock, and ProductName is non-empty for every
            // entry because IsRightProduct rejects empty names.
            return _products.FirstOrDefault(ip => ip.ProductName.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Returns all the products that it's name starts with the given value
        /// </summary>
        /// <param name="prefix">The string prefix to be matched</param>
        /// <returns>All the products that it's name starts with the given out</returns>
        public IEnumerable<InstalledProduct> FindAllProductStartsWith(string prefix)
        {
            return (from ip in _products where ip.ProductName.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase) select ip).ToList();
        }

        #endregion Methods
    }
}
