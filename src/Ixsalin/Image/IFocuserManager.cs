using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IFocuserManager : IShutdown
    {
        ISetableSmartHandler<FocuserType> Type { get; }

        ISetableSmartHandler<IFocuser> SelectedFocuser { get; }

        IFocuser Focuser { get; }

        ISmartAction ChooseFocuser { get; }

        IArray<IFocuser> Focusers { get; }
    }
}
