using System;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Process error mode flags of SetErrorMode (SEM_*).
	/// </summary>
	[Flags]
	public enum ErrorModes : uint
	{
		SEM_FAILCRITICALERRORS = 0x0001,
		SEM_NOGPFAULTERRORBOX = 0x0002,
		SEM_NOALIGNMENTFAULTEXCEPT = 0x0004,
		SEM_NOOPENFILEERRORBOX = 0x8000
	}
}
