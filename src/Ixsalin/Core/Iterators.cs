/*
 * Lazy integer ranges. ForwardLoop yields from start up to but excluding end, and BackwardLoop
 * from start down to and including end. For example, ForwardLoop(0, 3) gives 0, 1, 2,
 * ForwardLoop(0, 5, 2) gives 0, 2, 4, and BackwardLoop(2) gives 2, 1, 0. The increment must be
 * positive for a stepped loop to finish.
 */
using System.Collections.Generic;

namespace Ixsalin.Core
{
    public class Iterators
    {
        public static IEnumerable<int> ForwardLoop(int start, int end)
        {
            for (int i = start; i < end; i++)
            {
                yield return i;
            }
        }

        public static IEnumerable<int> ForwardLoop(int start, int end, int increment)
        {
            int i = start;
            while (i < end)
            {
                yield return i;
                i += increment;
            }
        }

        public static IEnumerable<int> BackwardLoop(int start, int end = 0)
        {
            for (int i = start; i >= end; i--)
            {
                yield return i;
            }
        }

        public static IEnumerable<int> BackwardLoop(int start, int end, int increment)
        {
            int i = start;
            while (i >= end)
            {
                yield return i;
                i -= increment;
            }
        }
    }
}
