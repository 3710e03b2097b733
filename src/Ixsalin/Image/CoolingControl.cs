/*
 * Provides helper extensions and four cooling-control implementations. CoolingControlEmpty is
 * always off. CoolingControlPassive holds fixed values and can show a temperature handler supplied
 * by the caller. CoolingControl talks to the camera DLL through a handle, and CoolingControlHolder
 * forwards to whichever control it was given. CoolingControl does nothing until SetHandle supplies
 * a non-zero handle. It then checks for temperature sensors and polls status, temperature, delta
 * and power in Cycle on a repeating timer. Its toggle either sends the set point to the DLL (Start
 * Cooling) or asks the DLL to warm up.
 */
using System;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class ICoolingControlExtender
    {
        /// <summary>
        /// The set point is written before On fires so that, for CoolingControl, DoStartCooling
        /// reads and sends the new value.
        /// </summary>
        public static void StartCooling( this ICoolingControl control, int temp )
        {
            control.SetPoint.Value.Value = temp;
            control.OnOffSwitch.On.Perform();
        }
        
        public static void WarmUp( this ICoolingControl control )
        {
            control.OnOffSwitch.Off.Perform();
        }

        public static string GetTempString( this ICoolingControl control)
        {
            // String concatenation of the double and the unit, e.g. -10.5 gives "-10.5°C".
            return "" + control.Temperature.Value + "°C";
        }

        public static string GetSetPointString( this ICoolingControl control )
        {
            return "" + control.SetPoint.Value.Value + "°C";
        }
    }

    [System.Reflection.Obfuscation( Exclude = true, Feature = "renaming" )]
    public class CoolingControlEmpty : ICoolingControl
    {
        /// <summary>
        /// One shared instance, returned by Empty.
        /// </summary>
        static ICoolingControl empty = new CoolingControlEmpty();

        public static ICoolingControl Empty
        {
            get { return empty; }
        }

        public CoolingControlEmpty()
        {
            HasCooling   = new SmartHandler<bool>( false );
            Status       = new SmartHandler<ArtemisCoolingStatus>( ArtemisCoolingStatus.Off );
            Temperature  = new SmartHandler<double>( 0.0 );
            Power        = new SmartHandler<double>( 0.0 );
            Delta        = new SmartHandler<double>( 0.0 );

            OnOffSwitch  = new SmartToggle( "Always Off" );
        }

        public ISmartHandler<bool> HasCooling
        {
            get; private set;
        }

        public ISmartHandler<ArtemisCoolingStatus> Status
        {
            get; private set;
        }

        public ISmartHandler<double> Temperature
        {
            get; private set;
        }

        public ISmartHandler<double> Power
        {
            get; private set;
        }

        public ISmartHandler<double> Delta
        {
            get; private set;
        }

        public ISmartRangeInt SetPoint
        {
            // Returns the shared SmartRangeInt.Empty rather than a range of its own.
            get { return SmartRangeInt.Empty; }
        }

        public ISmartToggle OnOffSwitch
        {
            get; private set;
        }
    }

    /// <summary>
    /// An ICoolingControl that provides some cooling functionality
    /// </summary>
    [System.Reflection.Obfuscation( Exclude = true, Feature = "renaming" )]
    public class CoolingControlPassive : ICoolingControl
    {
        SmartHandler<bool>                    hasCooling;
        SmartHandler<ArtemisCoolingStatus>    status;
        SmartHandlerHolder<double>            temperature;
        SmartHandler<double>                  power;
        SmartHandler<double>                  delta;
        SmartRangeInt                         setPoint;
        
        /// <summary>
        /// hasCooling true reports status Cooling, false reports Unknown. With no temp handler a
        /// private 0.0 handler is used; otherwise the caller's handler is wrapped so its values
        /// show through Temperature.
        /// </summary>
        public CoolingControlPassive( bool hasCooling, ISmartHandler<double> temp = null )
        {
            this.hasCooling       = new SmartHandler<bool>( hasCooling );
            this.status           = new SmartHandler<ArtemisCoolingStatus>( hasCooling ? ArtemisCoolingStatus.Cooling : ArtemisCoolingStatus.Unknown );

            temperature           = new SmartHandlerHolder<double>();
            
            if ( temp == null )
            {
                temperature.SetHandler( new SmartHandler<double>( 0.0 ) );
            }
            else
            {
                temperature.SetHandler( temp );
            }

            power                 = new SmartHandler<double>( 0.0 );
            delta                 = new SmartHandler<double>( 0.0 );
            // Set point range -40 to +20, starting at 0.
            setPoint              = SmartRangeInt.CreateLinear( -40, +20, 0, 1 );

            OnOffSwitch           = new SmartToggle( "-" );
        }

        public ISmartHandler<bool> HasCooling
        {
            get { return hasCooling; }
        }

        public ISmartHandler<ArtemisCoolingStatus> Status
        {
            get { return status; }
        }

        public ISmartHandler<double> Temperature
        {
            get { return temperature; }
        }

        public ISmartHandler<double> Power
        {
            get { return power; }
        }

        public ISmartHandler<double> Delta
        {
            get { return delta; }
        }

        public ISmartRangeInt SetPoint
        {
            get { return setPoint; }
        }

        public ISmartToggle OnOffSwitch
        {
            get; private set;
        }
    }

    /// <summary>
    /// An ICoolingControl that uses available DLL functionality.
    /// </summary>
    [System.Reflection.Obfuscation( Exclude = true, Feature = "renaming" )]
    public class CoolingControl : BaseTimeListener, ICoolingControl
    {       
        /// <summary>
        /// Static, so it applies to every CoolingControl. When true, each new non-zero handle is
        /// followed by a warm-up request.
        /// </summary>
        public static bool         SwitchCoolerOffOnConnect = false;

        IntPtr                     handle;

        ITestBench                 testBench;
        IArtemisDLL                artemisDLL;

        SmartHandler<bool>         hasCooling;
		SmartHandler<ArtemisCoolingStatus>   status;		
		SmartHandler<double>       temperature ;
        SmartHandler<double>       power;
		SmartHandler<double>       delta;
        SmartRangeInt              setPoint;

        /// <summary>
        /// Temperature at the last Start Cooling; Delta is measured from it. Example: started at
        /// 18.0, now -5.0, Delta -23.0.
        /// </summary>
        double                     startTemp;

        public CoolingControl( ITimingHelper timing, IArtemisDLL artemisDLL, ITestBench testBench = null )
            : base( timing )
        {
            this.testBench  = testBench;
            this.artemisDLL = artemisDLL;

            hasCooling      = new SmartHandler<bool>( false );
            status          = new SmartHandler<ArtemisCoolingStatus>( ArtemisCoolingStatus.Unknown );            
            temperature     = new SmartHandler<double>( 0.0 );
            power           = new SmartHandler<double>( 0.0 );
            delta           = new SmartHandler<double>( 0.0 );
            setPoint        = SmartRangeInt.CreateLinear( -40, +20, 0, 1 );

            // Start Cooling is enabled only while status is Off; Warm Up has no condition.
            // soonBool is true for any status other than Cooling and is passed to the toggle with
            // both actions.
            SmartAction   soon     = new SmartAction( () => DoStartCooling() , new SmartBoolHandler<ArtemisCoolingStatus>( status, new ArtemisCoolingStatus[] { ArtemisCoolingStatus.Off } ) );
            SmartAction   offt     = new SmartAction( () => DoWarmUp(), null );
            SmartBoolHandler<ArtemisCoolingStatus> soonBool = new SmartBoolHandler<ArtemisCoolingStatus>( status, (s) => status.Value != ArtemisCoolingStatus.Cooling );

			OnOffSwitch = new SmartToggle( soon, "Start Cooling", offt, "Warm Up", soonBool );

            handle        = IntPtr.Zero;

            // Set point edits reach the DLL only while cooling; see OnSetPointChanged.
            AddListen( setPoint.Value, () => OnSetPointChanged(), false );
            AddRepeat( () => Cycle(), "CoolingControl-Cycle", 1000 ); 

            // With the handle still zero this first Cycle returns at once.
            Cycle();
        }

        void Cycle()
        {
            // No camera handle: no DLL calls, and the handlers keep their last values.
            if ( handle == IntPtr.Zero )
                return;

            status.Value = artemisDLL.CoolingStatus( handle );

            // The DLL can report Unknown or Error while the cooler is in fact running. When a test
            // bench is present, camera power decides between Cooling and Off.
            if ( (ArtemisCoolingStatus)status == ArtemisCoolingStatus.Unknown || (ArtemisCoolingStatus)status == ArtemisCoolingStatus.Error )
            {
                // Before connect and disconnect, LE returns Unknown, but Artemis has actually turned the cooler on
                if ( testBench != null )
                {
                    status.Value = (testBench.CameraPower.IsOn.Value ? ArtemisCoolingStatus.Cooling : ArtemisCoolingStatus.Off);
                }
                else
                {
                    status.Value = status.Value;
                }
            }
            else
            {
                status.Value = status.Value;
            }
                                   
            // Without sensors (hasCooling false), status is forced to Off and no readings are
            // taken.
            if ( !hasCooling.Value )
            {
                status.Value = ArtemisCoolingStatus.Off;
                return;
            }

            double temp = 0.0;
            // Reads sensor 0 only. A failed read keeps the previous temperature and delta, and a
            // failed power read keeps the previous power.
            if ( artemisDLL.GetTemperatureSensorInfo( handle, 0, out temp ) )
            {
                temperature.Value = temp;
                delta.Value       = temp - startTemp;
            }
            
            double coolpwr;
            if ( artemisDLL.CoolingPowerPercent( handle, out coolpwr ) )
            {
                power.Value = coolpwr;              
            }
        }

        /// <summary>
        /// Repeating the same handle does nothing. A zero handle resets hasCooling, status and
        /// temperature, but leaves power and delta as they were. A non-zero handle enables cooling
        /// only if the DLL reports at least one temperature sensor. If the query fails or reports
        /// zero, hasCooling keeps its previous value.
        /// </summary>
        public void SetHandle( IntPtr value )
        {
            if ( handle == value )
                return;

            handle = value;

            if ( handle == IntPtr.Zero )
            {
                hasCooling.Value  = false;
                status.Value      = ArtemisCoolingStatus.Off;
                temperature.Value = 0.0;
                return;
            }

            // Runs before the sensor check; DoWarmUp calls Cycle, which reports Off while
            // hasCooling is still false.
            if ( SwitchCoolerOffOnConnect )
            {
                DoWarmUp();
            }

            int n = 0;
            if ( !artemisDLL.GetNmrTemperatureSensors( handle, out n ) )
                return;

            if ( n == 0 )
                return;

            hasCooling.Value = true;
            Cycle();
        }

        public void Disconnect()
        {
            SetHandle( IntPtr.Zero );
        }

        void OnSetPointChanged()
        {
            // While not cooling, the new value is not sent; DoStartCooling reads it when cooling
            // starts.
            if ( status.Value != ArtemisCoolingStatus.Cooling )
                return;

            artemisDLL.SetCooling( handle, setPoint.Value.Value );            
        }
        
        void DoStartCooling()
        {
            DebugReporter.WriteMessage("*** DoStartCooling ***");
            // The baseline is the last polled temperature, so Delta begins near zero.
            startTemp = temperature.Value;
            artemisDLL.SetCooling( handle, setPoint.Value.Value );
            // Poll at once so status and readings reflect the command without waiting for the
            // timer.
            Cycle();
        }
        
        void DoWarmUp()
        {
            artemisDLL.CoolerWarmUp( handle );            
            Cycle();
        }

		public ISmartHandler<bool> HasCooling
		{
            get { return hasCooling; }
		}

        public ISmartHandler<ArtemisCoolingStatus> Status
		{
            get { return status; }
		}

		public ISmartHandler<double> Temperature
		{
			get { return temperature; }
		}

		public ISmartHandler<double> Power
		{
			get { return power; }
		}

        public ISmartHandler<double> Delta
		{
            get { return delta; }
		}

        public ISmartRangeInt SetPoint
		{
            get { return setPoint; }
		}

		public ISmartToggle OnOffSwitch
		{
			get; private set;
		}
    }

    /// <summary>
    /// Forwards every member to the handlers of the control passed to Set. The holder objects
    /// themselves are created once, so consumers keep the same references while Set changes what
    /// they forward to. Set(null) clears them all.
    /// </summary>
    public class CoolingControlHolder : BaseHolder, ICoolingControl
    {
        SmartHandlerHolder<bool>                    hasCooling;
        SmartHandlerHolder<ArtemisCoolingStatus>    status;
        SmartHandlerHolder<double>                  temperature;
        SmartHandlerHolder<double>                  power;
        SmartHandlerHolder<double>                  delta;
        SmartRangeIntHolder                         setPoint;
        SmartToggleHolder                           onOffSwitch;

        public CoolingControlHolder( ICoolingControl control = null )
        {
            hasCooling  = new SmartHandlerHolder<bool>( false );
            status      = new SmartHandlerHolder<ArtemisCoolingStatus>();
            temperature = new SmartHandlerHolder<double>();
            power       = new SmartHandlerHolder<double>();
            delta       = new SmartHandlerHolder<double>();
            setPoint    = new SmartRangeIntHolder();
            // The cast selects the constructor overload that takes a string.
            onOffSwitch = new SmartToggleHolder( (string)null );

            Set( control );
        }

        public void Set( ICoolingControl coolingControl )
        {
            if ( coolingControl == null )
            {
                hasCooling.Clear();
                status.Clear();
                temperature.Clear();
                power.Clear();
                delta.Clear();
                setPoint.Clear();
                onOffSwitch.Clear();
                return;
            }

            hasCooling.SetHandler( coolingControl.HasCooling );
            status.SetHandler( coolingControl.Status );
            temperature.SetHandler( coolingControl.Temperature );
            power.SetHandler( coolingControl.Power );
            delta.SetHandler( coolingControl.Delta );
            setPoint.SetFrom( coolingControl.SetPoint );
            onOffSwitch.Set( coolingControl.OnOffSwitch );
        }

        public ISmartHandler<bool> HasCooling
        {
            get { return hasCooling; }
        }

        public ISmartHandler<ArtemisCoolingStatus> Status
        {
            get { return status; }
        }
        
        public ISmartHandler<double> Temperature
        {
            get { return temperature; }
        }

        public ISmartHandler<double> Power
        {
            get { return power; }
        }

        public ISmartHandler<double> Delta
        {
            get { return delta; }
        }

        public ISmartRangeInt SetPoint
        {
            get { return setPoint; }
        }

        public ISmartToggle OnOffSwitch
        {
            get { return onOffSwitch; }
        }
    }
}
