/*
 * JSON document reached through its top object.
 */
namespace Ixsalin.Core
{
    public interface IJSONFile
    {
        IJSONItemMulti TopItem { get; }
    }
}
