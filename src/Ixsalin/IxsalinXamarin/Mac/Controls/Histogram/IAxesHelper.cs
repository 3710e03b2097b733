using Xamarin.Forms;
namespace Ixsalin.IxsalinXamarin.Mac.Controls.Histogram {
    /// <summary>
    /// Maps between histogram axis values and screen coordinates; GetAxis converts back from screen
    /// values.
    /// </summary>
    public interface IAxesHelper {
        double GetScreenX(double xAxis);
        double GetScreenY(double yAxis);

        double GetAxisX(double xScreen);
        double GetAxisY(double yScreen);

        /// <summary>
        /// Gets the screen point for the given axis values.
        /// </summary>
        /// <returns>The screen point.</returns>
        /// <param name="xAxis">X axis.</param>
        /// <param name="yAxis">Y axis.</param>
        Point GetScreenPoint(double xAxis, double yAxis);
    }
}
