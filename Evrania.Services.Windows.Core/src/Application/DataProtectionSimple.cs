using System;
using System.Security.Cryptography;

namespace Evrania.Services.Windows.Core.Application
{
    /// <summary>
    /// Since the machine profile scope protections are no available on non-MS c# on mono, we temporarily replace them with pseudo protections that
    /// do nothing but helps somehow on good MSW development practices.
    /// </summary>
    class DataProtectionSimple
    {
        public static byte[] Protect(byte[] data)
        {
            return Xorify(data);
        }

        public static byte[] Unprotect(byte[] data)
        {
            return Xorify(data);
        }

        private static byte[] Xorify(byte[] data)
        {
            byte[] xorkey = new byte[] { 0x00 };
            if (data == null) throw new ArgumentNullException("data");

            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)(data[i] ^ xorkey[0]);
            }
            return data;
        }
    }
}
