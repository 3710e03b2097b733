/*
 * Handles a click at a position using a coordinate converter.
 */
namespace Ixsalin.Core
{
    public interface IMouseClickAction
    {
        void OnMouseClick(Point2D position, IImageCoordConverter converter);
    }
}
