using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.IxsalinXamarin.Mac.IxsalinINDI {
    /// <summary>
    /// Base interface for all telescope managers.
    /// </summary>
    public interface IIxsalinINDITelescopeManager : IArray<ITelescope> {
        /// <summary>
        /// The selected telescope
        /// </summary>
		ISetableSmartHandler<ITelescope> SelectedTelescope { get; }

        /// <summary>
        /// The telescope device.
        /// </summary>
        ITelescope Telescope { get; }
    }
}
