/*
 * Holds one dictation: the original text, the typed dictation and the latest comparison between
 * them. A compare command runs CompareControl with the String or Char option, keeps the
 * CompareResult, renders it into a read-only RichTextBox, and publishes the elapsed time and
 * percentage correct. Editing either text marks the dictation unsaved and drops the result.
 * GetSaveResult and SetResult move the texts and result to and from SaveResult, and SaveToHtml
 * writes both texts and the marked-up comparison as HTML.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using MVVMFoundation;
using System.Diagnostics;
using System.Net;
using TextCompare;
using System.Text;

namespace DictationTool.ViewModel
{
    internal class DictationViewModel : ObservableObject
    {
        private bool isCompared;
        private string dictationText;
        private string originalText;
        private string correctPercent;
        private string totalTime;
        private RichTextBox comparedText;
        private CompareResult result;
        private bool select = true;

        /// <summary>
        /// One instance serves both the comparison and the matcher that is rebuilt later for
        /// rendering and HTML export.
        /// </summary>
        private CompareControl compareController = new CompareControl();

        public DictationViewModel()
        {
            this.Saved = true;
        }

        /// <summary>
        /// Edits to the texts or to ComparedText set this to false. It is set to true on
        /// construction, by GetSaveResult and at the end of SetResult. MainWindowViewModel reads it
        /// to decide whether to prompt for saving.
        /// </summary>
        public bool Saved { get; private set; }
        public string DictationText
        {
            get { return this.dictationText; }
            set
            {
                this.dictationText = value;
                this.Saved = false;
                // The last result's points index the old texts, so it is dropped with its rendering.
                this.result = null;
                this.ComparedText = null;
                this.RaisePropertyChanged("DictationText");
            }
        }

        public string OriginalText
        {
            get { return this.originalText; }
            set
            {
                this.originalText = value;
                this.Saved = false;
                // The last result's points index the old texts, so it is dropped with its rendering.
                this.result = null;
                this.ComparedText = null;
                this.RaisePropertyChanged("OriginalText");
            }
        }

        /// <summary>
        /// Holds a WPF control, not text. FormatCompareText replaces it with a new RichTextBox for
        /// each result, and null means there is nothing to show. MainWindowViewModel uses it to
        /// enable HTML export.
        /// </summary>
        public RichTextBox ComparedText
        {
            get { return this.comparedText; }
            set
            {
                this.comparedText = value;
                this.Saved = false;
                this.RaisePropertyChanged("ComparedText");
            }
        }

        public string CorrectPercent
        {
            get { return this.correctPercent; }
            set
            {
                this.correctPercent = value;
                this.RaisePropertyChanged("CorrectPercent");
            }
        }

        public string TotalTime
        {
            get { return this.totalTime; }
            set
            {
                this.totalTime = value;
                this.RaisePropertyChanged("TotalTime");
            }
        }

        /// <summary>
        /// Each read of this property returns a new RelayCommand with no can-execute condition;
        /// Compare itself ignores blank input.
        /// </summary>
        public ICommand CompareCharCommand
        {
            get 
            { 
                return new RelayCommand(() => 
                {
                    Compare(CompareOption.Char);
                }); 
            }
        }

        public ICommand CompareStringCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Compare(CompareOption.String);
                });
            }
        }

        public bool IsCompared
        {
            get { return this.isCompared; }
            set 
            { 
                this.isCompared = value;
                this.RaisePropertyChanged("IsCompared");
            }
        }

        public bool Select
        {
            get { return select; }
            set 
            { 
                select = value;
                this.RaisePropertyChanged("Select");
            }
        }

        /// <summary>
        /// Saved is set only when the snapshot is taken. A save dialog that is cancelled never
        /// reaches this point, and CheckSave relies on that to detect a cancelled save.
        /// </summary>
        public SaveResult GetSaveResult()
        {
            this.Saved = true;
            return new SaveResult(this.OriginalText, this.DictationText, this.result);
        }

        /// <summary>
        /// Restores a loaded file. Assigning the texts through their setters clears any result, so
        /// the stored result is put back only afterwards and then rendered. A null saveResult
        /// leaves the current texts unchanged.
        /// </summary>
        public void SetResult(SaveResult saveResult)
        {
            if (saveResult != null)
            {
                this.OriginalText = saveResult.OrignalText;
                this.DictationText = saveResult.DictationText;
                this.result = saveResult.Compared;
                this.FormatCompareText(this.result);
                // A file saved before any comparison carries a null result, which shows an empty
                // percentage; a stored 87.5 shows as 87.5 followed by a percent sign.
                this.CorrectPercent = result == null ? string.Empty : string.Format("{0}%", this.result.CorrectPercent);
            }

            // The setters above set Saved to false, so it is reset here so that a freshly loaded
            // file counts as saved.
            this.Saved = true;
        }

        /// <summary>
        /// Builds a page with the given title and two sections: the HTML-encoded original text, and
        /// the dictation marked up by HtmlFormatter from the stored match points. It reads
        /// this.result, so a comparison must exist; MainWindowViewModel's export command checks
        /// this through ComparedText.
        /// </summary>
        public string SaveToHtml(string title)
        {
            HtmlBuilder builder = new HtmlBuilder(title);

            builder.Append("Original", WebUtility.HtmlEncode(this.OriginalText));

            HtmlFormatter htmlFormatter = new HtmlFormatter();
            // Rebuilds the matcher from the current texts; editing either text drops the result, so
            // they are those the stored points were computed from.
            htmlFormatter.Write(compareController.TextMatcher(OriginalText, DictationText, this.result.CompareOption), this.result.MatchPoints);

            builder.Append("Dictation", htmlFormatter.HtmlContent);

            return builder.HtmlContent;
        }

        private void Compare(CompareOption compareOption)
        {
            // Both texts must be non-blank; otherwise the previous result, percentage and
            // IsCompared stay as they are.
            if (string.IsNullOrWhiteSpace(OriginalText) || string.IsNullOrWhiteSpace(DictationText))
            {
                return;
            }

            // The timing covers both the comparison and building the rendered RichTextBox.
            var sw = Stopwatch.StartNew();

            this.result = compareController.Compare(OriginalText, DictationText, compareOption);
            this.FormatCompareText(this.result);
            this.TotalTime = sw.Elapsed.ToString();
            this.CorrectPercent = string.Format("{0}%", this.result.CorrectPercent);

            this.IsCompared = true;
        }

        /// <summary>
        /// Rebuilds the matcher from the current texts with the result's option, then lets
        /// TextBlockFormatter write the match points into a new RichTextBox. Assigning ComparedText
        /// notifies the view and also marks the dictation unsaved.
        /// </summary>
        private void FormatCompareText(CompareResult result)
        {
            if (result != null)
            {
                this.ComparedText = new RichTextBox();
                TextBlockFormatter formatter = new TextBlockFormatter(this.ComparedText);
                formatter.Write(compareController.TextMatcher(OriginalText, DictationText, result.CompareOption), result.MatchPoints);
            }
            else
            {
                this.ComparedText = null;
            }
        }

        private CompareOption GetLanguage()
        {
            Encoding encoding = Encoding.UTF8;
            var firstChar = OriginalText.Substring(0, 1);
            byte[] encodedBytes = encoding.GetBytes(firstChar);
            if (firstChar.Length != encodedBytes.Length)
            {
                return CompareOption.Char;
            }

            return CompareOption.String;
        }
    }
}
