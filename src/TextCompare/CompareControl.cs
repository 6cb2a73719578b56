/*
 * Routes each comparison to the ICompareControl registered for its CompareOption, String or Char,
 * and wraps that controller's output in a CompareResult.
 */
using System.Collections.Generic;

namespace TextCompare
{
    internal class CompareControl
    {
        public CompareControl()
        {
            // The two entries are the only options handled; any other option makes the dictionary
            // indexer throw KeyNotFoundException.
            this.Controllers = new Dictionary<CompareOption, ICompareControl>();
            this.Controllers.Add(CompareOption.String, new CompareStringControl());
            this.Controllers.Add(CompareOption.Char, new CompareCharControl());
        }

        /// <summary>
        /// C# evaluates arguments left to right, so CorrectPercent is read after
        /// GenerateComparedText has run on these texts.
        /// </summary>
        public CompareResult Compare(string source, string target, CompareOption compareOption)
        {
            return new CompareResult(
                this.Controllers[compareOption].GenerateComparedText(source, target),
                this.Controllers[compareOption].CorrectPercent,
                compareOption);
        }

        public ITextMatcher TextMatcher(string source, string target, CompareOption compareOption)
        {
            return this.Controllers[compareOption].TextMatcher(source, target);
        }

        private IDictionary<CompareOption, ICompareControl> Controllers { get; set; }
    }
}
