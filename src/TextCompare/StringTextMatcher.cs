/*
 * Word-level ITextMatcher. Both texts are split by SplitWord into arrays of pieces, and the
 * indexes i and j point into those arrays. Compare tests whether two pieces are equal, and the
 * substring methods rejoin an inclusive range of pieces.
 */
using System.Text;
using DictationTool.Common;

namespace TextCompare
{
    internal class StringTextMatcher : ITextMatcher
    {
        private string[] source;
        private string[] target;
        
        public StringTextMatcher(string source, string target)
        {
            this.Source = source;
            this.Target = target;
            this.source = SplitWord.SplitTo(source);
            this.target = SplitWord.SplitTo(target);
            // The counts are numbers of pieces, not characters.
            this.SourceCount = this.source.Length;
            this.TargetCount = this.target.Length;
        }

        public string Source { get; private set; }

        public string Target { get; private set; }

        public int SourceCount { get; private set; }

        public int TargetCount { get; private set; }

        public bool Compare(int i, int j)
        {
            // Uses string.Equals, which is an ordinal, case-sensitive comparison.
            return this.source[i].Equals(this.target[j]);
        }

        public string GetSourceSubString(int startPoint, int endPoint)
        {
            return this.GetSubString(this.source, startPoint, endPoint);
        }

        public string GetTargetSubString(int startPoint, int endPoint)
        {
            return this.GetSubString(this.target, startPoint, endPoint);
        }

        /// <summary>
        /// Joins pieces start through end inclusive with nothing between them; for example, pieces
        /// ab and cd over 0..1 give abcd. A start greater than end gives an empty string.
        /// </summary>
        private string GetSubString(string[] str, int start, int end)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = start; i <= end; i++)
            {
                sb.Append(str[i]);
            }

            return sb.ToString();
        }
    }
}
