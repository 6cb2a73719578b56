using System;

namespace TextCompare
{
    /// <summary>
    /// A segment of the compare path: X and Y are its inclusive start and end unit index, in the
    /// text that Direction names. A start point from TextMatch holds a source index in X and a
    /// target index in Y. Written to .dct files inside CompareResult.
    /// </summary>
    [Serializable]
    internal class MatchPoint
    {
        public MatchPoint(int x, int y)
            : this(x, y, Direction.None)
        {
        }

        public MatchPoint(int x, int y, Direction direction)
        {
            this.X = x;
            this.Y = y;
            this.Direction = direction;
        }

        public int X { get; set; }
        public int Y { get; set; }
        public Direction Direction { get; private set; }
    }
}
