/*
 * Renders a comparison into a RichTextBox. The constructor makes the box read-only with automatic
 * scroll bars and gives it a single paragraph, and Write appends styled runs to that paragraph
 * from the match points. Matching spans appear plain, source-only spans have a lime-green
 * background, and target-only spans are red with a strikethrough.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace TextCompare
{
    internal class TextBlockFormatter : IFormatter
    {
        private Paragraph paragraph;

        public TextBlockFormatter(RichTextBox textBlock)
        {
            textBlock.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            textBlock.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            textBlock.IsReadOnly = true;
            FlowDocument document = new FlowDocument();
            this.paragraph = new Paragraph();
            document.Blocks.Add(paragraph);

            textBlock.Document = document;
        }

        public void Write(ITextMatcher textMatcher, IEnumerable<MatchPoint> points)
        {
            // Writes nothing if either text splits into no pieces or the points are null, so the
            // paragraph stays empty.
            if (textMatcher.SourceCount == 0 || textMatcher.TargetCount == 0 || points == null)
            {
                return;
            }

            // With an empty list, the whole target is written struck out, followed by the whole
            // source highlighted.
            if (points.Count() == 0)
            {
                this.WriteAll(textMatcher.Source, textMatcher.Target);
                return;
            }

            this.WriteByPoint(textMatcher, points);
        }

        private void WriteAll(string source, string target)
        {
            this.paragraph.Inlines.Add(new Run(target)
            {
                Foreground = new SolidColorBrush(Colors.Red),
                TextDecorations = TextDecorations.Strikethrough
            });
            this.paragraph.Inlines.Add(new Run(source)
            {
                Background = new SolidColorBrush(Colors.LimeGreen)
            });
        }

        /// <summary>
        /// Each point's X and Y are an inclusive start and end index. They are read from the source
        /// for DownRight and Down and from the target for Right, and any other direction writes
        /// nothing. Points are written in the order given.
        /// </summary>
        private void WriteByPoint(ITextMatcher textMatcher, IEnumerable<MatchPoint> points)
        {
            foreach (var item in points)
            {
                switch (item.Direction)
                {
                    case Direction.DownRight:
                        this.paragraph.Inlines.Add(new Run(textMatcher.GetSourceSubString(item.X, item.Y)));
                        break;
                    case Direction.Down:
                        this.paragraph.Inlines.Add(new Run(textMatcher.GetSourceSubString(item.X, item.Y))
                        {
                            Background = new SolidColorBrush(Colors.LimeGreen)
                        });
                        break;
                    case Direction.Right:
                        this.paragraph.Inlines.Add(new Run(textMatcher.GetTargetSubString(item.X, item.Y))
                        {
                            Foreground = new SolidColorBrush(Colors.Red),
                            TextDecorations = TextDecorations.Strikethrough
                        });
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
