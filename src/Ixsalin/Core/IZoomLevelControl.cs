namespace Ixsalin.Core
{
    /// <summary>
    /// Controls the zoom level.
    /// </summary>
    public interface IZoomLevelControl
    {
        /// <summary>
        /// Zoom level.
        /// </summary>
        ISetableSmartHandler<double> Level { get; }
    }
}
