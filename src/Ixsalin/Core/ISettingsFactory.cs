namespace Ixsalin.Core
{
    /// <summary>
    /// Used to build settings objects.
    /// </summary>
    /// <typeparam name="T">Object type that settable.</typeparam>
    public interface ISettingsFactory<T>
    {
        /// <summary>
        /// Create a default settings object.
        /// </summary>
        /// <returns>Created settings object.</returns>
        T CreateDefault();

        /// <summary>
        /// Create a preset settings object.
        /// </summary>
        /// <returns>Created settings object.</returns>
        T CreatePreset(SettingsMode mode);
    }
}
