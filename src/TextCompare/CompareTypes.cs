/*
 * Declares a comparison-mode enum and two contracts: one produces match points and a text matcher
 * for two strings, the other writes them out.
 */
using System;
using System.Collections.Generic;

namespace TextCompare
{
    [Serializable]
    public enum CompareOption
    {
        String = 1,
        Char
    }
    interface ICompareControl
    {
        IEnumerable<MatchPoint> GenerateComparedText(string source, string target);
        ITextMatcher TextMatcher(string sourceText, string targetText);
        double CorrectPercent { get; set; }
    }

    interface IFormatter
    {
        void Write(ITextMatcher textMatcher, IEnumerable<MatchPoint> points);
    }
}
