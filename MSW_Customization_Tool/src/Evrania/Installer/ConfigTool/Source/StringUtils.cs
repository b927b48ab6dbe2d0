/*
 * Returns an empty string for null or empty input; otherwise doubles each single quote and puts a
 * backslash before each double quote, so a'b"c becomes a''b\"c.
 */
using System.Collections.Generic;
using System.Linq;
namespace Evrania.Installer.ConfigTool.Source
{
    class StringUtils
    {
        internal static string EscapeSqlPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
                return string.Empty;
            var dic = new Dictionary<string, string>
                                {
                                    { "'", "''" },
                                    { "\"", "\\\"" }
                                };
            return dic.Aggregate(password, (current, c) => current.Replace(c.Key, c.Value));
        }
    }
}
