using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Recent FWHM readings against time and image number.
    /// </summary>
    public interface IFWHMMonitor : ISimpleUpdatable
    {
        IDataSet TimeSet { get; }

        IDataSet NmrImageSet { get; }

        double MaxFWHM { get; }

        bool HasFWHM { get; }

        double FWHM { get; }

        void Reset();
    }
}
