/*
 * Stores a binning mode with horizontal and vertical bin factors. The values change only through
 * the constructors or SetFrom. Standard is one shared Normal 1x1 instance handed out as
 * IBinningInfo.
 */
namespace Ixsalin.Image
{
    public class BinningInfo : IBinningInfo
    {
        /// <summary>
        /// Created once, and the Standard getter returns this same object every time.
        /// </summary>
        private static BinningInfo standard = new BinningInfo(BinningMode.Normal, 1, 1);
        public static IBinningInfo Standard
        {
            get
            {
                return standard;
            }
        }

        public BinningInfo()
            : this(BinningMode.Normal, 1, 1)
        {
        }

        public BinningInfo(BinningMode mode, int xBin, int yBin)
        {
            Mode = mode;
            XBin = xBin;
            YBin = yBin;
        }

        /// <summary>
        /// Copies the three values from another instance; a null argument throws
        /// NullReferenceException before any field is set.
        /// </summary>
        public BinningInfo(IBinningInfo binningInfo)
            :
            this(binningInfo.Mode, binningInfo.XBin, binningInfo.YBin)
        {
        }

        /// <summary>
        /// Overwrites all three values in place, so every holder of this object sees the change.
        /// </summary>
        public void SetFrom(IBinningInfo binningInfo)
        {
            this.Mode = binningInfo.Mode;
            this.XBin = binningInfo.XBin;
            this.YBin = binningInfo.YBin;
        }

        #region IBinningInfo Members

        public BinningMode Mode
        {
            get;
            private set;
        }

        public int XBin
        {
            get;
            private set;
        }

        public int YBin
        {
            get;
            private set;
        }

        #endregion


    }
}
