// Stand-in for DotRas, the outside library over Windows' dial-up (RAS) service, which is not on
// this machine. It holds only what SMS_Smart calls: RasDevice.Name, RasDevice.GetDevicesByType
// and the type RasConnectionState. For "modem" it lists this machine's serial modem devices,
// which Linux names /dev/ttyACM* and /dev/ttyUSB*.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace DotRas
{
    public sealed class RasDevice
    {
        private RasDevice(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public static ReadOnlyCollection<RasDevice> GetDevicesByType(string deviceType)
        {
            List<RasDevice> devices = new List<RasDevice>();
            if (deviceType.ToLower() == "modem" && Directory.Exists("/dev"))
            {
                foreach (string pattern in new string[] { "ttyACM*", "ttyUSB*" })
                {
                    string[] paths = Directory.GetFiles("/dev", pattern);
                    Array.Sort(paths);
                    foreach (string path in paths)
                        devices.Add(new RasDevice(path));
                }
            }
            return devices.AsReadOnly();
        }
    }

    /// <summary>
    /// The state of a dial-up connection. SMS_Smart only declares a field of this type.
    /// </summary>
    public enum RasConnectionState
    {
    }
}
