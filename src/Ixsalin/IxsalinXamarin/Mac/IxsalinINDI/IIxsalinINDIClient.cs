using Ixsalin.Core;

namespace Ixsalin.IxsalinXamarin.Mac.IxsalinINDI {
    /// <summary>
    /// Core definition of INDI.
    /// </summary>
    public interface IIxsalinINDIClient {
        /// <summary>
        /// Where to connect too.
        /// </summary>
        ISetableSmartHandler<string> Host { get; }
        /// <summary>
        /// which port of the server to connect to.
        /// </summary>
        ISetableSmartHandler<int> Port { get; }

        /// <summary>
        /// Toggle for connecting and disconnecting.
        /// </summary>
        ISmartToggle ConnectToggle { get; }

        /// <summary>
        /// Focuser device manager.
        /// </summary>
        IxsalinINDIFocuserManager FocuserManager { get; }
    }
}
