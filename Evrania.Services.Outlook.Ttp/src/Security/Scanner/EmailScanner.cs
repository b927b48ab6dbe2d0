/*
 * Defines a three-level risk rating and a set of risk category flags, each a separate power of two
 * so that several can be combined with bitwise OR.
 */
using System;

namespace Evrania.Services.Outlook.Ttp.Security.Scanner {
  public enum AssessmentRisk {
    Low,
    Medium,
    High
  }

  [Flags]
  public enum RiskFlags {
    Vbscript = 1,
    Javascript = 2,
    Executable = 4,
    Image = 8,
    Links = 0x10,
    Embedded = 0x20,
    Macro = 0x40,
    FileSystemAccess = 0x80,
    RegistryAccess = 0x100,
    Phishing = 0x200,
    CryptoMining = 0x400,
    Subdoc = 0x800,
    EmailSenderDomain = 0x1000,
    File = 0x2000
  }
}
