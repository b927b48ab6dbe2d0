using System.Runtime.InteropServices;

namespace Evrania.Mapi.Utils
{
    /// <summary>
    /// One store as get_stores lays it out in its returned block; the strings are ANSI and
    /// COM-allocated, released by Marshal.DestroyStructure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct MStore
    {
        public string id;
        public string display_name;
        public string mdb_provider_id;
        public string service_uid;
        public string evrania_id;
        public int is_default;
    }
}
