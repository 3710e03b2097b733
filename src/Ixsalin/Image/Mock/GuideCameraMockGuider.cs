using System;
using Ixsalin.Core;

namespace Ixsalin.Image.Mock
{
    /// <summary>
    /// Guide port of the mock guide camera. Each pulse moves the sky by GuideRate pixels per
    /// second of pulse: west and east along x, south and north along y.
    /// </summary>
    public class GuideCameraMockGuider : IGuiderControl
    {
        public const double GuideRate = 10;

        public GuideCameraMockGuider(ITimingHelper timing)
        {
            this.timing = timing;
            this.connection = new DeviceConnection(() => this.connection.SetConnected(), () => this.connection.SetDisconnected());
            this.hasGuiding = new SmartHandler<bool>(true);
        }

        /// <summary>
        /// The shift made by all pulses so far, including a guide still running.
        /// </summary>
        public void GetOffset(out double x, out double y)
        {
            lock (this.padlock)
            {
                double seconds = (this.timing.GetTime() - this.guideStart).TotalSeconds;
                x = this.offsetX + (this.guideX * GuideRate * seconds);
                y = this.offsetY + (this.guideY * GuideRate * seconds);
            }
        }

        public void Guide(GuideDirection direction)
        {
            switch (direction)
            {
                case GuideDirection.North:
                    this.GuidePort((int)GuidePortDirection.North);
                    break;
                case GuideDirection.South:
                    this.GuidePort((int)GuidePortDirection.South);
                    break;
                case GuideDirection.East:
                    this.GuidePort((int)GuidePortDirection.East);
                    break;
                case GuideDirection.West:
                    this.GuidePort((int)GuidePortDirection.West);
                    break;
            }
        }

        public void GuidePort(int nibble)
        {
            lock (this.padlock)
            {
                this.GetOffset(out this.offsetX, out this.offsetY);
                this.guideStart = this.timing.GetTime();
                this.guideX = ((nibble & (int)GuidePortDirection.West) != 0 ? 1 : 0) - ((nibble & (int)GuidePortDirection.East) != 0 ? 1 : 0);
                this.guideY = ((nibble & (int)GuidePortDirection.South) != 0 ? 1 : 0) - ((nibble & (int)GuidePortDirection.North) != 0 ? 1 : 0);
            }
        }

        public void PulseGuide(GuideDirection direction, int ms)
        {
            double distance = GuideRate * ms / 1000.0;
            lock (this.padlock)
            {
                switch (direction)
                {
                    case GuideDirection.North:
                        this.offsetY -= distance;
                        break;
                    case GuideDirection.South:
                        this.offsetY += distance;
                        break;
                    case GuideDirection.East:
                        this.offsetX -= distance;
                        break;
                    case GuideDirection.West:
                        this.offsetX += distance;
                        break;
                }
            }
        }

        public void StopGuiding()
        {
            this.GuidePort(0);
        }

        public IDeviceConnection Connection
        {
            get { return this.connection; }
        }

        public ISmartHandler<bool> HasGuiderControl
        {
            get { return this.hasGuiding; }
        }

        private ITimingHelper timing;
        private DeviceConnection connection;
        private SmartHandler<bool> hasGuiding;
        private object padlock = new object();
        private double offsetX;
        private double offsetY;
        private int guideX;
        private int guideY;
        private DateTime guideStart;
    }
}
