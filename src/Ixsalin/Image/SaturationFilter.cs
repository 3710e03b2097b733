/*
 * Adjusts saturation and brightness of colour pixels in place. Each pixel is converted to hue,
 * saturation and value, saturation and value are shifted, and the pixel is converted back.
 * Saturation and Brightness are integer ranges from -100 to 100 in steps of 1, defaulting to 0,
 * and a change to either fires an update. The two ApplyTo overloads share the same per-pixel
 * arithmetic: one works on 16-bit red, green and blue planes, the other on interleaved 8-bit
 * pixels. Both return at once when both settings are 0.
 */
using System.Linq;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class SaturationFilter:BaseSimpleUpdatable, ISaturationFilter
    {
        /// <summary>
        /// At the bound of 100, the saturation shift satCalc used in ApplyTo is 100 / 128, about
        /// 0.78.
        /// </summary>
        public const int SaturationMinDefault = -100;
        public const int SaturationMaxDefault = 100;
        public const int SaturationValueDefault = 0;
        public const int SaturationIncDefault = 1;

        public const int BrightnessMinDefault = -100;
        public const int BrightnessMaxDefault = 100;
        public const int BrightnessValueDefault = 0;
        public const int BrightnessIncDefault = 1;

        public SaturationFilter()
        {
            Saturation = SmartRangeInt.CreateLinear(SaturationMinDefault, SaturationMaxDefault, SaturationValueDefault, SaturationIncDefault);
            Brightness = SmartRangeInt.CreateLinear(BrightnessMinDefault, BrightnessMaxDefault, BrightnessValueDefault, BrightnessIncDefault);
            // Makes the filter report itself updated whenever either value changes, including
            // through SetFrom.
            AddListen(Saturation.Value, FireUpdated, false);
            AddListen(Brightness.Value, FireUpdated, false);
        }

        public ISmartRangeInt Saturation { get; private set; }
        public ISmartRangeInt Brightness { get; private set; }

        /// <summary>
        /// Writing through the Value handlers triggers the listeners above, so each changed setting
        /// fires an update.
        /// </summary>
        public void SetFrom(ISaturationFilterDetails details)
        {
            Saturation.Value.Value = details.Saturation;
            Brightness.Value.Value = details.Brightness;
        }

        /// <summary>
        /// Works on the three planes through raw pointers, which are disposed once the loop ends;
        /// each plane must hold at least NmrPixel values.
        /// </summary>
        public unsafe void ApplyTo(IColourImage image)
        {
            int sat = Saturation.Value.Value;
            int bri = Brightness.Value.Value;

            // With both settings at 0, the image is left as it is and no pass over the pixels is
            // made.
            if (sat == 0 && bri == 0) return;

            Performance.App.TimeAction(IxsalinImagePerformanceSections.FireImage,
                delegate
                {
                    int count = image.NmrPixel();

                    using (IUShortPointer rPtrFast = image.RedPixels.CreatePixelPointer())
                    using (IUShortPointer gPtrFast = image.GreenPixels.CreatePixelPointer())
                    using (IUShortPointer bPtrFast = image.BluePixels.CreatePixelPointer())
                    {
                        ushort* rData = rPtrFast.Pointer;
                        ushort* gData = gPtrFast.Pointer;
                        ushort* bData = bPtrFast.Pointer;

                        // Saturation 64 gives 0.5, which is added directly to each pixel's own
                        // saturation below; -100 gives about -0.78.
                        double satCalc = sat / 128.0;

                        //brightness multiplied making compariable to sat
                        int brightness = 256 * bri;

                        // Brightness was scaled by 256 for 16-bit data, so bri 10 adds 2560 to
                        // each pixel's value (its largest channel); the 8-bit overload adds bri
                        // unscaled.
                        for (int k = 0; k < count; k++)
                        {
                            ushort rOld = rData[k];
                            ushort gOld = gData[k];
                            ushort bOld = bData[k];

                            // firstThing ends as the smallest channel and max as the largest.
                            // colourPart and maxMinusMin select the hue: 0 with green minus blue
                            // when red is largest, 2 with blue minus red for green, and 4 with red
                            // minus green for blue.
                            double firstThing = 0;
                            double max = 0;
                            double colourPart = 0;
                            double maxMinusMin = 0;
                            //got from wikipedia page
                            if (rOld >= gOld)
                            {
                                // Ties between channels are resolved in favour of red, then green.
                                if (rOld >= bOld)
                                {
                                    //r is max
                                    max = rOld;
                                    maxMinusMin = gOld - bOld;
                                    firstThing = gOld > bOld ? bOld : gOld;
                                }
                                else
                                {
                                    //b is max
                                    max = bOld;
                                    // Here blue > red >= green, so green is the smallest channel.
                                    firstThing = gOld;
                                    maxMinusMin = rOld - gOld;
                                    colourPart = 4;
                                }
                            }
                            else
                            {
                                if (gOld >= bOld)
                                {
                                    max = gOld;
                                    colourPart = 2;
                                    maxMinusMin = bOld - rOld;
                                    firstThing = rOld > bOld ? bOld : rOld;
                                }
                                else
                                {
                                    max = bOld;
                                    // Here blue > green > red, so red is the smallest channel.
                                    firstThing = rOld;
                                    maxMinusMin = rOld - gOld;
                                    colourPart = 4;
                                }
                            }

                            //blacl
                            if (max == 0)
                            {
                                // A pixel with every channel at 0 stays black, and brightness is
                                // not added to it.
                                rData[k] = 0;
                                gData[k] = 0;
                                bData[k] = 0;
                            }
                            else
                            {
                                // delta is the spread between the largest and smallest channel,
                                // and delta / max is the pixel's existing saturation.
                                double delta = max - firstThing;

                                //avioid devide by zero, if delta zero then rgb is just gray, so do nothing
                                if (delta == 0)
                                {
                                    // Grey pixels, with all channels equal, are written back
                                    // unchanged, so brightness does not alter them either.
                                    rData[k] = rOld;
                                    gData[k] = gOld;
                                    bData[k] = bOld;
                                }
                                else
                                {
                                    // Saturation is shifted by satCalc and clamped to 0..1.
                                    // Example with bri 0: red 40000, green 20000, blue 10000 at
                                    // sat 64 gives 0.5 + 30000 / 40000 = 1.25, clamped to 1.
                                    double firstMult = satCalc + delta / max;
                                    //push into range
                                    if (firstMult > 1)
                                        firstMult = 1;
                                    else if (firstMult < 0)
                                        firstMult = 0;

                                    //////apply brightness correction dunno if work!
                                    max = max + brightness;
                                    //push into range
                                    if (max > 65535)
                                        max = 65535;
                                    else if (max < firstThing)
                                        max = firstThing;

                                    // The value was clamped between the smallest channel and
                                    // 65535, so a negative brightness cannot push it below the
                                    // pixel's minimum. secondMult is the hue in sixths; negative
                                    // results get 6 added, leaving it from 0 to just under 6.
                                    double secondMult = colourPart + maxMinusMin / delta;
                                    if (secondMult < 0)
                                        secondMult += 6;
                                    // hi picks one of six hue sectors and f gives the position
                                    // inside it. Continuing the example, (20000 - 10000) / 30000 =
                                    // 0.333 gives hi 0 and f 0.333.
                                    int hi = (int)secondMult;
                                    double f = secondMult - hi;

                                    //take from wiki links but adjusted, defo not just ctrl c ctrl v 
                                    switch (hi)
                                    {
                                        // In each sector the leading channel gets the value, one
                                        // gets max * (1 - firstMult) and the third falls between
                                        // them by f. The casts truncate and stay within range
                                        // because firstMult and f lie in 0..1. Finishing the
                                        // example: red 40000, green 40000 * (1 - 0.667) = 13333,
                                        // blue 0.
                                        case 0:
                                            rData[k] = (ushort)(max);
                                            gData[k] = (ushort)(max * (1 - firstMult * (1 - f)));
                                            bData[k] = (ushort)(max * (1 - firstMult));
                                            break;
                                        case 1:
                                            rData[k] = (ushort)((max) * (1 - firstMult * f));
                                            gData[k] = (ushort)(max);
                                            bData[k] = (ushort)(max * (1 - firstMult));
                                            break;
                                        case 2:
                                            rData[k] = (ushort)(max * (1 - firstMult));
                                            gData[k] = (ushort)(max);
                                            bData[k] = (ushort)(max * (1 - firstMult * (1 - f)));
                                            break;
                                        case 3:
                                            rData[k] = (ushort)(max * (1 - firstMult));
                                            gData[k] = (ushort)(max * (1 - firstMult * f));
                                            bData[k] = (ushort)(max);
                                            break;
                                        case 4:
                                            rData[k] = (ushort)(max * (1 - firstMult * (1 - f)));
                                            gData[k] = (ushort)(max * (1 - firstMult));
                                            bData[k] = (ushort)(max);
                                            break;
                                        // Sector 5, from magenta back toward red.
                                        default:
                                            rData[k] = (ushort)(max);
                                            gData[k] = (ushort)(max * (1 - firstMult));
                                            bData[k] = (ushort)(max * (1 - firstMult * f));
                                            break;
                                    }
                                }
                            }
                        }
                    }
                });
        }

        /// <summary>
        /// Applies the same arithmetic to packed 8-bit pixels, three bytes each, reading blue at
        /// offset 0, green at 1 and red at 2. Pixel l is read at index 3 * l from each offset
        /// pointer, so the buffer must hold at least 3 * nPixel bytes.
        /// </summary>
        public unsafe void ApplyTo(IBytePointer bytes, int nPixel)
        {
            int sat = Saturation.Value.Value;
            int bri = Brightness.Value.Value;

            if (sat == 0 && bri == 0) return;

            MethodTimer mt = new MethodTimer();
            Performance.App.TimeAction(IxsalinImagePerformanceSections.Saturation,
                delegate
                {
                    byte* rData = bytes.PointerAt(2);
                    byte* gData = bytes.PointerAt(1);
                    byte* bData = bytes.PointerAt(0);

                    // Brightness is used unscaled here, so bri 10 adds 10 to the value, which is
                    // then clamped to 255.
                    double satCalc = sat / 128.0;

                    int brightness = bri;

                    for (int l = 0; l < nPixel; l++)
                    {
                        // Stepping by 3 keeps each channel pointer on its own byte within each
                        // pixel.
                        int k = 3 * l;
                        byte rOld = rData[k];
                        byte gOld = gData[k];
                        byte bOld = bData[k];

                        double firstThing = 0;
                        double max = 0;
                        double colourPart = 0;
                        double maxMinusMin = 0;
                        //got from wikipedia page
                        if (rOld >= gOld)
                        {
                            // Branch structure, tie rules and hue sectors are the same as in the
                            // 16-bit overload.
                            if (rOld >= bOld)
                            {
                                //r is max
                                max = rOld;
                                maxMinusMin = gOld - bOld;
                                firstThing = gOld > bOld ? bOld : gOld;
                            }
                            else
                            {
                                //b is max
                                max = bOld;
                                firstThing = gOld;
                                maxMinusMin = rOld - gOld;
                                colourPart = 4;
                            }
                        }
                        else
                        {
                            if (gOld >= bOld)
                            {
                                max = gOld;
                                colourPart = 2;
                                maxMinusMin = bOld - rOld;
                                firstThing = rOld > bOld ? bOld : rOld;
                            }
                            else
                            {
                                max = bOld;
                                firstThing = rOld;
                                maxMinusMin = rOld - gOld;
                                colourPart = 4;
                            }
                        }

                        //blacl
                        if (max == 0)
                        {
                            rData[k] = 0;
                            gData[k] = 0;
                            bData[k] = 0;
                        }
                        else
                        {
                            double delta = max - firstThing;

                            //avioid devide by zero, if delta zero then rgb is just gray, so do nothing
                            if (delta == 0)
                            {
                                rData[k] = rOld;
                                gData[k] = gOld;
                                bData[k] = bOld;
                            }
                            else
                            {
                                // Example: red 200, green 100, blue 50 at sat 0 and bri 20 gives
                                // delta 150 and firstMult 150 / 200 = 0.75, and the value then
                                // becomes 220.
                                double firstMult = satCalc + delta / max;
                                //push into range
                                if (firstMult > 1)
                                    firstMult = 1;
                                else if (firstMult < 0)
                                    firstMult = 0;

                                //////apply brightness correction dunno if work!
                                max = max + brightness;
                                //push into range
                                if (max > 255)
                                    max = 255;
                                else if (max < firstThing)
                                    max = firstThing;

                                // Continuing: the hue is 50 / 150 = 0.333, so hi is 0 and f is
                                // 0.333.
                                double secondMult = colourPart + maxMinusMin / delta;
                                if (secondMult < 0)
                                    secondMult += 6;
                                int hi = (int)secondMult;
                                double f = secondMult - hi;

                                //take from wiki links but adjusted, defo not just ctrl c ctrl v 
                                switch (hi)
                                {
                                    case 0:
                                        // The result is red 220, green 220 * (1 - 0.75 * 0.667) =
                                        // 110 and blue 220 * 0.25 = 55, so the pixel is scaled up
                                        // by a tenth with its hue kept.
                                        rData[k] = (byte)(max);
                                        gData[k] = (byte)(max * (1 - firstMult * (1 - f)));
                                        bData[k] = (byte)(max * (1 - firstMult));
                                        break;
                                    case 1:
                                        rData[k] = (byte)((max) * (1 - firstMult * f));
                                        gData[k] = (byte)(max);
                                        bData[k] = (byte)(max * (1 - firstMult));
                                        break;
                                    case 2:
                                        rData[k] = (byte)(max * (1 - firstMult));
                                        gData[k] = (byte)(max);
                                        bData[k] = (byte)(max * (1 - firstMult * (1 - f)));
                                        break;
                                    case 3:
                                        rData[k] = (byte)(max * (1 - firstMult));
                                        gData[k] = (byte)(max * (1 - firstMult * f));
                                        bData[k] = (byte)(max);
                                        break;
                                    case 4:
                                        rData[k] = (byte)(max * (1 - firstMult * (1 - f)));
                                        gData[k] = (byte)(max * (1 - firstMult));
                                        bData[k] = (byte)(max);
                                        break;
                                    default:
                                        rData[k] = (byte)(max);
                                        gData[k] = (byte)(max * (1 - firstMult));
                                        bData[k] = (byte)(max * (1 - firstMult * f));
                                        break;
                                }
                            }
                        }
                    }
                    // Reports under the label SatAndBrightness after the loop, inside the timed
                    // action.
                    mt.Print("SatAndBrightness");
                });
        }
    }
}
