/*
 * Labels for timed stages of image handling, from the image cycle and download through display,
 * saving, stacking, filtering, statistics and debayering. Entries take implicit values from 0
 * upward in order, so inserting one shifts the number of every entry after it.
 */
namespace Ixsalin.Core
{
    public enum IxsalinImagePerformanceSections
    {
        ImageCycle,
        NewImageTotal,
        WaitingForStartExposure,
        DoStartImage,
        DownloadImage,
        CreateImage,
        FireImage,
        SetPixelStretcher,
        SetColourBalance,
        DrawImage,
        AutoSaveRawData,
        ImageStacker,
        ImageAlign,
        ImageCombine,
        ImageQuality,
        FWHMCalc,
        /// <summary>
        /// The three entries after ImageFilterThreadMain label its sub-stages.
        /// </summary>
        ImageFilterThreadMain,
        ImageFilterThreadMainGetFilterInfo,
        ImageFilterThreadMainPerform,
        ImageFilterThreadMainFinish,
        ImageFilter,
        PostImageFilter,
        PostImageFilterUpdatePre,
        PostImageFilterUpdatePost,
        BitmapManager,
        Saturation,
        CreateBytes,
        Debayer,
        HotPixelRemoval,
        ImageHistogram,
        ImageStats,
        PixelToByte,
        StatsCalcPixelValue,
        StatsCalcMeanAndSD,
        PixelHistogramCalculate,
        /// <summary>
        /// Histogram viewer redraw entries nest by name: each longer name is a sub-stage of a
        /// shorter one.
        /// </summary>
        ImageHistogramViewerRedraw,
        ImageHistogramViewerRedrawGradientLine,
        ImageHistogramViewerRedrawDrawTicks,
        ImageHistogramViewerRedrawDrawImage,
        ImageHistogramViewerRedrawDrawImageCalcHisto,
        ImageHistogramViewerRedrawDrawImageSetHisto,
        /// <summary>
        /// Three debayer image-creation stages close the list.
        /// </summary>
        Debayer3CreateImage,
        Debayer3CreateImage1,
        Debayer3CreateImage2
    }
}
