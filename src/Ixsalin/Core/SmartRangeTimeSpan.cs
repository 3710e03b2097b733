/*
 * Gives TimeSpan its empty, holder and concrete range classes. The concrete range is built through
 * factories that pass ValueMaths.TimeSpan to the shared base, from bounds and a step, a params
 * array or an IArray.
 */
using System;

namespace Ixsalin.Core
{
    //Start Range==========================
    public class SmartRangeTimeSpanEmpty: SmartRangeBaseEmpty<TimeSpan>, ISmartRangeTimeSpan
    {
        public SmartRangeTimeSpanEmpty( ): base()
        {
        }
    }
    
    public class SmartRangeTimeSpanHolder: SmartRangeBaseHolder<TimeSpan>, ISmartRangeTimeSpan
    {
        public SmartRangeTimeSpanHolder() : base()
        {
        }

        /// <summary>
        /// Only an ISmartRangeTimeSpan can be wrapped, so a holder cannot forward to a range of
        /// another element type.
        /// </summary>
        public SmartRangeTimeSpanHolder(ISmartRangeTimeSpan range) : base()
        {
            SetFrom(range);
        }
    }

    public class SmartRangeTimeSpan: SmartRangeBase<TimeSpan>, ISmartRangeTimeSpan
    {
        /// <summary>
        /// Empty is typed as a TimeSpan range, so it can stand in where an
        /// ISmartRangeTimeSpan is required.
        /// </summary>
        static ISmartRangeTimeSpan empty = new SmartRangeTimeSpanEmpty();

        static public ISmartRangeTimeSpan Empty
        {
            get { return empty; }
        }

        private SmartRangeTimeSpan() : base(ValueMaths.TimeSpan)
        {
        }

        private SmartRangeTimeSpan(TimeSpan min, TimeSpan max, TimeSpan initValue, TimeSpan increment): base(min, max, initValue, increment, ValueMaths.TimeSpan)
        {
        }

        private SmartRangeTimeSpan(params TimeSpan[] list) : base(ValueMaths.TimeSpan, list)
        {
        }

        /// <summary>
        /// Lets a range be built from an existing IArray without first copying it into a TimeSpan
        /// array at the call site.
        /// </summary>
        private SmartRangeTimeSpan(IArray<System.TimeSpan> list) : base(ValueMaths.TimeSpan, list)
        {
        }

        static public SmartRangeTimeSpan CreateLinear(TimeSpan min, TimeSpan max, TimeSpan initValue, TimeSpan increment)
        {
            return new SmartRangeTimeSpan(min, max, initValue, increment);
        }

        static public SmartRangeTimeSpan CreateList(params TimeSpan[] list)
        {
            return new SmartRangeTimeSpan(list);
        }

        /// <summary>
        /// Same as the params overload, but the items come from an IArray.
        /// </summary>
        static public SmartRangeTimeSpan CreateList(IArray<System.TimeSpan> list)
        {
            return new SmartRangeTimeSpan(list);
        }
    }
}
