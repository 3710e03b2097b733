/*
 * Holds a device's identity as a serial, a name and a presence flag, with a shared placeholder
 * named None whose serial is empty.
 */
using System.Text;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class Device : IDevice
    {
        /// <summary>
        /// Returns the same EmptyDevice instance on every call.
        /// </summary>
        public static IDevice Empty
        {
            get
            {
                return empty;
            }
        }

        public Device(string serial, string name)
        {
            Name = name;
            Serial = serial;
            IsPresent = true;
        }

        public Device(string serial, string name, bool isPresent)
        {
            IsPresent = isPresent;
            Name = name;
            Serial = serial;
        }

        /// <summary>
        /// Copies all three fields, so a Device object that others hold can be updated in place.
        /// </summary>
        public void SetFrom(IDevice device)
        {
            Set(device.Serial, device.Name, device.IsPresent);
        }

        public void Set(string serial, string name, bool isPresent)
        {
            Name = name;
            Serial = serial;
            IsPresent = isPresent;
        }

        /// <summary>
        /// Builds the display text, e.g. Name Cam, Serial 42, not present gives "Cam 42(Not
        /// Available)"; an empty serial adds nothing after the name.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Name);
            if (Serial != string.Empty)
            {
                sb.Append(string.Format(" {0}", Serial));
            }
            if (!IsPresent)
            {
                sb.Append("(Not Available)");
            }
            return sb.ToString();
        }

        public string Name { get; private set; }

        public string Serial { get; private set; }

        /// <summary>
        /// Settable so the device managers can flag a remembered device as missing or found.
        /// </summary>
        public bool IsPresent { get; set; }

        private static EmptyDevice empty = new EmptyDevice();
    }

    public class EmptyDevice : IDevice
    {
        public EmptyDevice()
        {
            Name = "None";
            Serial = string.Empty;
            IsPresent = true;
        }

        public override string ToString()
        {
            return Name;
        }

        public string Name { get; private set; }

        public string Serial { get; private set; }

        public bool IsPresent { get; private set; }
    }
}
