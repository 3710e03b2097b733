/*
 * Holds a zoom level as a settable smart handler of double that starts at 1.0.
 */
namespace Ixsalin.Core
{
    public class ZoomLevelControl : IZoomLevelControl
    {
        public ZoomLevelControl()
        {
            Level = new SmartHandler<double>(1.0);
        }

        public ISetableSmartHandler<double> Level { get; private set; }
    }
}
