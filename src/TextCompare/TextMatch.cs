using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TextCompare
{
    /// <summary>
    /// This class is a utility to compare two text.
    /// </summary>
    class TextMatch
    {
        /// <summary>
        /// Length of the longest common run of matched units, set by CalculateMatchPoint; it starts
        /// at 1 even when nothing matches.
        /// </summary>
        private int max;
        /// <summary>
        /// One flag per source/target pair: 1 where textMatcher.Compare(i, j) holds, else 0.
        /// </summary>
        private int[][] match;
        /// <summary>
        /// Suffix table sized one larger on each side so row SourceCount and column TargetCount
        /// stay 0 and act as the boundary for the backward fill.
        /// </summary>
        private int[][] matchPoint;
        private List<MatchPoint> minPath;
        private ITextMatcher textMatcher;

        /// <summary>
        /// Initialized the TextMatch object.
        /// </summary>
        /// <param name="textMatcher">The object to compare text.</param>
        public TextMatch(ITextMatcher textMatcher)
        {
            this.textMatcher = textMatcher;
        }

        /// <summary>
        /// Get the percent of text correct.
        /// </summary>
        public double CorrectPercent
        {
            get
            {
                // An empty path means no pair matched, so the share is 0 rather than the starting
                // max of 1.
                if (minPath.Count != 0)
                {
                    int n = textMatcher.SourceCount + textMatcher.TargetCount;
                    // Matched units count once on each side, hence the doubling. Example: max 3, 4
                    // source and 5 target units gives 6 / 9 * 100 = 66.67, rounded up to 67.
                    double percent = (max * 2 / (double)n) * 100;
                    return Math.Ceiling(percent);
                }
                return 0;
            }
        }

        /// <summary>
        /// Get a list of match information.
        /// </summary>
        public IEnumerable<MatchPoint> Match()
        {
            //in this example, Y side of the table is the target string，
            //and X side of the table is the source string.
            match = new int[textMatcher.SourceCount][];
            for (int i = 0; i < textMatcher.SourceCount; i++)
            {
                match[i] = new int[textMatcher.TargetCount];
            }
            matchPoint = new int[textMatcher.SourceCount + 1][];
            for (int i = 0; i < textMatcher.SourceCount + 1; i++)
            {
                matchPoint[i] = new int[textMatcher.TargetCount + 1];
            }
            // Order matters: the table fill sets max and the start points, the path is traced from
            // the chosen start, and only then is the unmatched head before that start prepended.
            CompletePath(CalculatePath(CalculateMatchPoint()));
            return minPath;
        }

        /// <summary>
        /// Calculate the match point, return the position of the max one.
        /// </summary>
        private List<MatchPoint> CalculateMatchPoint()
        {
            List<MatchPoint> maxPoints = new List<MatchPoint>();
            // A start point is recorded only when its value is at least 1, so pairs with no match
            // never become start points.
            max = 1;
            // Filled from the last unit backwards, so each cell reads the already filled cells
            // below, to the right and diagonal.
            for (int i = textMatcher.SourceCount - 1; i >= 0; i--)
            {
                for (int j = textMatcher.TargetCount - 1; j >= 0; j--)
                {
                    if (textMatcher.Compare(i, j))
                    {
                        match[i][j] = 1;
                        // Longest common run of the suffixes starting at i and j; the diagonal
                        // step adds 1 only on a match.
                        matchPoint[i][j] = GetMax(matchPoint[i + 1][j], matchPoint[i + 1][j + 1] + match[i][j], matchPoint[i][j + 1]);

                        if (matchPoint[i][j] > max)
                        {
                            max = matchPoint[i][j];
                            maxPoints.Clear();
                            maxPoints.Add(new MatchPoint(i, j));
                        }
                        else if (matchPoint[i][j] == max)
                        {
                            maxPoints.Add(new MatchPoint(i, j));
                        }
                    }
                    else
                    {
                        match[i][j] = 0;
                        matchPoint[i][j] = GetMax(matchPoint[i + 1][j], matchPoint[i + 1][j + 1] + match[i][j], matchPoint[i][j + 1]);
                    }
                }
            }
            return maxPoints;
        }

        /// <summary>
        /// Calculate the min path for every point, determine the min one and the position at the end.
        /// </summary>
        /// <param name="maxPoints">The points with max value.</param>
        /// <returns>x: position in the source string | y: position in the target string</returns>
        private Point CalculatePath(List<MatchPoint> maxPoints)
        {
            minPath = new List<MatchPoint>();
            Point point = new Point();
            if (maxPoints.Count != 0)
            {
                minPath = GeneratePath(maxPoints[0]);
                point.X = maxPoints[0].X;
                point.Y = maxPoints[0].Y;
                // Among start points with the same max, the one with the fewest segments wins; on
                // a tie the earlier one is kept.
                for (int i = 1; i < maxPoints.Count; ++i)
                {
                    var path = GeneratePath(maxPoints[i]);
                    if (minPath.Count > path.Count)
                    {
                        minPath = path;
                        point.X = maxPoints[i].X;
                        point.Y = maxPoints[i].Y;
                    }
                }
            }
            return point;
        }

        /// <summary>
        /// Generate path for the job, include the remaining part.
        /// </summary>
        private List<MatchPoint> GeneratePath(MatchPoint point)
        {
            List<MatchPoint> path = new List<MatchPoint>();
            int x = point.X;
            int y = point.Y;
            var state = Direction.None;
            while (x <= textMatcher.SourceCount - 1 && y <= textMatcher.TargetCount - 1)
            {
                // A match is taken greedily before skipping on either side.
                if (match[x][y] == 1)
                {
                    state = HandleState(path, x, state, Direction.DownRight);
                    x++;
                    y++;
                }
                else if (y + 1 < textMatcher.TargetCount && matchPoint[x][y] == matchPoint[x][y + 1])
                {
                    //right
                    state = HandleState(path, y, state, Direction.Right);
                    y++;
                }
                else if (x + 1 < textMatcher.SourceCount && matchPoint[x][y] == matchPoint[x + 1][y])
                {
                    //down
                    state = HandleState(path, x, state, Direction.Down);
                    x++;
                }
                else if (x + 1 == textMatcher.SourceCount && y + 1 == textMatcher.TargetCount)
                {
                    //this is the final step.
                    state = HandleState(path, y, state, Direction.Right);
                    state = HandleState(path, x, state, Direction.Down);
                    x++;
                    y++;
                }
            }
            // When the walk ends on a matched run, whatever is left on the longer side is added as
            // one trailing segment.
            if (state == Direction.DownRight)
            {
                //last step.
                if (x == textMatcher.SourceCount && y < textMatcher.TargetCount)
                {
                    //last right
                    path.Add(new MatchPoint(y, textMatcher.TargetCount - 1, Direction.Right));
                }
                else if (x < textMatcher.SourceCount && y == textMatcher.TargetCount)
                {
                    //last down
                    path.Add(new MatchPoint(x, textMatcher.SourceCount - 1, Direction.Down));
                }
            }
            return path;
        }

        /// <summary>
        /// Complete the path for the not matched part.
        /// </summary>
        /// <param name="point">The max point (x: source position; y: target position).</param>
        private void CompletePath(Point point)
        {
            //Complete the incompleted path.
            if (minPath.Count == 0)
            {
                return;
            }
            // Prepends the units before the start point as Right segments over the target and Down
            // segments over the source.
            if (point.X == 0 && point.Y != 0)
            {
                //all add to right.
                minPath.Insert(0, new MatchPoint(0, (int)point.Y - 1, Direction.Right));
                return;
            }
            if (point.X != 0 && point.Y == 0)
            {
                //all add to down.
                minPath.Insert(0, new MatchPoint(0, (int)point.X - 1, Direction.Down));
                return;
            }
            if (point.X != 0 && point.Y != 0)
            {
                minPath.Insert(0, new MatchPoint(0, (int)point.Y - 1, Direction.Right));
                minPath.Insert(1, new MatchPoint(0, (int)point.X - 1, Direction.Down));
            }
        }

        /// <summary>
        /// Handle the state of path.
        /// </summary>
        private Direction HandleState(List<MatchPoint> path, int position, Direction state, Direction direction)
        {
            // Consecutive steps in the same direction extend the last segment's end rather than
            // adding a new one.
            if (state == direction)
            {
                path.Last().Y = position;
            }
            else
            {
                state = direction;
                path.Add(new MatchPoint(position, position, direction));
            }
            return state;
        }

        /// <summary>
        /// Get the max value of the three.
        /// </summary>
        private int GetMax(int a, int b, int c)
        {
            return Math.Max(Math.Max(a, b), c);
        }


    }
}
