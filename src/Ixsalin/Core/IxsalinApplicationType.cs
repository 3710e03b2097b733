/*
 * Platform the application runs on, including an Unknown value.
 */
namespace Ixsalin.Core
{
    public enum IxsalinApplicationType
    {
        Windows,
        Linux,
        Mobile,
        Mac,
        Unknown
    }
}
