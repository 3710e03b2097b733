/*
 * Measures how far the star field in a new image has moved from a reference image. The first image
 * after a reset becomes the reference and yields a zero shift. Later images are aligned against
 * the reference using their extracted stars, and when alignment fails the largest star is followed
 * instead. With setToNewImage true each image becomes the next reference; otherwise the reference
 * stays fixed until Reset.
 */
#region using

using Ixsalin.Core;
using ArtemisDLL.NET;

#endregion

namespace Ixsalin.Image
{
    public class ImageMovementTracker
    {
        public ImageMovementTracker(bool setToNewImage)
        {
            this.setToNewImage = setToNewImage;
            this.starExtractor = new StarExtractorBasic();
            this.imageAlignCalc = new ImageAlignCalculatorConvexHull(new StarExtractorBasic());
            this.Reset();
        }

        public void Reset()
        {
            this.prevImage = null;
            this.prevStars = null;
            this.guideStar = null;
        }

        public Vector Update(IImage image)
        {
            IArray<IImageStar> stars = this.starExtractor.ExtractStars(image);

            Vector v = new Vector(0.0, 0.0);
            if (this.prevImage != null)
            {
                // The calculator is reset before each use so no state carries over from the
                // previous pair of images.
                this.imageAlignCalc.Reset();

                IImageAlignParameters parameters;
                IImageAlignCalculatorItermediateResults result;

                if (this.imageAlignCalc.Calculate(image, this.prevImage, out parameters, out result, stars, this.prevStars))
                {
                    this.guideStar = null;
                    // A successful alignment ends any star-following fallback; the shift is
                    // returned with DX negated and DY as given.
                    v = new Vector(-parameters.Shift.DX, parameters.Shift.DY);
                }
                else
                {
                    // Fallback: the largest star with radius above 1 is picked; if none qualifies,
                    // the shift stays zero.
                    double r = 0.0;
                    IImageStar guide = null;
                    foreach (IImageStar star in stars)
                    {
                        if (star.Radius > 1.0 && star.Radius > r)
                        {
                            guide = star;
                            r = star.Radius;
                        }
                    }

                    if (this.guideStar != null && guide != null)
                    {
                        double dx = guide.Position.X - this.guideStar.Position.X;
                        double dy = guide.Position.Y - this.guideStar.Position.Y;

                        v = new Vector(dx, dy);
                    }

                    // The first failed frame only records its star as the base and returns zero.
                    // Later failures measure against that star until an alignment succeeds.
                    if (this.guideStar == null)
                    {
                        this.guideStar = guide;
                    }
                }
            }

            if (this.setToNewImage || this.prevImage == null)
            {
                this.prevImage = image;
                this.prevStars = stars;
            }

            return v;
        }

        private bool setToNewImage;
        private IImage prevImage;
        private IArray<IImageStar> prevStars;
        private IImageAlignCalculator imageAlignCalc;
        private StarExtractorBasic starExtractor;
        private IImageStar guideStar;
    }
}
