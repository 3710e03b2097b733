/*
 * Holds the four fitted V-curve parameters and a validity flag, raising an update through
 * FireUpdated after every Clear and Set.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FocusVCurveParams : BaseSimpleUpdatable, IFocusVCurveParams
    {
        public FocusVCurveParams()
        {
            this.Clear();
        }

        public void Clear()
        {
            this.A = 0;
            this.B = 0;
            this.C = 0;
            this.D = 0;
            this.IsValid = false;
            this.FireUpdated();
        }

        /// <summary>
        /// Set is the only path that makes IsValid true; Clear, which the constructor also runs,
        /// zeroes all four values and resets it to false.
        /// </summary>
        public void Set(double a, double b, double c, double d)
        {
            this.A = a;
            this.B = b;
            this.C = c;
            this.D = d;
            this.IsValid = true;
            this.FireUpdated();
        }

        public double A
        {
            get;
            private set;
        }

        public double B
        {
            get;
            private set;
        }

        public double C
        {
            get;
            private set;
        }

        public double D
        {
            get;
            private set;
        }

        public bool IsValid
        {
            get;
            private set;
        }
    }
}
