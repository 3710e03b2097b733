namespace Ixsalin.Core
{
    /// <summary>
    /// Calculations over whole arrays of pixels, shared by the program through App.
    /// </summary>
    public class PixelFunctions
    {
        public static PixelFunctions App { get; } = new PixelFunctions();

        public StatsCalculator16 CalcStats16 { get; } = new StatsCalculator16();

        /// <summary>
        /// The statistics of 16-bit pixels.
        /// </summary>
        public class StatsCalculator16
        {
            public IStats Perform(ushort[] pixels)
            {
                var stats = new Stats();
                foreach (ushort pixel in pixels)
                {
                    stats.AddData(pixel);
                }
                return stats;
            }
        }
    }
}
