using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IGuiderControlManager : IShutdown
    {
        ISetableSmartHandler<GuiderControlSource> Type { get; }

        ISmartAction ChooseTelescope { get; }

        IGuiderControl GuideControl { get; }

        ISetableSmartHandler<ITelescope> SelectedTelescope { get; }

        IArray<ITelescope> Telescopes { get; }
    }
}
