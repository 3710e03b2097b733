using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Adds a frame into the float stack after moving it by the align parameters (rotation about
    /// the centre, then shift). Each stack pixel takes the frame's pixel that lands on it, weighted
    /// as one of NmrImage frames; stack pixels the frame does not cover keep their value. With
    /// SigmaThrow, a frame pixel more than SigmaLimit standard deviations from the stack is a
    /// failed combine, and ImageCombineFailType.KeepNewer gives that stack pixel the frame's value.
    /// </summary>
    public class PixelListCombinerShiftAndRotate : IPixelListCombiner
    {
        private const double SigmaLimit = 3.0;

        public unsafe void Combine(IFloatPointer stack, IUShortPointer pixels, IStats stats, IImageAlignParameters alignParameters, IImageCombinerParameters combineParameters)
        {
            float* s = stack.Pointer;
            ushort* p = pixels.Pointer;
            int width = combineParameters.Width;
            int height = combineParameters.Height;
            float weight = 1.0f / Math.Max(1, combineParameters.NmrImage);
            double limit = SigmaLimit * stats.SD;
            bool sigmaThrow = combineParameters.PixelCombineType == PixelCombineType.SigmaThrow;

            // Inverse of the alignment: a stack position minus the shift, rotated back about the
            // centre, gives the frame position.
            double angle = alignParameters == null ? 0 : alignParameters.Rotation;
            double dx = alignParameters == null ? 0 : alignParameters.Shift.DX;
            double dy = alignParameters == null ? 0 : alignParameters.Shift.DY;
            double cx = alignParameters == null ? 0 : alignParameters.Centre.X;
            double cy = alignParameters == null ? 0 : alignParameters.Centre.Y;
            double cos = Math.Cos(-angle);
            double sin = Math.Sin(-angle);

            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    double ax = x - dx - cx;
                    double ay = y - dy - cy;
                    int bx = (int)Math.Round(cos * ax - sin * ay + cx);
                    int by = (int)Math.Round(sin * ax + cos * ay + cy);
                    if (bx < 0 || by < 0 || bx >= width || by >= height)
                    {
                        continue;
                    }

                    int i = y * width + x;
                    float value = p[by * width + bx];
                    if (sigmaThrow && Math.Abs(value - s[i]) > limit)
                    {
                        if (combineParameters.ImageCombineFailType == ImageCombineFailType.KeepNewer)
                        {
                            s[i] = value;
                        }
                        continue;
                    }

                    s[i] += weight * (value - s[i]);
                }
            }
        }
    }
}
