/*
 * Builds a per-camera error report from values kept in the registry under each Camera subkey, and
 * clears error flags. GetErrorList reports a camera either by its stored error flag and message
 * or, when no flag is set, by a recording that has run past its expected end. ResetErrors sets
 * each raised flag back to 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceProcess;

namespace DxDvrCapture.Core
{
    public class NotificationHelper
    {
        /// <summary>
        /// Extra seconds of slack added to the hang deadline; GetErrorList treats a negative value
        /// as 0.
        /// </summary>
        public static int ErrorCheckingInterval;

        public static bool IsServiceRunning(string serviceName)
        {
            using (var sc = new ServiceController(serviceName))
                return sc.Status == ServiceControllerStatus.Running;
        }

        public static List<string> GetErrorList()
        {
            ErrorCheckingInterval = ErrorCheckingInterval > 0 ? ErrorCheckingInterval : 0;
            
            var result = new List<string>();
            var isError = false;
            var videoDevices = RegistryHelper.GetVideoDevices();
            foreach (var videoDevice in videoDevices)
            {
                // Subkey names are expected as "Camera" plus a number; any other subkey makes
                // int.Parse throw. The prefix is cut by length, as Mono lists subkeys lower-cased.
                var cameraIndex = int.Parse(videoDevice.Substring("Camera".Length));
                isError = RegistryHelper.ReadIntSubKey(cameraIndex, "IsError") > 0;
                if (isError)
                {
                    result.Add(string.Format("Camera{0}: {1}",
                        cameraIndex,
                        RegistryHelper.ReadStringSubKey(cameraIndex, "LastErrorMessage")));
                }
                else
                {
                    var lastRecordingDuration = RegistryHelper.ReadIntSubKey(cameraIndex, "RecordingDuration");
                    var lastRecordingStart = RegistryHelper.ReadStringSubKey(cameraIndex, "LastRecordingStart");
                    DateTime lastRecordingStartDate;

                    // Skips the hang check when the start time is missing or not in this
                    // day-month-year form, or when the duration is not positive.
                    if (!DateTime.TryParseExact(
                            lastRecordingStart,
                            "d-MM-yyyy HH:mm:ss",
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.None,
                            out lastRecordingStartDate) ||
                        lastRecordingDuration <= 0)
                        continue;

                    // Example: a duration of 300 s, an interval of 60 s and a start of 10:00:00
                    // give a deadline of 10:06:10; after that instant the camera is reported as
                    // hung.
                    if (lastRecordingStartDate.AddSeconds(lastRecordingDuration + ErrorCheckingInterval + 10) < DateTime.Now)
                        result.Add(string.Format("Camera{0}: {1}",
                            cameraIndex,
                            "Looks like recording hungs."));
                }
            }
            return result;
        }

        public static void ResetErrors()
        {
            var isError = false;

            var videoDevices = RegistryHelper.GetVideoDevices();
            foreach (var videoDevice in videoDevices)
            {
                // Follows the same subkey rule as GetErrorList; only flags above 0 are rewritten,
                // and other values are left alone.
                var cameraIndex = int.Parse(videoDevice.Substring("Camera".Length));
                isError = RegistryHelper.ReadIntSubKey(cameraIndex, "IsError") > 0;
                if (isError)
                {
                    RegistryHelper.AddIntSubKey(cameraIndex, "IsError", 0);
                }
            }
        }
    }
}
