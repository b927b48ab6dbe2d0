/*
 * Declares Outlook's Action interface as an embedded COM type matched by its GUID, with Execute as
 * its only member.
 */
using System;

namespace Microsoft.Office.Interop.Outlook
{
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("00063043-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface Action
    {
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.InteropServices.DispId(106)]
        object Execute();
    }
}
