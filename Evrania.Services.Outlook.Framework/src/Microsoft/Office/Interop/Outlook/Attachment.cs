/*
 * Declares Outlook's Attachment as an embedded COM type matched by its GUID. It covers the
 * attachment's names and type, deleting it, and saving it to a path, with every member bound by
 * its dispatch ID.
 */
using System;

namespace Microsoft.Office.Interop.Outlook
{
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("00063007-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface Attachment
    {
        /// <summary>
        /// DisplayName can be read and written as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispId(12289)]
        string DisplayName { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispId(12289)]
        get; [System.Runtime.InteropServices.DispId(12289)]
        [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        set; }

        /// <summary>
        /// FileName is read-only and separate from DisplayName.
        /// </summary>
        [System.Runtime.InteropServices.DispId(14084)]
        string FileName { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispId(14084)]
        get; }

        /// <summary>
        /// Type is read-only and returned as the OlAttachmentType enum.
        /// </summary>
        [System.Runtime.InteropServices.DispId(14085)]
        OlAttachmentType Type {[System.Runtime.InteropServices.DispId(14085)]
        get; }

        [System.Runtime.InteropServices.DispId(105)]
        void Delete();

        /// <summary>
        /// The target path is passed as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispId(104)]
        void SaveAsFile([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Path);
    }
}
