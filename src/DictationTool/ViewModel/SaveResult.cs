/*
 * Serializable snapshot of a dictation: the original text, the typed dictation and the comparison
 * result, which may be null; it is stored in .dct files.
 */
using System;
using TextCompare;

namespace DictationTool.ViewModel
{
    [Serializable]
    internal sealed class SaveResult
    {
        public SaveResult(string original, string dictation, CompareResult compared)
        {
            this.OrignalText = original;
            this.DictationText = dictation;
            this.Compared = compared;
        }

        public string OrignalText { get; set; }
        public string DictationText { get; set; }
        public CompareResult Compared { get; set; }
    }
}
