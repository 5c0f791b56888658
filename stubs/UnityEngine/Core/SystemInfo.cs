// Stand-in for the Unity engine API (not the engine): SystemInfo.deviceUniqueIdentifier (a hash of this machine's id).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public sealed class SystemInfo
    {
        static string s_DeviceId;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceId == null)
                {
                    string source = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
                    if (source.Length == 0) source = Environment.MachineName;
                    s_DeviceId = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(source))).ToLowerInvariant();
                }
                return s_DeviceId;
            }
        }
    }
}
