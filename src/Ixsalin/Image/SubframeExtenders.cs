/*
 * Models a rectangular region of a camera frame as four ranged integers, X, Y, Width and Height,
 * kept within the sensor size. Subframe sets the ranges in SetCamera and listens to each value.
 * When a change would push the rectangle past the right or bottom edge, it adjusts the partner
 * value, then recomputes IsFullFrame and raises Updated. An isUpdating flag mutes those listeners
 * during its own bulk writes and corrections. SubframeHolder forwards to a replaceable subframe
 * and re-raises its Updated event. Extension methods set an absolute or a centred rectangle, and
 * SubframeVM wraps a subframe in a settings editor.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class ISubframeExtender
    {
        /// <summary>
        /// Writes the values one at a time in the order X, Y, Width, Height. On a Subframe each
        /// write runs its listener, which may correct another value before the next write.
        /// </summary>
        public static void Set( this ISubframe subframe, int x, int y, int width, int height )
        {
            subframe.X.Value.Value = x;
            subframe.Y.Value.Value = y;
            subframe.Width.Value.Value = width;
            subframe.Height.Value.Value = height;
        }

        /// <summary>
        /// Centres a region covering percent of each dimension. Example: percent 50 with Width max
        /// 1000 gives per 0.5 and h 0.25, so X 250 and Width 500. The locals w and h are fractions,
        /// not a width and a height.
        /// </summary>
        public static void SetCenter( this ISubframe subframe, double percent )
        {
            double per = percent * 0.01;
            double w = 1.0 - per;
            double h = w / 2.0;

            subframe.X.Value.Value      = Equation.ClosestInt( h * subframe.Width.Max.Value );
            subframe.Y.Value.Value      = Equation.ClosestInt( h * subframe.Height.Max.Value );

            subframe.Width.Value.Value  = Equation.ClosestInt( per * subframe.Width.Max.Value );
            subframe.Height.Value.Value = Equation.ClosestInt( per * subframe.Height.Max.Value );
        }

        /// <summary>
        /// Copies another subframe's four values through the same ordered writes.
        /// </summary>
        public static void Set( this ISubframe subframe, ISubframe value )
        {
            subframe.Set( value.X.Value.Value, value.Y.Value.Value, value.Width.Value.Value, value.Height.Value.Value );
        }
    }

    public class Subframe : BaseSimpleUpdatable, ISubframe
    {
        /// <summary>
        /// True while this class writes its own values, so the On* listeners skip re-entry.
        /// </summary>
        bool                       isUpdating;
        SmartRangeInt              x;
        SmartRangeInt              y;
        SmartRangeInt              w;
        SmartRangeInt              h;
        SmartHandler<bool>         isFullFrame;

        /// <summary>
        /// Sensor size from SetCamera; 0 until it is called. SetFullFrame and the edge corrections
        /// use these values.
        /// </summary>
        int                        maxWidth;
        int                        maxHeight;

        public Subframe()
        {
            // Every range is 0 to 0 until SetCamera gives real limits.
            x           = SmartRangeInt.CreateLinear( 0, 0, 0, 0 );
            y           = SmartRangeInt.CreateLinear( 0, 0, 0, 0 );
            w           = SmartRangeInt.CreateLinear( 0, 0, 0, 0 );
            h           = SmartRangeInt.CreateLinear( 0, 0, 0, 0 );
            isFullFrame = new SmartHandler<bool>( false );

            // Reads maxWidth and maxHeight when it runs, so it follows the latest SetCamera.
            SetFullFrame = new SmartAction( () => Set( 0, 0, maxWidth, maxHeight ) );

            isUpdating = false;
            maxWidth   = 0;
            maxHeight  = 0;

            AddListen( x.Value, () => OnX(), false );
            AddListen( y.Value, () => OnY(), false );
            AddListen( w.Value, () => OnW(), false );
            AddListen( h.Value, () => OnH(), false );
        }

        public Subframe( int width, int height )
            : this()
        {
            SetCamera( width, height );
        }

        public void SetCamera( int width, int height )
        {
            maxWidth  = width;
            maxHeight = height;

            // Listeners are muted while ranges change. Example: width 1920 gives X 0..1919 and
            // Width 1..1920, starting at 1920, which is a full frame.
            isUpdating = true;

            x.SetLinear( 0, width - 1, 0, 1 );
            y.SetLinear( 0, height - 1, 0, 1 );
            w.SetLinear( 1, width, width, 1 );
            h.SetLinear( 1, height, height, 1 );

            isFullFrame.Value = true;
            isUpdating        = false;
        }

        /// <summary>
        /// Listeners are muted, so no edge correction and no Updated event occur here; only
        /// IsFullFrame is recomputed.
        /// </summary>
        public void Set( int x, int y, int width, int height )
        {
            isUpdating = true;

            this.x.Value.Value = x;
            this.y.Value.Value = y;
            this.w.Value.Value = width;
            this.h.Value.Value = height;

            isUpdating = false;

            AssertIsFullFrame();
        }

        void OnX()
        {
            if ( isUpdating )
                return;
            isUpdating = true;

            int x = this.x.Value.Value;
            int w = this.w.Value.Value;

            // Moving X shrinks Width to fit. Example: maxWidth 1000, Width 600, X set to 500 gives
            // 1100 > 1000, so Width becomes 500.
            if ( x + w > maxWidth )
            {
                // x + w = max, w = max - x
                w = maxWidth - x;
                this.w.SetLinear( 1, maxWidth, w, 1 );
            }

            isUpdating = false;
            AssertIsFullFrame();
            FireUpdated();
        }

        void OnY()
        {
            if ( isUpdating )
                return;
            isUpdating = true;

            int y = this.y.Value.Value;
            int h = this.h.Value.Value;            

            // Same rule vertically: moving Y shrinks Height so that Y + Height equals maxHeight.
            if ( y + h > maxHeight )
            {
                // y+h = max, h = max-y
                h = maxHeight - y;
                this.h.SetLinear( 1, maxHeight, h, 1 );
            }

            isUpdating = false;
            AssertIsFullFrame();
            FireUpdated();
        }

        void OnW()
        {
            if ( isUpdating )
                return;
            isUpdating = true;

            int x = this.x.Value.Value;
            int w = this.w.Value.Value;
            
            // Widening moves X left instead. Example: maxWidth 1000, X 500, Width set to 700 gives
            // X = 300.
            if ( x + w > maxWidth )
            {
                // x+w = max, x = max-w
                x = maxWidth - w;
                this.x.SetLinear( 0, maxWidth-1, x, 1 );
            }

            isUpdating = false;
            AssertIsFullFrame();
            FireUpdated();
        }

        void OnH()
        {
            if ( isUpdating )
                return;
            isUpdating = true;

            int y = this.y.Value.Value;
            int h = this.h.Value.Value;                        

            // Growing Height moves Y up so that Y + Height equals maxHeight.
            if ( y + h > maxHeight )
            {
                // y+h = max, y = max-h
                y = maxHeight - h;
                this.y.SetLinear( 0, maxHeight-1, y, 1 );
            }

            isUpdating = false;
            AssertIsFullFrame();
            FireUpdated();
        }

        /// <summary>
        /// Full frame means origin 0,0 and a size equal to the sensor; any other value makes it
        /// false.
        /// </summary>
        void AssertIsFullFrame()
        {
            if ( x.Value.Value != 0 )
            {
                isFullFrame.Value = false;
                return;
            }

            if ( y.Value.Value != 0 )
            {
                isFullFrame.Value = false;
                return;
            }

            if ( w.Value.Value != maxWidth )
            {
                isFullFrame.Value = false;
                return;
            }

            if ( h.Value.Value != maxHeight )
            {
                isFullFrame.Value = false;
                return;
            }

            isFullFrame.Value = true;
        }

        public ISmartRangeInt X 
        {
            get { return x; }
        }

        public ISmartRangeInt Y
        {
            get { return y; }
        }

        public ISmartRangeInt Width
        {
            get { return w; }
        }

        public ISmartRangeInt Height
        {
            get { return h; }
        }

        public ISmartAction SetFullFrame
        {
            get; private set;
        }

        public ISmartHandler<bool> IsFullFrame
        {
            get { return isFullFrame; }
        }
    }

    public class SubframeHolder : BaseSimpleUpdatable, ISubframe
    {
        ISubframe                  subframe;
        SmartRangeIntHolder        x;
        SmartRangeIntHolder        y;
        SmartRangeIntHolder        w;
        SmartRangeIntHolder        h;
        SmartActionHolder          setFullFrame;
        SmartHandlerHolder<bool>   isFullFrame;

        public SubframeHolder()
        {
            x            = new SmartRangeIntHolder();
            y            = new SmartRangeIntHolder();
            w            = new SmartRangeIntHolder();
            h            = new SmartRangeIntHolder();

            setFullFrame = new SmartActionHolder( null );
            isFullFrame  = new SmartHandlerHolder<bool>();
        }

        public void Clear()
        {
            Set( null );
        }

        /// <summary>
        /// The old subframe's Updated is unhooked before switching so that it no longer raises
        /// through this holder. null clears every forwarded member. Updated fires after every Set,
        /// including Clear.
        /// </summary>
        public void Set( ISubframe subframe )
        {
            if ( this.subframe != null )
            {
                this.subframe.Updated -= FireUpdated;
            }

            this.subframe = subframe;

            if ( this.subframe != null )
            {
                this.subframe.Updated += FireUpdated;
            }

            if ( subframe == null )
            {
                  x.Clear();
                  y.Clear();
                  w.Clear();
                  h.Clear();
                  setFullFrame.Clear();
                  isFullFrame.Clear();
            }
            else
            {
                  x.SetFrom(            subframe.X );
                  y.SetFrom(            subframe.Y );
                  w.SetFrom(            subframe.Width );
                  h.SetFrom(            subframe.Height );
                  setFullFrame.SetAction( subframe.SetFullFrame );
                  isFullFrame.SetHandler( subframe.IsFullFrame );
            }

            FireUpdated();
        }

        public ISmartRangeInt X 
        {
            get { return x; }
        }

        public ISmartRangeInt Y
        {
            get { return y; }
        }

        public ISmartRangeInt Width
        {
            get { return w; }
        }

        public ISmartRangeInt Height
        {
            get { return h; }
        }

        public ISmartAction SetFullFrame
        {
            get { return setFullFrame; }
        }

        public ISmartHandler<bool> IsFullFrame
        {
            get { return isFullFrame; }
        }
    }

    public class SubframeVM : VMBaseCore
    {
        public SubframeVM( ISubframe subframe )
            : base( null )
        {
            Settings     = new Core.Control.SettingsEditor(subframe, true);
            // Takes SetFullFrame straight from the subframe given here.
            SetFullFrame = subframe.SetFullFrame;
        }

        public Core.Control.SettingsEditor Settings
        {
            get; private set;
        }

        public ISmartAction SetFullFrame
        {
            get; private set;
        }
    }
}
