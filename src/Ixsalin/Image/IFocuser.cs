using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IFocuser
    {
        ISmartAction ChooseFocuser { get; }

        IDeviceConnection Connection { get; }

        ISmartHandler<int> Position { get; }

        ISmartRangeInt TargetPosition { get; }

        ISmartAction SetPosition { get; }

        ISmartHandler<bool> IsMoving { get; }
    }
}
