/*
 * A character-level matcher. It turns CRLF into LF in both texts, then reports their lengths,
 * compares single characters by index and cuts inclusive ranges out of either text. A null text
 * makes the constructor throw.
 */
namespace TextCompare
{
    class CharTextMatcher : ITextMatcher
    {
        public CharTextMatcher(string source, string target)
        {
            this.Source = source.Replace("\r\n","\n");
            this.Target = target.Replace("\r\n","\n");

            // A text of only whitespace counts as zero characters, so it is treated like an empty
            // one.
            SourceCount = string.IsNullOrWhiteSpace(Source) ? 0 : Source.Length;
            TargetCount = string.IsNullOrWhiteSpace(Target) ? 0 : Target.Length;
        }

        public string Source { get; private set; }
        public string Target { get; private set; }

        public int SourceCount { get; private set; }
        public int TargetCount { get; private set; }

        public virtual bool Compare(int i, int j)
        {
            // Characters match only when they are exactly equal, so case differences count as
            // mismatches.
            return Source[i].Equals(Target[j]);
        }

        public virtual string GetSourceSubString(int startIndex, int endIndex)
        {
            return SubString(Source, startIndex, endIndex);
        }

        public virtual string GetTargetSubString(int startIndex, int endIndex)
        {
            return SubString(Target, startIndex, endIndex);
        }

        private string SubString(string str, int start, int end)
        {
            // The end index is inclusive: start 2 and end 4 give a substring of length 3.
            return str.Substring(start, end - start + 1);
        }
    }
}
