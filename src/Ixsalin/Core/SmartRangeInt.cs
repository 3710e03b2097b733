/*
 * Gives int its empty, holder and concrete range classes, plus a variant whose base also takes an
 * ITimingHelper. Both concrete classes are built only through static factories that pass
 * ValueMaths.Int to their base. Extension methods test whether any int range sits at either bound.
 */
using System;

namespace Ixsalin.Core
{
    //Start Range==========================
    public class SmartRangeIntEmpty: SmartRangeBaseEmpty<int>, ISmartRangeInt
    {
        public SmartRangeIntEmpty( ): base()
        {
        }
    }
    
    public class SmartRangeIntHolder: SmartRangeBaseHolder<int>, ISmartRangeInt
    {
        public SmartRangeIntHolder() : base()
        {
        }

        public SmartRangeIntHolder(ISmartRangeInt range) : base()
        {
            SetFrom(range);
        }
    }

    public static class ISmartRangeIntExtender
    {
        /// <summary>
        /// Compares the current value with Min by equality, so a range with Min 0 and Value 0 gives
        /// true, and Value 1 gives false.
        /// </summary>
        public static bool IsAtStart(this ISmartRangeInt range)
        {
            return range.Value.Value == range.Min.Value;
        }

        /// <summary>
        /// For Max 10, this is true only while Value is exactly 10.
        /// </summary>
        public static bool IsAtEnd(this ISmartRangeInt range)
        {
            return range.Value.Value == range.Max.Value;
        }
    }

    public class SmartRangeInt: SmartRangeBase<int>, ISmartRangeInt
    {
        /// <summary>
        /// A single empty instance is shared by every caller of Empty.
        /// </summary>
        static ISmartRangeInt empty = new SmartRangeIntEmpty();

        static public ISmartRangeInt Empty
        {
            get { return empty; }
        }

        private SmartRangeInt() : base(ValueMaths.Int)
        {
        }

        private SmartRangeInt(int min, int max, int initValue, int increment): base(min, max, initValue, increment, ValueMaths.Int)
        {
        }

        private SmartRangeInt(params int[] list) : base(ValueMaths.Int, list)
        {
        }

        static public SmartRangeInt CreateLinear(int min, int max, int initValue, int increment)
        {
            return new SmartRangeInt(min, max, initValue, increment);
        }

        static public SmartRangeInt CreateList(params int[] list)
        {
            return new SmartRangeInt(list);
        }
    }

    /// <summary>
    /// This class passes the timing helper to ThreadSafeSmartRangeBase together with the int
    /// arithmetic.
    /// </summary>
    public class ThreadSafeSmartRangeInt: ThreadSafeSmartRangeBase<int>, ISmartRangeInt
    {
        /// <summary>
        /// This is a separate empty instance from SmartRangeInt.Empty, though both are
        /// SmartRangeIntEmpty.
        /// </summary>
        static ISmartRangeInt empty = new SmartRangeIntEmpty();

        static public ISmartRangeInt Empty
        {
            get { return empty; }
        }

        private ThreadSafeSmartRangeInt(ITimingHelper timing) : base(timing, ValueMaths.Int)
        {
        }

        private ThreadSafeSmartRangeInt(ITimingHelper timing, int min, int max, int initValue, int increment): base(timing, min, max, initValue, increment, ValueMaths.Int)
        {
        }

        private ThreadSafeSmartRangeInt(ITimingHelper timing, params int[] list) : base(timing, ValueMaths.Int, list)
        {
        }

        /// <summary>
        /// The timing helper is required by every factory, because each constructor forwards it to
        /// the base.
        /// </summary>
        static public ThreadSafeSmartRangeInt CreateLinear(ITimingHelper timing, int min, int max, int initValue, int increment)
        {
            return new ThreadSafeSmartRangeInt(timing, min, max, initValue, increment);
        }

        static public ThreadSafeSmartRangeInt CreateList(ITimingHelper timing, params int[] list)
        {
            return new ThreadSafeSmartRangeInt(timing, list);
        }
    }
}
