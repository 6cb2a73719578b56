/*
 * Follows the same flow as the character comparison but uses a StringTextMatcher. CorrectPercent
 * holds the result of the most recent comparison and is overwritten by each new call.
 */
using System.Collections.Generic;
namespace TextCompare
{
    class CompareStringControl : ICompareControl
    {
        public IEnumerable<MatchPoint> GenerateComparedText(string source, string target)
        {
            return Compare(source, target);
        }

        private IEnumerable<MatchPoint> Compare(string sourceText, string targetText)
        {
            TextMatch match = new TextMatch(TextMatcher(sourceText, targetText));
            var result = match.Match();
            this.CorrectPercent = match.CorrectPercent;
            return result;
        }

        /// <summary>
        /// Returns a new matcher on each call, separate from the one a comparison uses internally.
        /// </summary>
        public ITextMatcher TextMatcher(string sourceText, string targetText)
        {
            return new StringTextMatcher(sourceText, targetText);
        }

        public double CorrectPercent { get; set; }
    }
}
