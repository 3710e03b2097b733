using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// A saturation editor
    /// </summary>
    /// <seealso cref="Ixsalin.Core.IUpdatable"/>
    public interface ISaturationFilterEditor : ISaturationFilter, ISaturationFilterDetails, IUpdatable
    {
        /// <summary>
        /// Gets or sets the saturation.
        /// </summary>
        /// <value>The saturation.</value>
        int Saturation { get; set; }

        /// <summary>
        /// Gets or sets the brightness.
        /// </summary>
        /// <value>The brightness.</value>
        int Brightness { get; set; }
    }
}
