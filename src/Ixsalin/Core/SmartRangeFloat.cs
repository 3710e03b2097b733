/*
 * Gives float its empty, holder and concrete range classes, with the concrete range built only
 * through factories that pass ValueMaths.Float to the shared base.
 */
namespace Ixsalin.Core
{
    public class SmartRangeFloatEmpty: SmartRangeBaseEmpty<float>, ISmartRangeFloat
    {
        public SmartRangeFloatEmpty()
        {
        }
    }

    public class SmartRangeFloatHolder: SmartRangeBaseHolder<float>, ISmartRangeFloat
    {
        public SmartRangeFloatHolder() : base()
        {
        }

        /// <summary>
        /// Accepting only ISmartRangeFloat keeps the holder typed for float; the parameterless base
        /// call leaves the wrappers empty until SetFrom points them.
        /// </summary>
        public SmartRangeFloatHolder(ISmartRangeFloat range): base()
        {
            SetFrom(range);
        }
    }

    public class SmartRangeFloat: SmartRangeBase<float>, ISmartRangeFloat
    {
        /// <summary>
        /// A single empty instance is shared by every caller of Empty.
        /// </summary>
        static ISmartRangeFloat empty = new SmartRangeFloatEmpty();

        static public ISmartRangeFloat Empty
        {
            get { return empty; }
        }

        private SmartRangeFloat() : base(ValueMaths.Float)
        {
        }

        private SmartRangeFloat(float min, float max, float initValue, float increment): base(min, max, initValue, increment, ValueMaths.Float)
        {
        }

        private SmartRangeFloat(params float[] list) : base(ValueMaths.Float, list)
        {
        }

        /// <summary>
        /// Min, max, starting value and step go straight to the base together with the float
        /// arithmetic.
        /// </summary>
        static public SmartRangeFloat CreateLinear(float min, float max, float initValue, float increment)
        {
            return new SmartRangeFloat(min, max, initValue, increment);
        }

        static public SmartRangeFloat CreateList(params float[] list)
        {
            return new SmartRangeFloat(list);
        }
    }
}
