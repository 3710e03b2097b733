namespace Ixsalin.Core
{
    public class SmartRangeBaseEmpty<T>: ISmartRangeBase<T>
    {
        SmartSetableHandlerEmpty<T>  value;

        public SmartRangeBaseEmpty()
        {
            value = new SmartSetableHandlerEmpty<T>();
            // Min and Max hold default(T), for example 0 for int or TimeSpan.Zero, and are never
            // reassigned after construction.
            Min = new SmartHandler<T>(default);
            Max = new SmartHandler<T>(default);
        }
        #region ISmartRance implementation
        public ISetableSmartHandler<T> Value
        {
            get { return value; }
        }

        /// <summary>
        /// Prev reads the same handler that Value exposes, so here it always equals Value.Value.
        /// </summary>
        public T Prev
        {
            get { return value.Value; }
        }

        public ISmartAction GoForward
        {
            get { return SmartAction.Empty; }
        }

        public ISmartAction GoBack
        {
            get { return SmartAction.Empty; }
        }

        public ISmartHandler<T> Min { get; private set; }

        public ISmartHandler<T> Max { get; private set; }
        #endregion
    }

    public class SmartRangeBaseHolder<T>: ISmartRangeBase<T>
    {
        ISmartRangeBase<T> range;
        SmartSettableHandlerHolder<T> value;
        SmartActionHolder goForward;
        SmartActionHolder goBack;
        SmartHandlerHolder<T> min;
        SmartHandlerHolder<T> max;


        /// <summary>
        /// With a null argument the wrappers stay unpointed, the same as after Clear.
        /// </summary>
        public SmartRangeBaseHolder(ISmartRangeBase<T> toHold=null)
        {
            value = new SmartSettableHandlerHolder<T>();
            goForward = new SmartActionHolder();
            goBack = new SmartActionHolder();
            min = new SmartHandlerHolder<T>();
            max = new SmartHandlerHolder<T>();

            if(toHold!=null)
            {
                SetFrom(toHold);
            }
        }

        public void Clear()
        {
            SetFrom(null);
        }

        /// <summary>
        /// Passing null clears all five wrappers; otherwise each wrapper is pointed at the matching
        /// member of toHold. Prev is not wrapped and is read from the stored range each time it is
        /// asked for.
        /// </summary>
        public void SetFrom(ISmartRangeBase<T> toHold)
        {
            range = toHold;

            if(toHold==null)
            {
                value.Clear();
                goForward.Clear();
                goBack.Clear();
                min.Clear();
                max.Clear();
            }
            else
            {
                value.SetHandler(toHold.Value);
                goForward.SetAction(toHold.GoForward);
                goBack.SetAction(toHold.GoBack);
                min.SetHandler(toHold.Min);
                max.SetHandler(toHold.Max);
            }
        }

        #region ISmartRange implementation
        public ISetableSmartHandler<T> Value
        {
            get { return value; }
        }

        /// <summary>
        /// While nothing is held, this returns default(T) rather than throwing.
        /// </summary>
        public T Prev
        {
            get
            {
                if(range!=null)
                {
                    return range.Prev;
                }

                return default;
            }
        }

        public ISmartAction GoForward
        {
            get { return goForward; }
        }

        public ISmartAction GoBack
        {
            get { return goBack; }
        }

        public ISmartHandler<T> Min
        {
            get { return min; }
        }

        public ISmartHandler<T> Max
        {
            get { return max; }
        }
        #endregion
    }
}
