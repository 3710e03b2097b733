/*
 * Gives double its empty, holder and concrete range classes. The concrete class can only be built
 * through its static factories, and each passes ValueMaths.Double so the shared base does its
 * arithmetic on doubles.
 */
using System;

namespace Ixsalin.Core
{
    public class SmartRangeDoubleEmpty: SmartRangeBaseEmpty<double>, ISmartRangeDouble
    {
        public SmartRangeDoubleEmpty()
        {
        }
    }

    public class SmartRangeDoubleHolder: SmartRangeBaseHolder<double>, ISmartRangeDouble
    {
        public SmartRangeDoubleHolder( ): base()
        {
        }

        /// <summary>
        /// Only an ISmartRangeDouble can be wrapped, so the holder keeps the double typing of the
        /// range it forwards to.
        /// </summary>
        public SmartRangeDoubleHolder(ISmartRangeDouble range): base()
        {
            SetFrom(range);
        }
    }

    public class SmartRangeDouble: SmartRangeBase<double>, ISmartRangeDouble
    {
        /// <summary>
        /// One shared empty instance is handed to every caller of Empty.
        /// </summary>
        static ISmartRangeDouble empty = new SmartRangeDoubleEmpty();

        static public ISmartRangeDouble Empty
        {
            get { return empty; }
        }

        private SmartRangeDouble() : base(ValueMaths.Double)
        {
        }

        private SmartRangeDouble(double min, double max, double initValue, double increment): base(min, max, initValue, increment, ValueMaths.Double)
        {
        }

        private SmartRangeDouble(params double[] list) : base(ValueMaths.Double, list)
        {
        }

        /// <summary>
        /// The value is assigned only after the base has built the range from list, so it replaces
        /// whatever starting value the base set.
        /// </summary>
        private SmartRangeDouble(double value, params double[] list) : base(ValueMaths.Double, list)
        {
            Value.Value = value;
        }

        static public SmartRangeDouble CreateLinear(double min, double max, double initValue, double increment)
        {
            return new SmartRangeDouble(min, max, initValue, increment);
        }

        static public SmartRangeDouble CreateList(params double[] list)
        {
            return new SmartRangeDouble(list);
        }

        static public SmartRangeDouble CreateList(double value, params double[] list)
        {
            return new SmartRangeDouble(value, list);
        }
    }
}
