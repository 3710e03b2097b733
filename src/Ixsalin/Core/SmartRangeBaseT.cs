using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// A value kept inside a range: either linear (min, max and an increment) or a list of allowed
    /// values. Setting Value clamps it into the range (to the nearest list entry not below it for a
    /// list); GoForward and GoBack step it and can perform only while a step is possible.
    /// </summary>
    public class SmartRangeBase<T> : ISmartRangeBase<T>
    {
        private readonly IValueMaths<T> maths;
        private readonly ISetableSmartHandler<T> value;
        private readonly ISetableSmartHandler<T> min;
        private readonly ISetableSmartHandler<T> max;
        private readonly ISetableSmartHandler<bool> canGoForward;
        private readonly ISetableSmartHandler<bool> canGoBack;
        private readonly RangeValue rangeValue;
        private T increment;
        private T[] list;

        public SmartRangeBase(IValueMaths<T> maths) : this(null, maths)
        {
        }

        public SmartRangeBase(T min, T max, T initValue, T increment, IValueMaths<T> maths) : this(null, min, max, initValue, increment, maths)
        {
        }

        public SmartRangeBase(IValueMaths<T> maths, params T[] list) : this(null, maths, list)
        {
        }

        public SmartRangeBase(IValueMaths<T> maths, IArray<T> list) : this(null, maths, ToArray(list))
        {
        }

        protected SmartRangeBase(ITimingHelper timing, IValueMaths<T> maths)
        {
            this.maths = maths;
            value = CreateHandler(timing, default(T));
            min = CreateHandler(timing, default(T));
            max = CreateHandler(timing, default(T));
            canGoForward = CreateHandler(timing, false);
            canGoBack = CreateHandler(timing, false);
            rangeValue = new RangeValue(this);
            GoForward = new SmartAction(DoGoForward, canGoForward);
            GoBack = new SmartAction(DoGoBack, canGoBack);
            increment = default(T);
            list = null;
        }

        protected SmartRangeBase(ITimingHelper timing, T min, T max, T initValue, T increment, IValueMaths<T> maths) : this(timing, maths)
        {
            SetLinear(min, max, initValue, increment);
        }

        protected SmartRangeBase(ITimingHelper timing, IValueMaths<T> maths, params T[] list) : this(timing, maths)
        {
            SetList(list);
        }

        private static ISetableSmartHandler<U> CreateHandler<U>(ITimingHelper timing, U initValue)
        {
            if (timing == null)
            {
                return new SmartHandler<U>(initValue);
            }
            return new ThreadSafeSmartHandler<U>(timing, initValue);
        }

        private static T[] ToArray(IArray<T> list)
        {
            var array = new T[list.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = list[i];
            }
            return array;
        }

        /// <summary>
        /// Sets a linear range keeping the current increment.
        /// </summary>
        public void SetLinear(T min, T max, T value)
        {
            SetLinear(min, max, value, increment);
        }

        public void SetLinear(T min, T max, T value, T increment)
        {
            list = null;
            this.increment = increment;
            this.min.Value = min;
            this.max.Value = max;
            SetValue(value);
        }

        public void SetList(params T[] list)
        {
            this.list = list;
            if (list.Length > 0)
            {
                min.Value = list[0];
                max.Value = list[list.Length - 1];
                SetValue(list[0]);
            }
        }

        private T Clamp(T newValue)
        {
            if (list == null)
            {
                return maths.Bound(newValue, min.Value, max.Value);
            }
            if (list.Length == 0)
            {
                return newValue;
            }
            foreach (T item in list)
            {
                if (!maths.IsLessThan(item, newValue))
                {
                    return item;
                }
            }
            return list[list.Length - 1];
        }

        private void SetValue(T newValue)
        {
            T clamped = Clamp(newValue);
            if (!maths.AreEqual(clamped, value.Value))
            {
                Prev = value.Value;
                value.Value = clamped;
            }
            canGoForward.Value = maths.IsLessThan(value.Value, max.Value);
            canGoBack.Value = maths.IsMoreThan(value.Value, min.Value);
        }

        private void DoGoForward()
        {
            if (list == null)
            {
                SetValue(maths.Add(value.Value, increment));
                return;
            }
            int index = Array.FindIndex(list, item => maths.AreEqual(item, value.Value));
            if (index >= 0 && index < list.Length - 1)
            {
                SetValue(list[index + 1]);
            }
        }

        private void DoGoBack()
        {
            if (list == null)
            {
                SetValue(maths.Subtract(value.Value, increment));
                return;
            }
            int index = Array.FindIndex(list, item => maths.AreEqual(item, value.Value));
            if (index > 0)
            {
                SetValue(list[index - 1]);
            }
        }

        public ISetableSmartHandler<T> Value { get { return rangeValue; } }

        public T Prev { get; private set; }

        public ISmartAction GoForward { get; private set; }

        public ISmartAction GoBack { get; private set; }

        public ISmartHandler<T> Min { get { return min; } }

        public ISmartHandler<T> Max { get { return max; } }

        /// <summary>
        /// The range's Value as seen from outside: writes are clamped into the range.
        /// </summary>
        private class RangeValue : SmartHandler, ISetableSmartHandler<T>
        {
            private readonly SmartRangeBase<T> range;

            public RangeValue(SmartRangeBase<T> range)
            {
                this.range = range;
                range.value.Updated += FireUpdated;
            }

            public T Value
            {
                get { return range.value.Value; }
                set { range.SetValue(value); }
            }

            public void ClearValue()
            {
                range.SetValue(range.min.Value);
            }

            public override string ToString()
            {
                return range.value.ToString();
            }
        }
    }

    /// <summary>
    /// A SmartRangeBase whose handlers raise Updated on the timing helper's thread.
    /// </summary>
    public class ThreadSafeSmartRangeBase<T> : SmartRangeBase<T>
    {
        public ThreadSafeSmartRangeBase(ITimingHelper timing, IValueMaths<T> maths) : base(timing, maths)
        {
        }

        public ThreadSafeSmartRangeBase(ITimingHelper timing, T min, T max, T initValue, T increment, IValueMaths<T> maths) : base(timing, min, max, initValue, increment, maths)
        {
        }

        public ThreadSafeSmartRangeBase(ITimingHelper timing, IValueMaths<T> maths, params T[] list) : base(timing, maths, list)
        {
        }
    }
}
