/*
 * Serializable record of one comparison: the match points that drive rendering, the percentage
 * correct, and the option used. The option is needed later to rebuild a matcher of the same kind
 * for those points.
 */
using System;
using System.Collections.Generic;

namespace TextCompare
{
    [Serializable]
    internal class CompareResult
    {
        private IEnumerable<MatchPoint> matchPoints;
        private double correctPercent;
        private CompareOption compareOption;

        public CompareResult(IEnumerable<MatchPoint> matchPoints, double correctPercent, CompareOption compareOption)
        {
            this.matchPoints = matchPoints;
            this.correctPercent = correctPercent;
            this.compareOption = compareOption;
        }

        /// <summary>
        /// Leaves every field at its default: null points, 0 percent and the default option.
        /// </summary>
        public CompareResult()
        {
        }

        public IEnumerable<MatchPoint> MatchPoints
        {
            get { return matchPoints; }
        }

        public double CorrectPercent
        {
            get { return correctPercent; }
        }

        public CompareOption CompareOption
        {
            get { return compareOption; }
        }
    }
}
