namespace Ixsalin.Core
{
    /// <summary>
    /// Represents an object that can be saved to and loaded from a file.
    /// </summary>
    public interface ISaveable
    {
        /// <summary>
        /// Save to a file.
        /// </summary>
        void Save(string file);

        /// <summary>
        /// Load from a file.
        /// </summary>
        /// <returns>Whether the load succeeded.</returns>
        bool Load(string file);
    }
}
