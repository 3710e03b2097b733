using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// How far a running sequence has got with one row.
    /// </summary>
    public interface ISequenceRowProgress
    {
        int RowNumber { get; }

        int I { get; }

        int N { get; }

        bool On { get; }

        string Filename { get; }

        TimeSpan ExposureTime { get; }

        int Binning { get; }

        int FilterWheel { get; }

        string Script { get; }

        IProgress Progress { get; }

        ISmartHandler<SequencerRowProgressStatus> Status { get; }
    }
}
