/*
 * Builds the HTML report and the .dct file the way the view models do, then checks both. The
 * report test HTML-encodes the original before appending it but appends the formatter's output
 * unchanged. The file tests write a media path string and then a SaveResult with BinaryFormatter.
 * They read both back in that order through MainWindowViewModel's private nested SaveFileBinder,
 * which is fetched by reflection. A stream holding an ArrayList must fail with
 * SerializationException.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DictationTool.ViewModel;
using TextCompare;
using Xunit;

namespace DictationTool.Tests
{
    /// <summary>
    /// The HTML report and the .dct file, built as DictationViewModel and MainWindowViewModel build
    /// them.
    /// </summary>
    public class SaveTests
    {
        private CompareControl compareController = new CompareControl();

        [Fact]
        public void HtmlReportHoldsOriginalAndMarkedDictation()
        {
            // The newline and the < and & characters check that the report shows them encoded,
            // with the newline as <br/>.
            var original = "Hello, world!\nBye <3 & go.";
            var typed = "Hello, word!\nBye <3 & go.";
            var result = this.compareController.Compare(original, typed, CompareOption.String);

            var builder = new HtmlBuilder("Lesson 1");
            builder.Append("Original", WebUtility.HtmlEncode(original));
            var formatter = new HtmlFormatter();
            // Passing result.CompareOption keeps the matcher's word units in step with the point
            // indexes from Compare.
            formatter.Write(this.compareController.TextMatcher(original, typed, result.CompareOption), result.MatchPoints);
            builder.Append("Dictation", formatter.HtmlContent);
            var html = builder.HtmlContent;

            Assert.StartsWith("<html><body><h1>Lesson 1</h1>", html);
            Assert.Contains("<h4>Original</h4><p>Hello, world!<br/>Bye &lt;3 &amp; go.</p>", html);
            // Matched runs come out as black spans and typed-only units as red del.
            Assert.Contains("<h4>Dictation</h4><p><span style='color:#000000'>Hello, </span><del style='color:#FF0000'>word</del>", html);
            Assert.Contains("Bye &lt;3 &amp; go.</span></p>", html);
            Assert.EndsWith("</body></html>", html);
        }

        [Fact]
        public void DictationFileIsReadBackThroughTheBinder()
        {
            var compared = this.compareController.Compare("abcdef", "abdeXf", CompareOption.Char);
            var stream = new MemoryStream();
            var writer = new BinaryFormatter();
            // The stream is read in write order, so the path must be deserialized before the
            // SaveResult.
            writer.Serialize(stream, @"C:\media\lesson.mp3");
            writer.Serialize(stream, new SaveResult("abcdef", "abdeXf", compared));
            stream.Position = 0;

            // Only the reader gets the binder, because binding applies to types named in the
            // stream as it is deserialized.
            var reader = new BinaryFormatter() { Binder = CreateBinder() };
            var mediaPath = reader.Deserialize(stream) as string;
            var saveResult = reader.Deserialize(stream) as SaveResult;

            Assert.Equal(@"C:\media\lesson.mp3", mediaPath);
            // OrignalText is the property's spelling and must stay as written.
            Assert.Equal("abcdef", saveResult.OrignalText);
            Assert.Equal("abdeXf", saveResult.DictationText);
            Assert.Equal(84, saveResult.Compared.CorrectPercent);
            Assert.Equal(CompareOption.Char, saveResult.Compared.CompareOption);
            // MatchPoint has no Equals override, so the points are compared as tuples of X, Y and
            // Direction, not by reference.
            Assert.Equal(
                compared.MatchPoints.Select(p => Tuple.Create(p.X, p.Y, p.Direction)),
                saveResult.Compared.MatchPoints.Select(p => Tuple.Create(p.X, p.Y, p.Direction)));
        }

        [Fact]
        public void DictationFileWithAForeignTypeIsRefused()
        {
            var stream = new MemoryStream();
            // Written without a binder, so the refusal can only come from the reader's binder.
            new BinaryFormatter().Serialize(stream, new ArrayList { "x" });
            stream.Position = 0;

            var reader = new BinaryFormatter() { Binder = CreateBinder() };

            Assert.Throws<SerializationException>(() => reader.Deserialize(stream));
        }

        private static SerializationBinder CreateBinder()
        {
            // The binder is a non-public nested type, so it is found with BindingFlags.NonPublic.
            // Activator then needs a parameterless constructor.
            var binderType = typeof(MainWindowViewModel).GetNestedType("SaveFileBinder", BindingFlags.NonPublic);
            return (SerializationBinder)Activator.CreateInstance(binderType);
        }
    }
}
