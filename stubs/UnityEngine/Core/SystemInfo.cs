// Stand-in for the Unity engine's API: UnityEngine.SystemInfo (fixed plain values).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static string deviceId;

        /// <summary>Megabytes of system memory.</summary>
        public static int systemMemorySize { get { return 4096; } }

        /// <summary>A 40-digit hex id, the same on every call on this machine.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                {
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes("device:" + Environment.MachineName));
                    deviceId = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return deviceId;
            }
        }
    }
}
