/*
 * Converts points between image and display coordinates in both directions.
 */
namespace Ixsalin.Core
{
    public interface IImageCoordConverter
    {
        Point2D ConvertToDisplayPoint(Point2D imagePt);
        Point2D ConvertToImagePoint(Point2D imagePt);
    }
}
