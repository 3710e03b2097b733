using Ixsalin.Core;
using Ixsalin.Image;

namespace Dusk.Core.Model
{
    /// <summary>
    /// Represents the dusk focus control
    /// </summary>
    public class DuskFocusControl : BaseListener, IDuskFocusControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="focuser">The focuser instance to use</param>
        /// <param name="timing">Timing</param>
        /// <param name="osHelper">The os helper</param>
        /// <param name="mmfFactory">The memory mapped file factory</param>
        /// <param name="dataDir">The data directory</param>
        /// <param name="camera">The camera</param>
        public DuskFocusControl(IFocuser focuser, ITimingHelper timing, IOSHelperImage osHelper, IIxsalinMemoryMappedFileFactory mmfFactory, string dataDir, ICamera2 camera)
        {
            this.Focuser = focuser;
            // The auto focuser drives this same focuser and takes its images from the given
            // camera.
            AutoFocuser = new Ixsalin.Image.AutoFocuser(timing, dataDir, Focuser, camera, mmfFactory);
        }

        #region properties

        /// <summary>
        /// Gets the focuser
        /// </summary>
        public IFocuser Focuser { get; }
        /// <summary>
        /// Gets the auto focuser
        /// </summary>
        public IAutoFocuser AutoFocuser { get; }

        #endregion
    }
}
