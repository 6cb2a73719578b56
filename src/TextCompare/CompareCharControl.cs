/*
 * Runs a character comparison. It builds a CharTextMatcher, lets TextMatch produce the match
 * points, and keeps the match's CorrectPercent for reading after GenerateComparedText returns.
 */
using System.Collections.Generic;
namespace TextCompare
{
    class CompareCharControl : ICompareControl
    {
        public IEnumerable<MatchPoint> GenerateComparedText(string source, string target)
        {
            return Compare(source, target);
        }

        private IEnumerable<MatchPoint> Compare(string source, string target)
        {
            TextMatch match = new TextMatch(TextMatcher(source, target));
            var result = match.Match();
            // Read only after Match has run. Each comparison overwrites the value left by the one
            // before it.
            CorrectPercent = match.CorrectPercent;
            return result;
        }

        public ITextMatcher TextMatcher(string sourceText, string targetText)
        {
            return new CharTextMatcher(sourceText, targetText);
        }

        public double CorrectPercent { get; set; }
    }
}
