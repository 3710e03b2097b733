/*
 * Enum with two company entries; the first is the default value 0.
 */
namespace Ixsalin.Core
{
    public enum Company
    {
        Ixsalin,
        DORVILIA
    }
}
