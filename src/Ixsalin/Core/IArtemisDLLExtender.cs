/*
 * Adds extension methods on IArtemisDLL that turn the wrapper's raw calls into simpler results.
 * These cover the camera serial and name as strings, starting an exposure from seconds or a
 * TimeSpan, cooling state and power derived from CoolingInfo, and typed reads and writes of
 * camera-specific options. The option methods pack and unpack values with BytesHelper, reading or
 * appending them in argument order, so a multi-value call maps onto one contiguous byte buffer.
 * Every method passes the same camera handle straight through to the wrapper.
 */
using System;
using ArtemisDLL.NET;

namespace Ixsalin.Core
{
    public static class IArtemisDLLExtender
    {
        /// <summary>
        /// Returns only the value of the second out parameter of CameraSerial (id25), formatted as
        /// a decimal string. When the call fails, serial is empty and the result is false.
        /// </summary>
        public static bool CameraSerialString(this IArtemisDLL dll, IntPtr handle, out string serial)
        {
            int id25, b;
            if (!dll.CameraSerial(handle, out b, out id25))
            {
                serial = String.Empty;
                return false;
            }

            serial = id25.ToString();
            return true;
        }

        /// <summary>
        /// The name is the Description of the camera properties; it is empty and the result is
        /// false when Properties fails.
        /// </summary>
        public static bool CameraName(this IArtemisDLL dll, IntPtr handle, out string name)
        {
            ArtemisPropertiesWrapper props;
            if (!dll.Properties(handle, out props))
            {
                name = String.Empty;
                return false;
            }

            name = props.Description;
            return true;
        }

        public static bool StartExposure(this IArtemisDLL dll, IntPtr handle, double seconds)
        {
            return dll.StartExposure(handle, (float)seconds);
        }

        /// <summary>
        /// Both overloads narrow to float; TotalSeconds keeps the fractional part, so 1.5 minutes
        /// is sent as 90.0.
        /// </summary>
        public static bool StartExposure(this IArtemisDLL dll, IntPtr handle, TimeSpan time)
        {
            return dll.StartExposure(handle, (float)time.TotalSeconds);
        }

        /// <summary>
        /// Maps the first CoolingInfo output to a coarse status. NotImplemented yields Unknown, and
        /// any other error yields Error.
        /// </summary>
        public static ArtemisCoolingStatus CoolingStatus(this IArtemisDLL dll, IntPtr handle)
        {
            int power, ignore, ignore2, ignore3, ignore4;
            var error = dll.CoolingInfo(handle, out power, out ignore, out ignore2, out ignore3, out ignore4);
            if (error != ArtemisError.OK)
            {
                if (error == ArtemisError.NotImplemented)
                {
                    return ArtemisCoolingStatus.Unknown;
                }

                return ArtemisCoolingStatus.Error;
            }

            //shift for the backwards compatible states
            power >>= 5;

            // After the shift, bit 0 is tested first, so WarmingUp wins when several bits are set.
            // For example, a raw value of 96 shifts to 3 and gives WarmingUp, while 64 shifts to 2
            // and gives Cooling. A value with none of the tested bits set gives Off.
            if ((power & 1) == 1)
            {
                return ArtemisCoolingStatus.WarmingUp;
            }

            if ((power & 2) == 2)
            {
                return ArtemisCoolingStatus.Cooling;
            }

            if ((power & 4) == 4)
            {
                return ArtemisCoolingStatus.Cooling;
            }

            return ArtemisCoolingStatus.Off;
        }

        /// <summary>
        /// Scales power linearly between min and max: power 128 with min 0 and max 255 gives about
        /// 50.2. percent stays 0 when the call fails.
        /// </summary>
        public static bool CoolingPowerPercent(this IArtemisDLL dll, IntPtr handle, out double percent)
        {
            percent = 0;

            int flags, power, min, max, ignore;
            if (dll.CoolingInfo(handle, out flags, out power, out min, out max, out ignore) != ArtemisError.OK)
            {
                return false;
            }

            // Equal bounds would divide by zero in the formula below, so the method reports false
            // instead.
            if (min == max)
            {
                return false;
            }

            percent = 100 * ((double)(power - min) / (max - min));
            return true;
        }

