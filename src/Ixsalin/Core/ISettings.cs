namespace Ixsalin.Core
{
    /// <summary>
    /// A settings object: Updated is raised whenever any of its values changes.
    /// </summary>
    public interface ISettings : ISimpleUpdatable
    {
    }
}
