/*
 * Cooling and heater control for one camera, with ArtemisError results and readings as out values;
 * setpoints and temperatures are ints here, not the doubles IArtemisDLL uses.
 */
namespace Ixsalin.Core
{
    public interface IArtemisDLLTemperatureControlProxy
    {
        ArtemisError SetCooling(int setpoint);
        ArtemisError WarmUp();
        ArtemisError GetWindowHeaterPower(out int windowHeaterPower);
        ArtemisError SetWindowHeaterPower(int windowHeaterPower);
        ArtemisError SensorInfo(int sensor, out int temp);
        ArtemisError CoolingInfo(out int flags, out int level, out int minlvl, out int maxlvl, out int setpoint);
    }
}
