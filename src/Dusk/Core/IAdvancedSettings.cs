using Ixsalin.Core;

namespace Dusk.Core
{
    /// <summary>
    /// Advanced settings of Dusk
    /// </summary>
    public interface IAdvancedSettings
    {
        ISetableSmartHandler<bool> AutoConnect { get; }
        ISetableSmartHandler<bool> ShowScripting { get; }
        ISetableSmartHandler<bool> ShowHFR { get; }
        ISetableSmartHandler<bool> ShowGuide { get; }
        ISetableSmartHandler<bool> ShowFocuser { get; }
    }
}
