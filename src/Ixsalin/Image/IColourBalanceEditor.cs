namespace Ixsalin.Image
{
    /// <summary>
    /// Allows users to edit a specific colour balance
    /// </summary>
    public interface IColourBalanceEditor : IColourBalance, IColourBalanceDetails
    {
        /// <summary>
        /// Sets the colour image
        /// </summary>
        /// <param name="colourImage"></param>
        void SetImage(IImage colourImage);

        /// <summary>
        /// Gets the use original CB.
        /// </summary>
        /// <value>The use original CB.</value>
        bool UseOriginalCB { get; set; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        AutoColourBalanceCalculatorType ColourBalanceType { get; set; }
    }
}
