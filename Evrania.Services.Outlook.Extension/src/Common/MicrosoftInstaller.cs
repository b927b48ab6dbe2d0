/*
 * Lists the Windows Installer products registered on the machine through msi.dll and keeps them in
 * a static list for the life of the process. Reading InstalledProducts calls Precache, which fills
 * the list under a lock. It steps through product indexes with MsiEnumProducts and reads five
 * properties for each product through GetProp. The shared initialized flag makes later calls
 * return the same list without enumerating again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Evrania.Services.Outlook.Extension.Common
{
    /// <summary>
    /// Wrapper class for the MSI API, to detect installed products
    /// </summary>
    public static class MicrosoftInstaller
    {
        /// <summary>
        /// Each read runs Precache first. The first access pays for the enumeration, and later
        /// reads return the list that is already filled.
        /// </summary>
        public static IEnumerable<InstalledProduct> InstalledProducts
        {
            get
            {
                Precache();
                return CachedProducts;
            }
        }

        /// <summary>
        /// Besides holding the results, this list is the lock object that serializes Precache.
        /// </summary>
        private static List<InstalledProduct> CachedProducts = new List<InstalledProduct>();

        /// <summary>
        /// Detect the installed products once and cache them.
        /// </summary>
        public static void Precache()
        {
            // The flag is checked inside the lock. A second thread that arrives during the first
            // enumeration waits, then returns without adding duplicates.
            lock (CachedProducts)
            {
                if (initialized) return;
                // 39 characters fit a braced product-code GUID of 38 characters plus its
                // terminating null.
                var buf = new StringBuilder(39);
                int i = 0;
                // Indexes start at 0 and rise by one per call. Any nonzero status, including the
                // end-of-list code, ends the loop.
                while (MsiEnumProducts(i++, buf) == 0)
                {
                    string productCode = buf.ToString();
                    var p = new InstalledProduct()
                    {
                        ProductCode = productCode,
                        ProductName = GetProp(productCode, INSTALLPROPERTY_PRODUCTNAME),
                        VersionString = GetProp(productCode, INSTALLPROPERTY_VERSIONSTRING),
                        InstallLocation = GetProp(productCode, INSTALLPROPERTY_INSTALLLOCATION),
                        ProductId = GetProp(productCode, INSTALLPROPERTY_PRODUCTID),
                        InstallContext = GetProp(productCode, INSTALLPROPERTY_ASSIGNMENTTYPE),
                    };
                    CachedProducts.Add(p);
                }
                // The flag is set only after the loop ends, while the lock is still held.
                initialized = true;
            }
        }

        //http://msdn.microsoft.com/en-us/library/windows/desktop/aa370130(v=vs.85).aspx
        const string INSTALLPROPERTY_PACKAGENAME = "PackageName";
        const string INSTALLPROPERTY_TRANSFORMS = "Transforms";
        const string INSTALLPROPERTY_LANGUAGE = "Language";
        const string INSTALLPROPERTY_PRODUCTNAME = "ProductName";
        const string INSTALLPROPERTY_ASSIGNMENTTYPE = "AssignmentType";
        const string INSTALLPROPERTY_INSTANCETYPE = "InstanceType";
        const string INSTALLPROPERTY_AUTHORIZED_LUA_APP = "AuthorizedLUAApp";
        const string INSTALLPROPERTY_PACKAGECODE = "PackageCode";
        const string INSTALLPROPERTY_VERSION = "Version";
        const string INSTALLPROPERTY_PRODUCTICON = "ProductIcon";
        const string INSTALLPROPERTY_INSTALLEDPRODUCTNAME = "InstalledProductName";
        const string INSTALLPROPERTY_VERSIONSTRING = "VersionString";
        const string INSTALLPROPERTY_HELPLINK = "HelpLink";
        const string INSTALLPROPERTY_HELPTELEPHONE = "HelpTelephone";
        const string INSTALLPROPERTY_INSTALLLOCATION = "InstallLocation";
        const string INSTALLPROPERTY_INSTALLSOURCE = "InstallSource";
        const string INSTALLPROPERTY_INSTALLDATE = "InstallDate";
        const string INSTALLPROPERTY_PUBLISHER = "Publisher";
        const string INSTALLPROPERTY_LOCALPACKAGE = "LocalPackage";
        const string INSTALLPROPERTY_URLINFOABOUT = "URLInfoAbout";
        const string INSTALLPROPERTY_URLUPDATEINFO = "URLUpdateInfo";
        const string INSTALLPROPERTY_VERSIONMINOR = "VersionMinor";
        const string INSTALLPROPERTY_VERSIONMAJOR = "VersionMajor";
        const string INSTALLPROPERTY_PRODUCTID = "ProductID";
        const string INSTALLPROPERTY_REGCOMPANY = "RegCompany";
        const string INSTALLPROPERTY_REGOWNER = "RegOwner";
        const string INSTALLPROPERTY_INSTALLEDLANGUAGE = "InstalledLanguage";
        const string INSTALLPROPERTY_UNINSTALLABLE = "Uninstallable";
        /// <summary>
        /// Product state and patch state use the same property name, State.
        /// </summary>
        const string INSTALLPROPERTY_PRODUCTSTATE = "State";
        const string INSTALLPROPERTY_PATCHSTATE = "State";
        const string INSTALLPROPERTY_PATCHTYPE = "PatchType";
        const string INSTALLPROPERTY_LUAENABLED = "LUAEnabled";
        const string INSTALLPROPERTY_DISPLAYNAME = "DisplayName";
        const string INSTALLPROPERTY_MOREINFOURL = "MoreInfoURL";
        const string INSTALLPROPERTY_LASTUSEDSOURCE = "LastUsedSource";
        const string INSTALLPROPERTY_LASTUSEDTYPE = "LastUsedType";
        const string INSTALLPROPERTY_MEDIAPACKAGEPATH = "MediaPackagePath";
        const string INSTALLPROPERTY_DISKPROMPT = "DiskPrompt";

        private static bool initialized = false;

        /// <summary>
        /// The Unicode character set binds the wide-character entry point, which matches the
        /// StringBuilder buffer.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        static extern Int32 MsiGetProductInfo(string product, string property, [Out] StringBuilder valueBuf, ref Int32 len);

        [DllImport("msi.dll", SetLastError = true)]
        static extern Int32 MsiEnumProducts(Int32 iProductIndex, StringBuilder lpProductBuf);

        /// <summary>
        /// Returns the text that MsiGetProductInfo wrote into a 1024-character buffer. count goes
        /// in as the buffer capacity and is passed by reference. The call's status code is not
        /// examined, so only the buffer text comes back.
        /// </summary>
        private static string GetProp(string productCode, string propertyName)
        {
            int count = 1024;
            var sb = new StringBuilder(count);
            MsiGetProductInfo(productCode, propertyName, sb, ref count);
            return sb.ToString();
        }
    }
}
