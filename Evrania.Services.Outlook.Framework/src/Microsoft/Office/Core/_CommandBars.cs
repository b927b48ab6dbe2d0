/*
 * Declares a cut-down COM interface for the Office command bars collection, matched by its GUID,
 * that can be enumerated and exposes control lookup and the pressed state of a built-in control.
 * Members are bound by their dispatch IDs.
 */
using System;
using System.Collections;

namespace Microsoft.Office.Core
{
    /// <summary>
    /// DefaultMember names Item as the default member used for indexer-style access.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("000C0302-0000-0000-C000-000000000046")]
    [System.Reflection.DefaultMember("Item")]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface _CommandBars : _IMsoDispObj, IEnumerable
    {
        /// <summary>
        /// All four search arguments are optional VARIANTs, so callers may leave out any of them;
        /// C# then passes Type.Missing for the omitted ones.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(0x60020088)]
        Microsoft.Office.Core.CommandBarControl FindControl([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), 
        System.Runtime.InteropServices.In, 
        System.Runtime.InteropServices.Optional] object Type,
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), 
        System.Runtime.InteropServices.In, 
        System.Runtime.InteropServices.Optional] object Id, 
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), 
        System.Runtime.InteropServices.In, 
        System.Runtime.InteropServices.Optional] object Tag, 
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional] object Visible);

        /// <summary>
        /// The control id is passed as a BSTR and the result is the control's pressed state.
        /// </summary>
        [System.Runtime.InteropServices.DispId(0x60020120)]
        bool GetPressedMso([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), System.Runtime.InteropServices.In] string idMso);
    }
}
