/*
 * Carries one camera's settings as plain get/set properties, grouped by the quoted section
 * comments: capture devices and compressors, recording size and rate, preview windows, file naming
 * and paths, subtitles, logging, emergency saves, GPS, a start sound and service mode. Nothing
 * here sets defaults or checks values, so until they are assigned, numbers are 0, flags are false
 * and strings are null.
 */
namespace DxDvrCapture.Core.Classes
{
    public class CameraConfig
    {
        // "-- Video/Audio device and compressor --"
        public int VideoDeviceIndex { get; set; }
        public int AudioDeviceIndex { get; set; }
        public string VideoCompressor { get; set; }
        public string AudioCompressor { get; set; }

        // "-- Recording settings --"
        public int RecordingFrameRate { get; set; }
        public int RecordingWidth { get; set; }
        public int RecordingHeight { get; set; }

        // "-- Stream Format Index --"
        public int VideoStreamIndex { get; set; }
        public string VideoStreamFormat { get; set; }

        // "-- Camera Focus --"
        public bool AutoFocus { get; set; }
        public int FocusValue { get; set; }

        // "-- Pop up Windows --"
        public bool ShowPreview { get; set; }
        public bool ShowVideoDeviceSettings { get; set; }
        public bool ShowAudioDeviceSettings { get; set; }
        public bool ShowVideoCompressorSettings { get; set; }
        public bool ShowAudioCompressorSettings { get; set; }

        // "-- Preview windows size and position --"
        public int PreviewWindowHeight { get; set; }
        public int PreviewWindowWidth { get; set; }
        public int PreviewWindowPositionLeft { get; set; }
        public int PreviewWindowPositionTop { get; set; }

        // "-- Folder, name settings --"
        public string FileNamePattern { get; set; }
        public string FileNameDateFormat { get; set; }
        public string FilePath { get; set; }
        public string TempFilePath { get; set; }
        public string TodayFolderNameFormat { get; set; }
        /// <summary>
        /// The units are in the names: this one is in seconds, the next in megabytes.
        /// </summary>
        public int RecordingDurationPerFileInSec { get; set; }
        public int RecordingSizeLimitMb { get; set; }

        // "-- Subtitle settings --"
        public string SubtitleDateFormat { get; set; }
        public bool WriteSubtitle { get; set; }

        // "-- Logging --"
        public bool ParanoidLogging { get; set; }

        // "-- Emergency save settings --"
        public string EmergencyFolderPath { get; set; }
        /// <summary>
        /// Given in minutes, unlike the per-file duration above, which is in seconds.
        /// </summary>
        public int EmergencyDurationMinutes { get; set; }
        public int EmergencyFiles { get; set; }

        // "-- Gps settings --"
        public bool UseGpsDevice { get; set; }
        public string GpsLibrary { get; set; }
        public bool EmulateGpsDevice { get; set; }
        public bool AutoDetectGpsDevice { get; set; }
        public string GpsDevicePortName { get; set; }
        public int GpsDevicePortBaudRate { get; set; }

        // "-- Sound on file start --"
        public bool PlaySoundOnRecordStart { get; set; }
        public string PlaySoundOnRecordStartPath { get; set; }
        /// <summary>
        /// Held as a float, with no range enforced here.
        /// </summary>
        public float PlaySoundOnRecordStartVolume { get; set; }

        // "-- Service --"
        public bool RunAsService { get; set; }
    }
}
