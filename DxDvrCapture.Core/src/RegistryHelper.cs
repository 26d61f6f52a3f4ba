/*
 * Reads and writes per-camera values in the registry under one cached root key in
 * HKEY_LOCAL_MACHINE, with one subkey per camera named Camera plus its index.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace DxDvrCapture.Core
{
    public class RegistryHelper
    {
        private static RegistryKey _RootKey;

        public static RegistryKey RootKey
        {
            get
            {
                // An 8-byte pointer means a 64-bit process, which uses the Wow6432Node path.
                var runtimePath = 8 == System.IntPtr.Size ? "Software\\Wow6432Node\\DxDvrCapture" : "Software\\DxDvrCapture";
                // Created on first use and kept open for the life of the process; CreateSubKey
                // also makes the key if it is absent.
                if (_RootKey == null)
                {
                    _RootKey = Registry.LocalMachine
                        .CreateSubKey(runtimePath);
                }
                return _RootKey;
            }
        }

        /// <summary>
        /// Opens the camera subkey and creates it if missing, so reading an unknown camera also
        /// adds an empty subkey.
        /// </summary>
        private static RegistryKey CreateOrGetCameraKey(int deviceIndex)
        {
            return RootKey.CreateSubKey("Camera" + deviceIndex);
        }

        public static void AddStringSubKey(int deviceIndex, string name, string value)
        {
            using (var cameraKey = CreateOrGetCameraKey(deviceIndex))
                cameraKey.SetValue(name, value, RegistryValueKind.String);
        }

        public static void AddIntSubKey(int deviceIndex, string name, int value)
        {
            using (var cameraKey = CreateOrGetCameraKey(deviceIndex))
                cameraKey.SetValue(name, value, RegistryValueKind.DWord);
        }

        /// <summary>
        /// A missing value reads as 0; a stored value that is not a DWORD makes the cast throw.
        /// </summary>
        public static int ReadIntSubKey(int deviceIndex, string keyName)
        {
            using (var cameraKey = CreateOrGetCameraKey(deviceIndex))
                return (int)cameraKey.GetValue(keyName, 0);
        }

        public static string ReadStringSubKey(int deviceIndex, string keyName)
        {
            using (var cameraKey = CreateOrGetCameraKey(deviceIndex))
                return cameraKey.GetValue(keyName, "").ToString();
        }

        public static List<string> GetVideoDevices()
        {
            return RootKey.GetSubKeyNames().ToList();
        }
    }
}
