/*
_XceedVersionInfo.cs
 Auto-generated class containing internal version info
 */

using System;

internal class _XceedVersionInfo
{
   public const string BaseVersion = "5.8";
   /// <summary>
   /// Folded at compile time into "5.8.16158.00000"; each use keeps the value from its own compile,
   /// so changes need a rebuild.
   /// </summary>
   public const string Version = BaseVersion + _XceedVersionInfoCommon.BuildRevision;

	/// <summary>
	/// Two bytes each; these values mirror BaseVersion "5.8".
	/// </summary>
	public static readonly byte[] DMSMinVersion = new Byte[]{ 5, 8 };
	public static readonly byte[] UploadLatestVersion = new Byte[]{ 3, 1 };
	public static readonly byte[] UploadMinVersion = new Byte[]{ 3, 1 };
}

internal static class _XceedVersionInfoCommon
{
   public const string Build = "16158";
   public const string Revision = "0000";
   public const string BuildRevision = ".16158.00000";
   public const string PublicKey = "002400000480000094000000060200000024000052534131000400000100010071E9D3E8FB4B521B04EA8F76D94C5FE657793FF51E88DD9DD1AD6D056525454770A74B63478A1B63ED2AD979E65BEE25DE44BA686242CE430F0C7DF1475C18BEB5467555F740961A969E5E411CA4567C73B471F32815041356C9A106309D46EF9F232CB4BB0B0746475B5DB8CE1D4FCF17D99A80A0F7205DFD03D43B109583C2";

}
