/*
 * Holds the names of video and audio devices and compressors, each map keyed by an int index.
 */
using System.Collections.Generic;

namespace DxDvrCapture.Core.Classes
{
    public class DeviceInfo
    {
        /// <summary>
        /// All four maps start empty rather than null, so entries can be added straight away.
        /// </summary>
        public DeviceInfo()
        {
            VideoDevices = new Dictionary<int, string>();
            AudioDevices = new Dictionary<int, string>();
            VideoCompressors = new Dictionary<int, string>();
            AudioCompressors = new Dictionary<int, string>();
        }

        public Dictionary<int, string> VideoDevices { get; set; }
        public Dictionary<int, string> AudioDevices { get; set; }
        public Dictionary<int, string> VideoCompressors { get; set; }
        public Dictionary<int, string> AudioCompressors { get; set; }
    }
}
