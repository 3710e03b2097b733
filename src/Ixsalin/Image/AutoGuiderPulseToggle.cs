/*
 * Runs timed guide pulses in one direction on a dedicated background thread, with On, Off and
 * Toggle actions and an IsOn flag. A request stores the state and the duration under padlock, then
 * signals the AutoResetEvent. The worker takes the request, marks it Pulsing and calls PulseGuide
 * in chunks of up to 1000 ms until the time is used up or the state changes, then marks it
 * PulseFinished. A repeating timer callback, Cycle, moves PulseFinished back to Idle and clears
 * IsOn. Only then is a new pulse accepted. Shutdown sets a flag and wakes the worker so that it
 * exits.
 */
using System;
using System.Threading;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class AutoGuiderPulseToggle : BaseTimeListener, IAutoGuiderPulseToggle
    {
        IGuiderControl             guider;
        GuideDirection             direction;
        SmartHandler<bool>         isOn;
        ISmartHandler<int>         pulseMS;
        SmartActionHolder          toggle;
        /// <summary>
        /// Wakes the worker thread; auto-reset, so each Set releases one WaitOne.
        /// </summary>
        AutoResetEvent             are;
       
        Thread                     thread;
        State                      state;
        Object                     padlock;
        bool                       isShutdown;
        /// <summary>
        /// The duration handed to the worker; written together with state under padlock so the
        /// worker reads a matching pair.
        /// </summary>
        int                        threadPulseMS;

        public AutoGuiderPulseToggle( ITimingHelper timing, IGuiderControl guider, GuideDirection direction, ISmartHandler<int> pulseMS )
            : base( timing )
        {
            this.guider    = guider;
            this.direction = direction;
            this.pulseMS   = pulseMS;

            isOn   = new SmartHandler<bool>( false );
            // On, Off and Toggle all take guider.HasGuiderControl as their condition; Toggle picks
            // DoOff or DoOn from the current IsOn value.
            On     = new SmartAction( () => DoOn(), guider.HasGuiderControl );
            Off    = new SmartAction( () => DoOff(), guider.HasGuiderControl );
            toggle = new SmartActionHolder( new SmartAction( () => { if ( isOn.Value ) DoOff(); else DoOn(); }, guider.HasGuiderControl ) );
            // The first letter of the direction name, e.g. North gives "N".
            Text   = new SmartHandler<string>( direction.ToString()[0].ToString() );

            isShutdown = false;

            state     = State.Idle;
            padlock   = new Object();
            are       = new AutoResetEvent( false );
            thread    = new Thread( Thread_Main );

            thread.Start();

            AddRepeat( () => Cycle(), String.Format( "AutoGuiderPulseToggle {0}", direction ) );
        }

        protected override void DoShutdown()
        {
            isShutdown = true;
            // Without this wake the worker would stay blocked in WaitOne and never see isShutdown.
            are.Set();
        }

        /// <summary>
        /// Called on the repeating timer. It resets only a PulseFinished state, so IsOn stays true
        /// for the whole pulse and for up to one timer period after it.
        /// </summary>
        void Cycle()
        {
            lock( padlock )
            {
                if( state != State.PulseFinished )
                    return;
                state = State.Idle;
                isOn.Value = false;
            }
        }

        /// <summary>
        /// Pulse with an explicit duration; the request is ignored unless the toggle is Idle, so it
        /// never interrupts or queues behind a running pulse.
        /// </summary>
        public void Pulse( int ms )
        {
            if ( Thread_GetState() != State.Idle )
                return;

            Thread_SetState( State.Pulse, ms );

            isOn.Value = true;

            are.Set();
        }

        void DoOn()
        {
            if ( Thread_GetState() != State.Idle )
                return;

            Thread_SetState( State.Pulse, pulseMS.Value );

            isOn.Value = true;

            are.Set();
        }

        /// <summary>
        /// Sets Cancelled whatever the state. A running pulse stops before its next chunk, so at
        /// most the current chunk of up to 1000 ms still completes. If the worker was waiting, the
        /// wake sends it straight to PulseFinished, and Cycle then returns it to Idle.
        /// </summary>
        void DoOff()
        {
            Thread_SetState( State.Cancelled );

            isOn.Value = false;

            are.Set();
        }

        void Thread_Main()
        {
            while( !isShutdown )
            {
                are.WaitOne();
                if( isShutdown )
                    return;

                int tms = 0;

                // Copy the duration and claim the request in one locked step; if the state is not
                // Pulse (for example Cancelled), the loop below is skipped.
                lock( padlock )
                {
                    tms = threadPulseMS;
                    if( state == State.Pulse )
                        state = State.Pulsing;
                }

                // Splits long pulses so the state is checked between chunks. Example: 2500 ms
                // gives calls of 1000, 1000 and 500; exactly 1000 ms gives one call of 1000.
                while( Thread_GetState() == State.Pulsing )
                {
                    if ( tms > 1000 )
                    {
                        guider.PulseGuide( direction, 1000 );
                        tms -= 1000;
                    }
                    else
                    {
                        guider.PulseGuide( direction, tms );
                        break;
                    }
                }

                // Set whether the pulse ran out or was cancelled; Cycle turns it back into Idle.
                Thread_SetState( State.PulseFinished );
            }
        }

        State Thread_GetState()
        {
            State state = State.Idle;

            lock( padlock )
            {
                state = this.state;
            }

            return state;
        }

        void Thread_SetState( State state )
        {
            lock( padlock )
            {
                this.state = state;
            }
        }

        void Thread_SetState( State state, int pulseMS )
        {
            lock( padlock )
            {
                this.state    = state;
                threadPulseMS = pulseMS;
            }
        }

        /// <summary>
        /// Lifecycle: Idle, then Pulse (requested), Pulsing (owned by the worker), PulseFinished,
        /// then Idle again via Cycle; Cancelled is set by Off.
        /// </summary>
        enum State
        {
            Idle,
            Pulse,
            Pulsing,
            PulseFinished,
            Cancelled,
        }
        
        public ISmartHandler<bool> IsOn
        {
            get { return isOn; }
        }

        public ISmartAction On
        {
            get; private set;
        }

        public ISmartAction Off
        {
            get; private set;
        }

        public ISmartAction Toggle
        {
            get { return toggle; }
        }

        public ISmartHandler<string> Text
        {
            get; private set;            
        }
    }
}
