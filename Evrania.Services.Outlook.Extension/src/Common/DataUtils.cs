/*
 * Holds a fixed set of folder names for callers to test against; HashSet lookups here use default
 * ordinal, case-sensitive string comparison.
 */
using System.Collections.Generic;

namespace Evrania.Services.Outlook.Extension.Common
{
    public class DataUtils
    {
        public static readonly HashSet<string> IgnoredFolderNames = new HashSet<string>
        {
            @"Conversation Action Settings",
            @"Quick Step Settings",
            @"Suggested Contacts",
            @"Sync Issues",
            @"Evrania LFS Outbox"
        };
    }
}
