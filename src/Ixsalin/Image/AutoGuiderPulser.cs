/*
 * Groups four single-direction pulse toggles that share the guider, the timing helper and the
 * pulse length, registers each one as a child, and keeps IsPulsing true while any of their IsOn
 * flags is true. Pulse routes a timed pulse to the toggle for the given direction.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class AutoGuiderPulser : BaseListener, IAutoGuiderPulser
    {
        SmartHandler<bool>         isPulsing;

        public AutoGuiderPulser( ITimingHelper timing, IGuiderControl guider, ISmartHandler<int> pulseMS )
        {
            North = AddChild<AutoGuiderPulseToggle>( new AutoGuiderPulseToggle( timing, guider, GuideDirection.North, pulseMS ) );
            South = AddChild<AutoGuiderPulseToggle>( new AutoGuiderPulseToggle( timing, guider, GuideDirection.South, pulseMS ) );
            West  = AddChild<AutoGuiderPulseToggle>( new AutoGuiderPulseToggle( timing, guider, GuideDirection.West, pulseMS ) );
            East  = AddChild<AutoGuiderPulseToggle>( new AutoGuiderPulseToggle( timing, guider, GuideDirection.East, pulseMS ) );

            isPulsing = new SmartHandler<bool>( false );

            // Any toggle's IsOn change re-evaluates the combined flag.
            AddListen( North.IsOn, () => AssertIsPulsing(), false );
            AddListen( South.IsOn, () => AssertIsPulsing(), false );
            AddListen( West.IsOn, () => AssertIsPulsing(), false );
            AddListen( East.IsOn, () => AssertIsPulsing(), false );
        }

        void AssertIsPulsing()
        {
            // True if at least one of the four directions is currently on.
            isPulsing.Value = (North.IsOn.Value || South.IsOn.Value || West.IsOn.Value || East.IsOn.Value);
        }

        public void Pulse( GuideDirection direction, int ms )
        {
            // A direction outside these four matches no case and is ignored.
            switch( direction )
            {
                case GuideDirection.North: North.Pulse( ms ); break;
                case GuideDirection.South: South.Pulse( ms ); break;
                case GuideDirection.West:  West.Pulse( ms );  break;
                case GuideDirection.East:  East.Pulse( ms );  break;
            }
        }

        public IAutoGuiderPulseToggle North
        {
            get; private set;
        }

        public IAutoGuiderPulseToggle South
        {
            get; private set;
        }

        public IAutoGuiderPulseToggle West
        {
            get; private set;
        }

        public IAutoGuiderPulseToggle East
        {
            get; private set;
        }

        public ISmartHandler<bool> IsPulsing
        {
            get { return isPulsing; }
        }
    }
}
