/*
 * Runs CompareControl.Compare on short text pairs, both by character and by word, and checks three
 * results: the path of MatchPoints, the correct percent rounded up, and the HTML that
 * HtmlFormatter writes. When a test needs unit text or HTML, it builds a TextMatcher from the same
 * two texts and option, because the compare result holds only the points.
 */
using System.Linq;
using TextCompare;
using Xunit;

namespace DictationTool.Tests
{
    /// <summary>
    /// Compare by character and by word as DictationViewModel runs them through CompareControl.
    /// </summary>
    public class CompareTests
    {
        private CompareControl compareController = new CompareControl();

        [Fact]
        public void CompareByCharacterMarksMissedAndWrongCharacters()
        {
            // The c at source index 2 shows as Down 2-2 and the extra X at typed index 4 as Right
            // 4-4. DownRight ranges count in the source, so d and e are 3-4.
            var result = this.compareController.Compare("abcdef", "abdeXf", CompareOption.Char);

            Assert.Equal(
                new[] { "DownRight 0-1", "Down 2-2", "DownRight 3-4", "Right 4-4", "DownRight 5-5" },
                result.MatchPoints.Select(Describe));
            // Five matched characters of 6 + 6: 10 / 12 = 83.3, rounded up.
            Assert.Equal(84, result.CorrectPercent);
            Assert.Equal(CompareOption.Char, result.CompareOption);
        }

        [Fact]
        public void CompareByWordSplitsAtPunctuationAndSpaces()
        {
            var result = this.compareController.Compare("Hello, world!", "Hello, word!", CompareOption.String);
            // The matcher must get the same texts and option as Compare, or unit indexes would
            // point at different text.
            var matcher = this.compareController.TextMatcher("Hello, world!", "Hello, word!", CompareOption.String);

            Assert.Equal(
                new[] { "DownRight 0-3", "Right 4-4", "Down 4-4", "DownRight 5-6" },
                result.MatchPoints.Select(Describe));
            // Units 0 to 3 join back to "Hello, ", so a unit range can cover punctuation and
            // spaces as well as the word.
            Assert.Equal("Hello, ", matcher.GetSourceSubString(0, 3));
            // Unit 4 is the one replaced unit, "word" typed for "world", which matches Right 4-4
            // and Down 4-4.
            Assert.Equal("word", matcher.GetTargetSubString(4, 4));
            Assert.Equal("world", matcher.GetSourceSubString(4, 4));
            // The split gives 7 units a side (words, punctuation, spaces and empty entries); 6 match: 12 / 14 = 85.7, rounded up.
            Assert.Equal(86, result.CorrectPercent);
        }

        [Fact]
        public void NothingInCommonGivesNoPointsAndWritesBothTextsWhole()
        {
            var result = this.compareController.Compare("abc", "xyz", CompareOption.Char);
            var formatter = new HtmlFormatter();
            formatter.Write(this.compareController.TextMatcher("abc", "xyz", CompareOption.Char), result.MatchPoints);

            // With no shared unit, the path is empty and the percent is 0.
            Assert.Empty(result.MatchPoints);
            Assert.Equal(0, result.CorrectPercent);
            // With no points, the typed text is written whole as a red del first, then the
            // original whole in a green span.
            Assert.Equal(
                "<del style='color:#FF0000'>xyz</del><span style='background:#32CD32;color:#000000'>abc</span>",
                formatter.HtmlContent);
        }

        /// <summary>
        /// Flattens a point to "Direction X-Y" so a whole path compares as strings.
        /// </summary>
        private static string Describe(MatchPoint point)
        {
            return string.Format("{0} {1}-{2}", point.Direction, point.X, point.Y);
        }
    }
}
