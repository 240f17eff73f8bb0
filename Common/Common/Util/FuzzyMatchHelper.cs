using System;
using System.Collections.Generic;
using System.Linq;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// Pairs the items of two lists one to one: first the pairs that match exactly, then the nearest remaining pairs;
    /// what is left unpaired on each side stays in UnmatchedSideA and UnmatchedSideB.
    /// </summary>
    public class FuzzyMatchHelper<TA, TB>
    {
        public FuzzyMatchHelper(IEnumerable<TA> sideA, IEnumerable<TB> sideB)
        {
            UnmatchedSideA = sideA?.ToList() ?? new List<TA>();
            UnmatchedSideB = sideB?.ToList() ?? new List<TB>();
        }

        public List<TA> UnmatchedSideA { get; }

        public List<TB> UnmatchedSideB { get; }

        /// <summary>
        /// Pairs each item of side A with the first unpaired item of side B that matches it.
        /// </summary>
        public void Match(Func<TA, TB, bool> isMatch, Action<TA, TB> onMatch)
        {
            foreach (var a in UnmatchedSideA.ToList())
            {
                var index = UnmatchedSideB.FindIndex(b => isMatch(a, b));
                if (index >= 0)
                {
                    var b = UnmatchedSideB[index];
                    UnmatchedSideA.Remove(a);
                    UnmatchedSideB.RemoveAt(index);
                    onMatch(a, b);
                }
            }
        }

        /// <summary>
        /// Pairs the nearest remaining items, nearest pair first, as long as their distance is below the maximum.
        /// </summary>
        public void FuzzyMatch(Func<TA, TB, double> distance, Action<TA, TB> onMatch, double maxDistance)
        {
            while (UnmatchedSideA.Count > 0 && UnmatchedSideB.Count > 0)
            {
                var nearest = UnmatchedSideA
                    .SelectMany(a => UnmatchedSideB.Select(b => new { A = a, B = b, Distance = distance(a, b) }))
                    .OrderBy(pair => pair.Distance)
                    .First();
                if (nearest.Distance >= maxDistance)
                {
                    return;
                }
                UnmatchedSideA.Remove(nearest.A);
                UnmatchedSideB.Remove(nearest.B);
                onMatch(nearest.A, nearest.B);
            }
        }
    }
}
