/*
 * Extends the temperature proxy with update calls that take sensor readings, cooling flags and
 * cooling info together with their error codes.
 */
namespace Ixsalin.Core
{
    public interface IArtemisDLLTemperatureControlProxyEditor : IArtemisDLLTemperatureControlProxy
    {
        void UpdateSensorInfo(int nSensor, int[] temps, ArtemisError sensorError);
        void UpdateCoolingFlags(int flags);
        void UpdateCoolingInfo(int flags, int level, int minlvl, int maxlvl, int setpoint, ArtemisError coolingError);
    }
}
