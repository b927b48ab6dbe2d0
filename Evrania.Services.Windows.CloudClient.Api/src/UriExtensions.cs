/*
 * Reports whether a URI's path starts with /api/, ignoring case, which marks an api v2 call.
 */
using System;

namespace Evrania.Services.Windows.CloudClient.Api
{
   public static class UriExtensions
   {
      public static bool IsApiV2Call(this Uri uri)
      {
         return uri.AbsolutePath.StartsWith(ApiHeaders.EvraniaApiV2CallPrefix, StringComparison.OrdinalIgnoreCase);
      }
   }
}
