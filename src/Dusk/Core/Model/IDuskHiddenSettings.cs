using Ixsalin.Core;

namespace Dusk.Core.Model
{
    /// <summary>
    /// Hidden settings of Dusk
    /// </summary>
    public interface IDuskHiddenSettings
    {
        ISetableSmartHandler<bool> AllowMockGuideCamera { get; }
        ISetableSmartHandler<string> MockGuideCameraImageFile { get; }
    }
}
