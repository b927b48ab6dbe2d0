/*
 * Declares a COM-imported Word hyperlink interface that exposes only its Address, which is read
 * and written through dispatch ID 1100 and marshalled as a BSTR string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word {
  [Guid( "0002099D-0000-0000-C000-000000000046" )]
  [ComImport]
  [TypeIdentifier( )]
  public interface Hyperlink {
    [DispId( 1100 )]
    string Address {
      [MethodImpl( MethodImplOptions.InternalCall )]
      [DispId( 1100 )]
      [return: MarshalAs( UnmanagedType.BStr )]
      get;
      [MethodImpl( MethodImplOptions.InternalCall )]
      [DispId( 1100 )]
      [param: MarshalAs( UnmanagedType.BStr )]
      [param: In]
      set;
    }
  }
}
