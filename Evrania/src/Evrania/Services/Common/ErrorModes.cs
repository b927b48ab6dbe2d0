using System;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Process error mode flags of SetErrorMode (SEM_*).
	/// </summary>
	[Flags]
	public enum ErrorModes : uint
	{
		SEM_NOALIGNMENTFAULTEXCEPT = 0x0004
	}
}
