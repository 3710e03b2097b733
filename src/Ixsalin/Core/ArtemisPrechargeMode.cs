/*
 * Precharge setting: None, which is 0, then ICPS, then Full.
 */
namespace Ixsalin.Core
{
    public enum ArtemisPrechargeMode
    {
        None,
        ICPS,
        Full
    }
}
