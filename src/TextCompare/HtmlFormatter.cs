/*
 * Renders match points as HTML. Each point takes a range from the source or the target,
 * HTML-encodes it and wraps it in a style picked by the point's direction. DownRight ranges come
 * from the source in plain black, Down ranges from the source highlighted green, and Right ranges
 * from the target struck through in red. The markup is kept in HtmlContent, which is null until
 * Write first produces output and keeps its earlier value when Write returns early.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
namespace TextCompare
{
    class HtmlFormatter : IFormatter
    {
        private string htmlContent;
        public HtmlFormatter()
        {
        }

        public string HtmlContent
        {
            get { return htmlContent; }
        }

        static Dictionary<Direction, string> styles = new Dictionary<Direction, string>() {
            { Direction.Down, "<span style='background:#32CD32;color:#000000'>{0}</span>" },
            { Direction.Right, "<del style='color:#FF0000'>{0}</del>" },
            { Direction.DownRight, "<span style='color:#000000'>{0}</span>" },
	    };

        public void Write(ITextMatcher textMatcher, IEnumerable<MatchPoint> points)
        {
            // When either text counts as empty (whitespace-only texts included) or points is null,
            // nothing is written and the previous content stays.
            if (textMatcher.SourceCount == 0 || textMatcher.TargetCount == 0 || points == null) return;

            // With no match points, the whole target is struck out, followed by the whole source
            // highlighted.
            if (points.Count() == 0)
            {
                WriteAll(textMatcher.Source, textMatcher.Target);
                return;
            }

            WriteByPoint(textMatcher, points);
        }

        private void WriteAll(string source, string target)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(styles[Direction.Right], WebUtility.HtmlEncode(target));
            builder.AppendFormat(styles[Direction.Down], WebUtility.HtmlEncode(source));
            htmlContent = builder.ToString();
        }

        private void WriteByPoint(ITextMatcher textMatcher, IEnumerable<MatchPoint> points)
        {
            StringBuilder builder = new StringBuilder();
            // Points are written in sequence order, and a point with any other direction adds
            // nothing.
            foreach (var point in points)
            {
                switch (point.Direction)
                {
                    case Direction.DownRight:
                        // X and Y are passed as the inclusive start and end indexes of the range.
                        builder.AppendFormat(styles[Direction.DownRight], WebUtility.HtmlEncode(textMatcher.GetSourceSubString(point.X, point.Y)));
                        break;
                    case Direction.Down:
                        builder.AppendFormat(styles[Direction.Down], WebUtility.HtmlEncode(textMatcher.GetSourceSubString(point.X, point.Y)));
                        break;
                    case Direction.Right:
                        builder.AppendFormat(styles[Direction.Right], WebUtility.HtmlEncode(textMatcher.GetTargetSubString(point.X, point.Y)));
                        break;
                }
            }
            htmlContent = builder.ToString();
        }
    }
}
