namespace Ixsalin.Core
{
    /// <summary>
    /// Provides details of settings.
    /// </summary>
    public interface ISettingsManagerDetails
    {
        /// <summary>
        /// Mode for the settings to operate.
        /// </summary>
        SettingsMode Mode { get; set; }
    }
    
    /// <summary>
    /// Provides functionality for handling settings button states.
    /// </summary>
    /// <typeparam name="T">Type of settings control.</typeparam>
    public interface ISettingsManager<T> : ISettingsManagerDetails, ISettings, ISimpleUpdatable
    {
        /// <summary>
        /// The selected settings control.
        /// </summary>
        T Current { get; }
    }
}