        /// <summary>
        /// Passes one of two fixed values to SetCooling depending on isOn and returns SetCooling's
        /// result.
        /// </summary>
        public static bool SonySciSetPowerBasedCooling(this IArtemisDLL dll, IntPtr handle, bool isOn)
        {
            if (isOn)
            {
                return dll.SetCooling(handle, 5221.2);
            }

            return dll.SetCooling(handle, 5200.65);
        }

        /// <summary>
        /// Fetches the option's raw bytes and decodes one value from the start. On any error the
        /// out value stays default and the error is returned unchanged.
        /// </summary>
        public static ArtemisError CameraSpecificOptionGet<T>(this IArtemisDLL dll, IntPtr handle, ushort id, out T value)
        {
            value = default(T);

            IArray<byte> bytes;
            var error = dll.CameraSpecificOptionGetData(handle, id, 100, out bytes);
            if (error != ArtemisError.OK)
            {
                return error;
            }

            int index = 0;
            value = BytesHelper.Read<T>(bytes, ref index);

            return error;
        }

        public static ArtemisError CameraSpecificOptionGet<T1, T2>(this IArtemisDLL dll, IntPtr handle, ushort id, out T1 v1, out T2 v2)
        {
            v1 = default(T1);
            v2 = default(T2);

            IArray<byte> bytes;
            var error = dll.CameraSpecificOptionGetData(handle, id, 100, out bytes);
            if (error != ArtemisError.OK)
            {
                return error;
            }

            // index starts at 0 and each Read advances it, so each later read continues where the
            // previous one stopped.
            int index = 0;
            v1 = BytesHelper.Read<T1>(bytes, ref index);
            v2 = BytesHelper.Read<T2>(bytes, ref index);

            return error;
        }

        public static ArtemisError CameraSpecificOptionGet<T1, T2, T3>(this IArtemisDLL dll, IntPtr handle, ushort id, out T1 v1, out T2 v2, out T3 v3)
        {
            v1 = default(T1);
            v2 = default(T2);
            v3 = default(T3);

            IArray<byte> bytes;
            var error = dll.CameraSpecificOptionGetData(handle, id, 100, out bytes);
            if (error != ArtemisError.OK)
            {
                return error;
            }

            int index = 0;
            v1 = BytesHelper.Read<T1>(bytes, ref index);
            v2 = BytesHelper.Read<T2>(bytes, ref index);
            v3 = BytesHelper.Read<T3>(bytes, ref index);

            return error;
        }

        public static ArtemisError CameraSpecificOptionGet<T1, T2, T3, T4>(this IArtemisDLL dll, IntPtr handle, ushort id, out T1 v1, out T2 v2, out T3 v3, out T4 v4)
        {
            v1 = default(T1);
            v2 = default(T2);
            v3 = default(T3);
            v4 = default(T4);

            IArray<byte> bytes;
            var error = dll.CameraSpecificOptionGetData(handle, id, 100, out bytes);
            if (error != ArtemisError.OK)
            {
                return error;
            }

            int index = 0;
            v1 = BytesHelper.Read<T1>(bytes, ref index);
            v2 = BytesHelper.Read<T2>(bytes, ref index);
            v3 = BytesHelper.Read<T3>(bytes, ref index);
            v4 = BytesHelper.Read<T4>(bytes, ref index);

            return error;
        }

        /// <summary>
        /// Serialises the value into a fresh byte array and sends it as the option's data; the
        /// returned error comes from the wrapper.
        /// </summary>
        public static ArtemisError CameraSpecificOptionSet<T>(this IArtemisDLL dll, IntPtr handle, ushort id, T value)
        {
            var bytes = new SimpleArray<byte>();
            BytesHelper.Add(value, bytes);
            return dll.CameraSpecificOptionSetData(handle, id, bytes);
        }

        public static ArtemisError CameraSpecificOptionSet<T1, T2>(this IArtemisDLL dll, IntPtr handle, ushort id, T1 v1, T2 v2)
        {
            var bytes = new SimpleArray<byte>();
            // v1 is appended before v2, the same order in which the two-value getter reads them
            // back.
            BytesHelper.Add(v1, bytes);
            BytesHelper.Add(v2, bytes);
            return dll.CameraSpecificOptionSetData(handle, id, bytes);
        }
    }
}
