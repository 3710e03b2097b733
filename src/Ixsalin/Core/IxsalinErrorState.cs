/*
 * Two-state error flag, where Ok is 0 and the default value.
 */
namespace Ixsalin.Core
{
    public enum IxsalinErrorState
    {
        Ok,
        Error
    }
}
