/*
 * Extension methods that turn an IRawImage into an IImage according to its Type, plus a FITS save
 * of the raw pixels. Mono data goes to a MonoImage with an optional hot pixel remover. Colour data
 * goes either to a ColourImage or to the debayer's own CreateImage, depending on which debayer
 * interface the caller passes. The three CreateImage overloads are timed under the CreateImage
 * performance section, while CreateImageAsIs and CreateMonoImage are not. Any other image type
 * yields null.
 */
using Ixsalin.Core;
using System;

namespace Ixsalin.Image
{
    public static class IRawImageExtender
    {
        /// <summary>
        /// Both parameters default to null and are passed straight into the image constructors, so
        /// any null handling is left to MonoImage and ColourImage.
        /// </summary>
        public static IImage CreateImage(this IRawImage rawImage, IHotPixelRemoverMono monoHotPixelRemover = null, IDebayer debayer = null)
        {
            return Performance.App.TimeFunction(IxsalinImagePerformanceSections.CreateImage, new Func<IImage>(() =>
                {
                    switch (rawImage.Type)
                    {
                        case ImageType.Mono:
                            return new MonoImage(rawImage.Details, rawImage.Pixels, monoHotPixelRemover);
                        case ImageType.Colour:
                            return new ColourImage(rawImage.Details, rawImage.Pixels, debayer);
                        default:
                            return null;
                    }
                }
                ));
        }

        /// <summary>
        /// For colour data the debayer builds the image itself and receives the three pixel list
        /// editors. Because its method is called directly, debayer must not be null for colour
        /// input. Mono input ignores the debayer and the editors.
        /// </summary>
        public static IImage CreateImage(this IRawImage rawImage, IHotPixelRemoverMono monoHotPixelRemover, IDebayer2 debayer, IPixelListEditor p1, IPixelListEditor p2, IPixelListEditor p3)
        {
            return Performance.App.TimeFunction(IxsalinImagePerformanceSections.CreateImage, new Func<IImage>(() =>
                {
                    switch (rawImage.Type)
                    {
                        case ImageType.Mono:
                            return new MonoImage(rawImage.Details, rawImage.Pixels, monoHotPixelRemover);
                        case ImageType.Colour:
                            return debayer.CreateImage(rawImage.Details, rawImage.Pixels, p1, p2, p3);
                        default:
                            return null;
                    }
                }
                ));
        }

        /// <summary>
        /// Same as the IDebayer2 overload, except that the raw image's BinningInfo is also passed
        /// to the debayer.
        /// </summary>
        public static IImage CreateImage(this IRawImage rawImage, IHotPixelRemoverMono monoHotPixelRemover, IDebayer3 debayer, IPixelListEditor p1, IPixelListEditor p2, IPixelListEditor p3)
        {
            return Performance.App.TimeFunction(IxsalinImagePerformanceSections.CreateImage, new Func<IImage>(() =>
                {
                    switch (rawImage.Type)
                    {
                        case ImageType.Mono:
                            return new MonoImage(rawImage.Details, rawImage.Pixels, monoHotPixelRemover);
                        case ImageType.Colour:
                            return debayer.CreateImage(rawImage.Details, rawImage.BinningInfo, rawImage.Pixels, p1, p2, p3);
                        default:
                            return null;
                    }
                }
                ));
        }

        /// <summary>
        /// Builds the image with the None hot pixel remover and the Empty debayer, and without
        /// performance timing.
        /// </summary>
        public static IImage CreateImageAsIs(this IRawImage rawImage)
        {
            switch (rawImage.Type)
            {
                case ImageType.Mono:
                    return new MonoImage(rawImage.Details, rawImage.Pixels, HotPixelRemoversMono.None);
                case ImageType.Colour:
                    return new ColourImage(rawImage.Details, rawImage.Pixels, Debayer.Empty);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Ignores Type and always builds a MonoImage, so colour raw data is wrapped as mono as
        /// well.
        /// </summary>
        public static IImage CreateMonoImage(this IRawImage rawImage, IHotPixelRemoverMono monoHotPixelRemover = null)
        {
            return new MonoImage(rawImage.Details, rawImage.Pixels, monoHotPixelRemover);
        }

        /// <summary>
        /// Writes the raw pixels, not a processed image, with a header built from the raw Details;
        /// is8Bit is passed through unchanged to the saver.
        /// </summary>
        public static void SaveFITS(this IRawImage rawImage, string path, bool is8Bit = false)
        {
            FITSHeader header = new FITSHeader(rawImage.Details, false, false);
            FITSSaverAction.App.Save(rawImage.Pixels, path, header, is8Bit);
        }
    }
}
