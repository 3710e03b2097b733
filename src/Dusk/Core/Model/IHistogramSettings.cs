using Ixsalin.Core;
using Ixsalin.Image;

namespace Dusk.Core.Model
{
    /// <summary>
    /// Settings for the histogram
    /// </summary>
    public interface IHistogramSettings
    {
        ISetableSmartHandler<HistogramAxisType> XAxisType { get; }
        ISetableSmartHandler<HistogramAxisType> YAxisType { get; }
    }
}
