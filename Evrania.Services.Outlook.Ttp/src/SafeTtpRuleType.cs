/*
 * Holds a single value; the second name is an alias, and both equal 0.
 */
using Microsoft.Office.Interop.Outlook;

namespace Evrania.Services.Outlook.Ttp
{
    public enum SafeTtpRuleType { MoveSuspiciousMessageToFolder, MoveSuspiciousMessageToFolderRule = MoveSuspiciousMessageToFolder }
}
