/*
 * Immutable sample pairing a focuser position with the value measured there; both are fixed by the
 * constructor and read by the V-curve fit.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FocusVCurveInfo : IFocusVCurveInfo
    {
        public FocusVCurveInfo(double focusPosition, double value)
        {
            this.FocusPosition = focusPosition;
            this.Value = value;
        }

        public double FocusPosition
        {
            get;
            private set;
        }

        public double Value
        {
            get;
            private set;
        }
    }
}
