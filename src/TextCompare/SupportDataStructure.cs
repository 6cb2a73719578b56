/*
 * Declares a matcher contract that exposes both strings, their lengths, index-pair comparison and
 * substring extraction, plus the step directions a comparison path can take.
 */
namespace TextCompare
{
    interface ITextMatcher
    {
        string Source { get; }
        string Target { get; }
        int SourceCount { get; }
        int TargetCount { get; }
        bool Compare(int i, int j);
        string GetSourceSubString(int startPoint, int endPoint);
        string GetTargetSubString(int startPoint, int endPoint);
    }

    public enum Direction
    { 
        None = 0,
        Down,
        Right,
        DownRight
    }
}
