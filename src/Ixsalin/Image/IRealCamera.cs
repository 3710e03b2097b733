using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IRealCamera : IControlableCamera
    {
        ISmartAction ClearHotPixels { get; }
        ISmartAction ReCalcHotPixels { get; }
        ISmartAction CancelHotPixelCalc { get; }
        ISmartFunction<IPermanentHotPixelResults> HotPixelCalcFinished { get; }
        ISmartHandler<DateTime> HotPixelCalcEndTime { get; }
        ISmartHandler<bool> HasHotPixels { get; }
        ISmartHandler<PermanentHotPixelCalcState> HotPixelCalcState { get; }
        ICameraColumnRepair ColumnRepair { get; }
    }
}
