namespace Ixsalin.Image
{
    /// <summary>
    /// One camera with the devices and image processing that work with it.
    /// </summary>
    public interface IImager
    {
        ICamera2 Camera { get; }

        IFilterWheel FilterWheel { get; }

        IFocuser Focuser { get; }

        IAutoFocuser AutoFocuser { get; }

        IGuiderControl Guider { get; }

        IAutoGuider AutoGuider { get; }

        IImageAutoSaver AutoSaver { get; }

        IImageFilter ImageFilter { get; }

        IImageHistogram ImageHistogram { get; }

        ISequenceManager SequenceManager { get; }

        ISequencer2 Sequencer { get; }

        IExposureSettings ExposureSettings { get; }

        IImageSettings ImageSettings { get; }

        IImageControlSettings ImageControlSettings { get; }
    }
}
