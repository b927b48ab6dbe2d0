/*
 * Defines a rule that compares a new secure string with an old one by edit distance, and passes
 * only when they differ by more than four edits. The distance is a restricted Damerau-Levenshtein
 * distance computed on plain-text copies of both strings. It counts insertions, deletions,
 * substitutions and swaps of adjacent characters.
 */
using System;
using System.Security;

namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
    /// <summary>
    /// SecureStringSimilarityComparisonRule.
    /// Implements the <see cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.SecureStringBaseComparisonRule" />
    /// </summary>
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.SecureStringBaseComparisonRule" />
    public sealed class SecureStringSimilarityComparisonRule : SecureStringBaseComparisonRule
    {
        [SecurityCritical]
        public SecureStringSimilarityComparisonRule(string key, string description, bool isEnabled = true)
            : base(key, description, isEnabled)
        {
            AreSecureStringEqual = (s1, s2) =>
            {
                var distance = DamerauLevenshteinDistance(s1, s2);
                // Null when either string is empty; otherwise true only for a distance above 4.
                // For example, "abcdef" against "uvwxyz" has distance 6 and passes, while "abcd"
                // against "abdc" has distance 1 and fails.
                return s1.Length > 0 && s2.Length > 0
                    ? s1.Length > 0 && s2.Length > 0 && distance > 4
                    : (bool?)null;
            };
        }

        [SecurityCritical]
        private static int LevenshteinDistance(SecureString pwd, SecureString newPwd)
        {
            var s = pwd.ToUnsecureString();
            var t = newPwd.ToUnsecureString();
            if (s == t)
                return 0;
            if (s.Length == 0)
                return t.Length;
            if (t.Length == 0)
                return s.Length;
            if (s.Contains(t) || t.Contains(s))
                return 0;
            var v0 = new int[t.Length + 1];
            var v1 = new int[t.Length + 1];
            for (var i = 0; i < v0.Length; ++i)
                v0[i] = i;
            for (var i = 0; i < s.Length; ++i)
            {
                v1[0] = i + 1;
                for (var j = 0; j < t.Length; ++j)
                {
                    var cost = s[i] == t[j] ? 0 : 1;
                    v1[j + 1] = Math.Min(Math.Min(v1[j] + 1, v0[j + 1] + 1), v0[j] + cost);
                }
                for (var j = 0; j < v0.Length; ++j)
                    v0[j] = v1[j];
            }
            return v1[t.Length];
        }

        [SecurityCritical]
        private static int DamerauLevenshteinDistance(SecureString pwd, SecureString newPwd)
        {
            var s = pwd.ToUnsecureString();
            var t = newPwd.ToUnsecureString();
            // When one side is empty, the distance is the other side's length, since each of its
            // characters must be inserted; both sides empty gives 0.
            if (String.IsNullOrEmpty(s))
            {
                if (String.IsNullOrEmpty(t))
                    return 0;
                return t.Length;
            }
            if (String.IsNullOrEmpty(t))
            {
                if (String.IsNullOrEmpty(s))
                    return 0;
                return s.Length;
            }
            var length1 = s.Length;
            var length2 = t.Length;
            // matrix[i, j] holds the distance between the first i characters of s and the first j
            // characters of t. The first row and column count up from 0, because turning a prefix
            // into empty text takes one deletion per character.
            var matrix = new int[length1 + 1, length2 + 1];
            for (var i = 0; i <= matrix.GetUpperBound(0); i++)
                matrix[i, 0] = i;
            for (var j = 0; j <= matrix.GetUpperBound(1); j++)
                matrix[0, j] = j;
            for (var i = 1; i <= matrix.GetUpperBound(0); i++)
            {
                for (var j = 1; j <= matrix.GetUpperBound(1); j++)
                {
                    var cost = s[i - 1] == t[j - 1] ? 0 : 1;
                    var vertical = matrix[i - 1, j] + 1;
                    var horizontal = matrix[i, j - 1] + 1;
                    var diagonal = matrix[i - 1, j - 1] + cost;
                    matrix[i, j] = Math.Min(vertical, Math.Min(horizontal, diagonal));
                    // Transposition case: when the last two characters are swapped, the cell can
                    // come from two rows and two columns back plus cost. For "ab" against "ba"
                    // this gives 0 + 1 = 1 instead of 2.
                    if (i > 1 && j > 1 && s[i - 1] == t[j - 2] && s[i - 2] == t[j - 1])
                        matrix[i, j] = Math.Min(matrix[i, j], matrix[i - 2, j - 2] + cost);
                }
            }
            // The bottom-right cell covers both whole strings.
            return matrix[matrix.GetUpperBound(0), matrix.GetUpperBound(1)];
        }
    }
}
