namespace Ixsalin.Core
{
    /// <summary>
    /// Action performed when the mouse is dragged over an image.
    /// </summary>
    public interface IMouseDragAction
    {
        /// <summary>
        /// Called when the mouse has been dragged.
        /// </summary>
        /// <param name="start">Start point of the drag.</param>
        /// <param name="end">End point of the drag.</param>
        /// <param name="converter">Converter between image and control coordinates.</param>
        void OnMouseDrag(Point2D start, Point2D end, IImageCoordConverter converter);
    }
}
