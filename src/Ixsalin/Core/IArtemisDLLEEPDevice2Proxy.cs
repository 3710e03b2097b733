/*
 * EEPROM access behind CanInteractWithEEPROM, where each read or write takes a password, an
 * address and a byte length.
 */
namespace Ixsalin.Core
{
    public interface IArtemisDLLEEPDevice2Proxy
    {
        bool CanInteractWithEEPROM();
        ArtemisError WriteToEEPROM(string password, int address, int length, IArray<byte> data);
        ArtemisError ReadFromEEPROM(string password, int address, int length, out IArray<byte> data);
    }
}
