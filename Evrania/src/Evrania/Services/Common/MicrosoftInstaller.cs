using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace Evrania.Services.Common
{
    /// <summary>
    /// Every field is the raw string from Windows Installer; properties that are not read stay
    /// null.
    /// </summary>
    public class InstalledProduct
    {
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string InstalledProductName { get; set; }
        public string VersionString { get; set; }
        public string InstallLocation { get; set; }
        public string InstallDate { get; set; }
        public string Publisher { get; set; }
        public string VersionMajor { get; set; }
        public string VersionMinor { get; set; }
        public string ProductId { get; set; }
        public string InstallContext { get; set; }

        public override string ToString()
        {
            return string.Format("{0} ({1})", ProductName, VersionString);
        }
    }

    /// <summary>
    /// Lists Windows Installer products once per process and serves later calls from a static
    /// cache.
    /// </summary>
    public static class MicrosoftInstaller
    {
        private const string INSTALLPROPERTY_PACKAGENAME = "PackageName";

        private const string INSTALLPROPERTY_TRANSFORMS = "Transforms";

        //Language for the current product.
        private const string INSTALLPROPERTY_LANGUAGE = "Language";

        private const string INSTALLPROPERTY_PRODUCTNAME = "ProductName";
        //AssignmentType of the currently installed product.  0 for a per-machine
        //assignment, 1 for a per-user-advertised assignment.

        private const string INSTALLPROPERTY_ASSIGNMENTTYPE = "AssignmentType";

        //InstanceType of the product. If this returns 0 => Single instance product
        //of part of a multi-instance product. If it's non-zero, then this product
        //is installed as a part of a Multi-instance product
        private const string INSTALLPROPERTY_INSTANCETYPE = "InstanceType";

        //This specifies if the product is authorized to run with LUA. This property
        //is only relevant for partial elevation.
        private const string INSTALLPROPERTY_AUTHORIZED_LUA_APP = "AuthorizedLUAApp";

        //Package code for the currently installed product.
        private const string INSTALLPROPERTY_PACKAGECODE = "PackageCode";

        //Version for the curently installed product. The format of this property is   //major.minor, where major and minor are each 16-bit integers.
        private const string INSTALLPROPERTY_VERSION = "Version";

        //Path to the icon for the currently installed product.
        private const string INSTALLPROPERTY_PRODUCTICON = "ProductIcon";

        private const string INSTALLPROPERTY_INSTALLEDPRODUCTNAME = "InstalledProductName";

        private const string INSTALLPROPERTY_VERSIONSTRING = "VersionString";

        //Published link to support information for the product.
        private const string INSTALLPROPERTY_HELPLINK = "HelpLink";

        //Telephone number for help with the installation.
        private const string INSTALLPROPERTY_HELPTELEPHONE = "HelpTelephone";

        //Product installation location set during installation.
        private const string INSTALLPROPERTY_INSTALLLOCATION = "InstallLocation";

        //Location of the installation package.
        private const string INSTALLPROPERTY_INSTALLSOURCE = "InstallSource";

        //Date product was installed on the computer. The format is YYYYMMDD.
        private const string INSTALLPROPERTY_INSTALLDATE = "InstallDate";

        //Manufacturer of the product.
        private const string INSTALLPROPERTY_PUBLISHER = "Publisher";

        //Local cache of the installation package.
        private const string INSTALLPROPERTY_LOCALPACKAGE = "LocalPackage";

        //URL for the product's Add/Remove Programs information.
        private const string INSTALLPROPERTY_URLINFOABOUT = "URLInfoAbout";

        //URL for the product's update information.
        private const string INSTALLPROPERTY_URLUPDATEINFO = "URLUpdateInfo";

        //Minor version number of the installed product.
        private const string INSTALLPROPERTY_VERSIONMINOR = "VersionMinor";

        //Major version number of the installed product.
        private const string INSTALLPROPERTY_VERSIONMAJOR = "VersionMajor";

        //The product's identifying GUID. When localized versions of the product are
        //installed, each product will have the same ProductID, but different
        //ProductCodes.
        private const string INSTALLPROPERTY_PRODUCTID = "ProductID";

        //The company name to which the product is registered.
        private const string INSTALLPROPERTY_REGCOMPANY = "RegCompany";

        //The user name to which the product is registered.
        private const string INSTALLPROPERTY_REGOWNER = "RegOwner";

        //Product's language identifier.
        private const string INSTALLPROPERTY_INSTALLEDLANGUAGE = "InstalledLanguage";

        //Whether the product can be uninstalled. 1 for uninstallable; an absence of
        //this property for non-uninstallable products.
        private const string INSTALLPROPERTY_UNINSTALLABLE = "Uninstallable";

        //Product's current install state.
        private const string INSTALLPROPERTY_PRODUCTSTATE = "State";

        //Patch state property for return values of MsiGetPatchInfo.
        private const string INSTALLPROPERTY_PATCHSTATE = "State";

        private const string INSTALLPROPERTY_PATCHTYPE = "PatchType";

        //For support on Vista OS
        private const string INSTALLPROPERTY_LUAENABLED = "LUAEnabled";
        private const string INSTALLPROPERTY_DISPLAYNAME = "DisplayName";
        private const string INSTALLPROPERTY_MOREINFOURL = "MoreInfoURL";
        private const string INSTALLPROPERTY_LASTUSEDSOURCE = "LastUsedSource";
        private const string INSTALLPROPERTY_LASTUSEDTYPE = "LastUsedType";
        private const string INSTALLPROPERTY_MEDIAPACKAGEPATH = "MediaPackagePath";
        private const string INSTALLPROPERTY_DISKPROMPT = "DiskPrompt";

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern Int32 MsiGetProductInfo(string product, string property, [Out] StringBuilder valueBuf, ref Int32 len);


        [DllImport("msi.dll", SetLastError=true)]
                static extern int MsiEnumProducts(int iProductIndex, 
            System.Text.StringBuilder lpProductBuf);

        /// <summary>
        /// The buffer holds 1024 characters; the return code is ignored, so a missing property or
        /// failed call yields an empty string.
        /// </summary>
        private static string GetProp(string productCode, string propertyName)
        {
            int BUFFER_LENGTH = 1024;
            StringBuilder returnValue = new StringBuilder(BUFFER_LENGTH);
            MsiGetProductInfo(productCode, propertyName, returnValue, ref BUFFER_LENGTH);

            return returnValue.ToString();
        }

        /// <summary>
        /// Returns the shared cached list itself, so callers see one list and should not change it.
        /// </summary>
        public static IEnumerable<InstalledProduct> InstalledProducts
        {
            get
            {
                Precache();
                return CachedProducts;
            }
        }

        private static List<InstalledProduct> CachedProducts = new List<InstalledProduct>();
        private static bool initialized = false;
        /// <summary>
        /// The cache is filled once under a lock; products installed or removed later are not seen
        /// until the process restarts.
        /// </summary>
        public static void Precache()
        {
            lock (CachedProducts)
            {
                if (!initialized)
                {
                    // 39 characters fit a braced 38-character GUID product code plus its
                    // terminator.
                    StringBuilder sb = new StringBuilder(39);
                    int counter = 0;

                    // Enumeration runs from index 0 and stops at the first non-zero return, which
                    // covers both the end of the list and any error.
                    while (MsiEnumProducts(counter++, sb) == 0)
                    {
                        string productCode = sb.ToString();

                        InstalledProduct product = new InstalledProduct();
                        product.ProductCode = productCode;
                        product.ProductName = GetProp(productCode, INSTALLPROPERTY_PRODUCTNAME);
                        product.VersionString = GetProp(productCode, INSTALLPROPERTY_VERSIONSTRING);
                        product.InstallLocation = GetProp(productCode, INSTALLPROPERTY_INSTALLLOCATION);
                        product.ProductId = GetProp(productCode, INSTALLPROPERTY_PRODUCTID);
                        // InstallContext holds the AssignmentType value: 0 for per-machine and 1
                        // for per-user.
                        product.InstallContext = GetProp(productCode, INSTALLPROPERTY_ASSIGNMENTTYPE);

                        CachedProducts.Add(product);
                    }

                    initialized = true;
                }
            }
        }
    }
}
