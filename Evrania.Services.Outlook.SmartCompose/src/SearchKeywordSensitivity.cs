/*
 * Decides whether a subject should trigger a search, using a sensitivity level and a list of
 * recorded subjects. Callers add subjects with AddSubjectKeywords and clear them with
 * ResetSubjectKeywords. CanSearchSubject compares a new subject's normalized words against that
 * list, so its answer depends on what was added since the last reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evrania.Services.Outlook.SmartCompose.Settings;

namespace Evrania.Services.Outlook.SmartCompose
{
    public class SearchKeywordSensitivity
    {
        /// <summary>
        /// Holds distinct, lowercased subjects, so matches in CanSearchSubject are
        /// case-insensitive.
        /// </summary>
        private readonly List<string> _subjectHistory;

        public SearchSensitivityLevel SearchSensitivityLevel { get; set; }

        public SearchKeywordSensitivity(SearchSensitivityLevel subjectSensitivityLevel)
        {
            SearchSensitivityLevel = subjectSensitivityLevel;
            _subjectHistory = new List<string>();
        }


        public SearchKeywordSensitivity()
        {
            SearchSensitivityLevel = SmartComposeSettings.KeywordSearchSensitivityLevel;
            _subjectHistory = new List<string>();
        }

        public void AddSubjectKeywords(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return;

            // Lowercasing before the duplicate check makes subjects that differ only in case count
            // as one entry.
            text = text.ToLowerInvariant();

            if (_subjectHistory.Contains(text))
                return;

            _subjectHistory.Add(text);
        }

        public void ResetSubjectKeywords()
        {
            if (_subjectHistory.Any())
            {
                _subjectHistory.Clear();
            }
        }

        public bool CanSearchSubject(string subject)
        {
            if (string.IsNullOrWhiteSpace(subject))
                return false;

            if (SearchSensitivityLevel == SearchSensitivityLevel.High)
            {
                return true;
            }

            // If every word is shorter than the minimum token length, this yields a single empty
            // token, and every recorded subject contains it.
            var textItems = SearchTextNormalizer.GetText(subject).Split(' ');

            if (SearchSensitivityLevel == SearchSensitivityLevel.Medium || SearchSensitivityLevel == SearchSensitivityLevel.Low)
            {
                foreach (var item in _subjectHistory)
                {
                    // A word matches when it appears anywhere inside the recorded subject as a
                    // substring, not only as a whole word.
                    var found = textItems.All(textItem => item.Contains(textItem.ToLowerInvariant()));
                    if (found)
                    {
                        return false;
                    }
                }

                if (SearchSensitivityLevel == SearchSensitivityLevel.Low)
                {
                    var startMismatchCount = textItems.Length;
                    // Adds up matched words across all recorded subjects: with 4 words and one
                    // entry holding 2 of them, 2 < 3 allows the search, while holding 3 blocks it.
                    var endMismatchCount = _subjectHistory.Sum(item => textItems.Count(textItem => item.Contains(textItem.ToLowerInvariant())));

                    return endMismatchCount < startMismatchCount - 1;
                }

                return true;
            }

            // Levels other than High, Medium and Low never block a search.
            return true;
        }
    }
}
