using Ixsalin.Core;
using System;

namespace Ixsalin.Image
{
    /// <summary>
    /// Builds 65536-entry lookup tables that map a raw 16-bit level to a display level on a power
    /// curve through the black, gray and white points.
    /// </summary>
    public class PixelStretcherLookupTableGeneratorGrayLine
    {
        public static double[] GenerateTable(double black, double gray, double white)
        {
            double[] table = new double[65536];

            // White is the point after which the pixel value gets set at the maximum. 
            for(int w = (int)white; w < 65536; w++)
            {
                table[w] = 65535;
            }

            double range = white - black;
            // For a span below 5 only the white saturation is filled, and levels under white map
            // to 0.
            if (range < 5)
            {
                return table;
            }

            // Constrain the gray to lie inside the range.
            double useGray = gray - black;
            // Gray is kept at least 1 above black and 1 below white so the power fit gets a value
            // inside the span.
            if(useGray < 1)
            {
                useGray = 1;
            }
            else if(useGray >= range - 1)
            {
                useGray = range - 1;
            }

            // Find out how the power the fit should be.
            double pv = Equation.CalculatePowerValue(useGray, range);

            // Scaling makes i equal to the span map to 65535; for example a span of 1000 with pv 1
            // gives 65.535 per level.
            double maxValue = 65535.0 / Math.Pow(white - black, pv);
            int offset = (int)black;

            // Index 0 (the black level itself) and everything below it stay at 0.
            for (int i = 1; i < range; i++)
            {
                table[offset + i] = maxValue * Math.Pow(i, pv);
            }

            return table;
        }

        public static ushort[] GenerateTable16(double black, double gray, double white)
        {
            ushort[] table = new ushort[65536];

            // White is the point after which the pixel value gets set at the maximum. 
            for (int w = (int)white; w < 65536; w++)
            {
                table[w] = 65535;
            }

            double range = white - black;
            if (range < 5)
            {
                return table;
            }

            // Constrain the gray to lie inside the range.
            double useGray = gray - black;
            if (useGray < 1)
            {
                useGray = 1;
            }
            else if (useGray >= range - 1)
            {
                useGray = range - 1;
            }

            // Find out how the power the fit should be.
            double pv = Equation.CalculatePowerValue(useGray, range);

            double maxValue = 65535.0 / Math.Pow(white - black, pv);
            int offset = (int)black;

            for (int i = 1; i < range; i++)
            {
                table[offset + i] = Equation.ClosestUShort(maxValue * Math.Pow(i, pv));
            }

            return table;
        }
    }
}
