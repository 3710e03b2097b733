using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISequenceRow
    {
        ISmartHandler<Guid> ID { get; }

        ISetableSmartHandler<string> Filename { get; }

        ISetableSmartHandler<bool> On { get; }

        ISmartRangeInt Binning { get; }

        ISmartRangeTimeSpan ExposureTime { get; }

        ISmartRangeInt FilterWheel { get; }

        ISetableSmartHandler<string> Script { get; }
    }
}
