/*
 * Creates one instance of each mono hot-pixel remover when the class is first used and hands out
 * the same object through read-only static properties. Every caller of, say, AreaBased therefore
 * shares one remover, including any state it keeps between calls.
 */
namespace Ixsalin.Image
{
    public static class HotPixelRemoversMono
    {
        /// <summary>
        /// The do-nothing remover, whose RemoveHotPixels is empty.
        /// </summary>
        private static IHotPixelRemoverMono none = new HotPixelRemoverMonoNone();
        private static IHotPixelRemoverMono areaBased = new HotPixelRemoverMonoAreaBased();
        private static IHotPixelRemoverMono findPeaks = new HotPixelRemoverMonoFindPeaks();
        private static IHotPixelRemoverMono walkingGrid = new HotPixelRemoverMonoWalkingGrid();
        public static IHotPixelRemoverMono None
        {
            get
            {
                return HotPixelRemoversMono.none;
            }
        }
        public static IHotPixelRemoverMono AreaBased
        {
            get
            {
                return HotPixelRemoversMono.areaBased;
            }
        }
        public static IHotPixelRemoverMono FindPeaks
        {
            get
            {
                return HotPixelRemoversMono.findPeaks;
            }
        }
        public static IHotPixelRemoverMono WalkingGrid
        {
            get
            {
                return HotPixelRemoversMono.walkingGrid;
            }
        }
    }
}
