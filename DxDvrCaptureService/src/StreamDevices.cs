/*
 * Maps the StreamDevices configuration section to typed objects. StreamDevices holds a required
 * Cameras collection, and CamerasCollection creates one CameraElement per child element. Each
 * CameraElement property reads and writes a named attribute in the base class's property bag, with
 * defaults and validation declared in ConfigurationProperty attributes. The section is read once,
 * when the type is first used, and exposed through the static Settings property. In service mode
 * DxDvrCaptureService.OnStart walks Settings.Cameras, and CreateCameraConfig copies each element
 * into a CameraConfig, turning empty strings and nulls into numbers and flags.
 */
namespace DxDvrCaptureService
{
    using System.Configuration;

    public class StreamDevices : ConfigurationSection
    {
        /// <summary>
        /// GetSection looks the section up once, at type initialization. The as cast leaves the
        /// field null if the section is missing or of another type, and Settings then returns null.
        /// </summary>
        private static StreamDevices streamDevices = ConfigurationManager.GetSection("StreamDevices") as StreamDevices;

        public static StreamDevices Settings
        {
            get
            {
                return streamDevices;
            }
        }

        /// <summary>
        /// IsRequired makes loading fail when the Cameras element is absent from the section.
        /// </summary>
        [ConfigurationProperty("Cameras", IsRequired = true)]
        public CamerasCollection Cameras
        {
            get
            {
                return (CamerasCollection)this["Cameras"];
            }
            set
            {
                this["Cameras"] = value;
            }
        }
    }

    public class CamerasCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// Called by the configuration system for each child element it reads, so every entry
        /// becomes a CameraElement.
        /// </summary>
        protected override ConfigurationElement CreateNewElement()
        {
            return new CameraElement();
        }

        /// <summary>
        /// Entries are keyed by video device index, so two entries with the same videoDeviceIndex
        /// share one key in the collection.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((CameraElement)element).VideoDeviceIndex;
        }

        /// <summary>
        /// Looks up by position in the file, not by device index, and gives callers a typed
        /// CameraElement.
        /// </summary>
        public CameraElement this[int idx]
        {
            get
            {
                // BaseGet(int) returns the element at that position, and the cast holds because
                // CreateNewElement makes only CameraElement objects.
                return (CameraElement)BaseGet(idx);
            }
        }
    }

    /// <summary>
    /// One camera entry. Each property wraps this["name"], so the string must match the attribute
    /// name in the file, and DefaultValue applies when the attribute is absent.
    /// </summary>
    public class CameraElement : ConfigurationElement
    {
        /// <summary>
        /// Required and used as the collection key; copied into CameraConfig.VideoDeviceIndex.
        /// </summary>
        [ConfigurationProperty("videoDeviceIndex", DefaultValue = 0, IsRequired = true, IsKey = true)]
        public int VideoDeviceIndex
        {
            get
            {
                return (int)this["videoDeviceIndex"];
            }
            set
            {
                this["videoDeviceIndex"] = value;
            }
        }

        /// <summary>
        /// Defaults to -1 when no audioDeviceIndex is given.
        /// </summary>
        [ConfigurationProperty("audioDeviceIndex", DefaultValue = -1, IsRequired = false)]
        public int AudioDeviceIndex
        {
            get
            {
                return (int)this["audioDeviceIndex"];
            }
            set
            {
                this["audioDeviceIndex"] = value;
            }
        }

        /// <summary>
        /// No DefaultValue, so an absent attribute reads as null. CreateCameraConfig turns null or
        /// empty into index 0 and parses anything else with int.Parse.
        /// </summary>
        [ConfigurationProperty("streamFormatIndex", IsRequired = false)]
        public string StreamFormatIndex
        {
            get
            {
                return (string)this["streamFormatIndex"];
            }
            set
            {
                this["streamFormatIndex"] = value;
            }
        }

        /// <summary>
        /// Required; copied unchanged into VideoStreamFormat.
        /// </summary>
        [ConfigurationProperty("streamFormat", DefaultValue = "", IsRequired = true)]
        public string StreamFormat
        {
            get
            {
                return (string)this["streamFormat"];
            }
            set
            {
                this["streamFormat"] = value;
            }
        }

        /// <summary>
        /// Empty by default and passed through to CameraConfig as given, like audioCompressor
        /// below.
        /// </summary>
        [ConfigurationProperty("videoCompressor", DefaultValue = "", IsRequired = false)]
        public string VideoCompressor
        {
            get
            {
                return (string)this["videoCompressor"];
            }
            set
            {
                this["videoCompressor"] = value;
            }
        }

        [ConfigurationProperty("audioCompressor", DefaultValue = "", IsRequired = false)]
        public string AudioCompressor
        {
            get
            {
                return (string)this["audioCompressor"];
            }
            set
            {
                this["audioCompressor"] = value;
            }
        }

        /// <summary>
        /// The default holds the composite-format placeholder {0}; the value is copied unchanged
        /// into FileNamePattern.
        /// </summary>
        [ConfigurationProperty("fileNamePattern", DefaultValue = "Rec_{0}.avi", IsRequired = true)]
        public string FileNamePattern
        {
            get
            {
                return (string)this["fileNamePattern"];
            }
            set
            {
                this["fileNamePattern"] = value;
            }
        }

        /// <summary>
        /// A .NET custom date and time format string, copied unchanged into FileNameDateFormat; the
        /// default combines day, abbreviated month and a 24-hour time.
        /// </summary>
        [ConfigurationProperty("fileNameDateFormat", DefaultValue = "dd_MMM_HH.mm.ss", IsRequired = true)]
        public string FileNameDateFormat
        {
            get
            {
                return (string)this["fileNameDateFormat"];
            }
            set
            {
                this["fileNameDateFormat"] = value;
            }
        }

        /// <summary>
        /// Required, with a default folder; copied unchanged into FilePath.
        /// </summary>
        [ConfigurationProperty("filePath", DefaultValue = @"C:\DxDvrRec\", IsRequired = true)]
        public string FilePath
        {
            get
            {
                return (string)this["filePath"];
            }
            set
            {
                this["filePath"] = value;
            }
        }

        /// <summary>
        /// Required, with a default folder; copied unchanged into TempFilePath.
        /// </summary>
        [ConfigurationProperty("tempFilePath", DefaultValue = @"C:\Temp\", IsRequired = true)]
        public string TempFilePath
        {
            get
            {
                return (string)this["tempFilePath"];
            }
            set
            {
                this["tempFilePath"] = value;
            }
        }

        /// <summary>
        /// Another custom date format string, copied into TodayFolderNameFormat; the default is
        /// day, month and two-digit year.
        /// </summary>
        [ConfigurationProperty("todayFolderNameFormat", DefaultValue = "ddMMyy", IsRequired = true)]
        public string TodayFolderNameFormat
        {
            get
            {
                return (string)this["todayFolderNameFormat"];
            }
            set
            {
                this["todayFolderNameFormat"] = value;
            }
        }

        /// <summary>
        /// IntegerValidator limits the value to 1 through 3600, so the default of 60 passes and
        /// 7200 is rejected as a configuration error.
        /// </summary>
        [ConfigurationProperty("recordingDurationPerFileInSec", DefaultValue = 60, IsRequired = true)]
        [IntegerValidator(MinValue = 1, MaxValue = 3600)]
        public int RecordingDurationPerFileInSec
        {
            get
            {
                return (int)this["recordingDurationPerFileInSec"];
            }
            set
            {
                this["recordingDurationPerFileInSec"] = value;
            }
        }

        /// <summary>
        /// No validator here, so any int is accepted and copied into RecordingSizeLimitMb.
        /// </summary>
        [ConfigurationProperty("recordingSizeLimitMb", DefaultValue = 1024, IsRequired = true)]
        public int RecordingSizeLimitMb
        {
            get
            {
                return (int)this["recordingSizeLimitMb"];
            }
            set
            {
                this["recordingSizeLimitMb"] = value;
            }
        }

        /// <summary>
        /// Stored as a string with an empty default, and CreateCameraConfig parses it: "" gives 0
        /// and "30" gives 30.
        /// </summary>
        [ConfigurationProperty("frameRate", DefaultValue = "", IsRequired = false)]
        public string FrameRate
        {
            get
            {
                return this["frameRate"].ToString();
            }
            set
            {
                this["frameRate"] = value;
            }
        }

        /// <summary>
        /// No default, so an absent attribute reads as null, and CreateCameraConfig treats null as
        /// false.
        /// </summary>
        [ConfigurationProperty("autoFocus", IsRequired = false)]
        public bool? AutoFocus
        {
            get
            {
                return (bool?)this["autoFocus"];
            }
            set
            {
                this["autoFocus"] = value;
            }
        }

        /// <summary>
        /// An absent attribute reads as null, which CreateCameraConfig turns into FocusValue 0.
        /// </summary>
        [ConfigurationProperty("focusValue", IsRequired = false)]
        public int? FocusValue
        {
            get
            {
                return (int?)this["focusValue"];
            }
            set
            {
                this["focusValue"] = value;
            }
        }

        /// <summary>
        /// CreateCameraConfig maps a null value to false.
        /// </summary>
        [ConfigurationProperty("paranoidLogging", DefaultValue = "false", IsRequired = false)]
        public bool? ParanoidLogging
        {
            get
            {
                return (bool?)this["paranoidLogging"];
            }
            set
            {
                this["paranoidLogging"] = value;
            }
        }

        /// <summary>
        /// Read the same way as frameRate: empty gives width 0 in CameraConfig, and any other value
        /// must pass int.Parse.
        /// </summary>
        [ConfigurationProperty("recordingWidth", DefaultValue = "", IsRequired = false)]
        public string RecordingWidth
        {
            get
            {
                return this["recordingWidth"].ToString();
            }
            set
            {
                this["recordingWidth"] = value;
            }
        }

        /// <summary>
        /// Same handling as recordingWidth, feeding RecordingHeight.
        /// </summary>
        [ConfigurationProperty("recordingHeight", DefaultValue = "", IsRequired = false)]
        public string RecordingHeight
        {
            get
            {
                return this["recordingHeight"].ToString();
            }
            set
            {
                this["recordingHeight"] = value;
            }
        }

        /// <summary>
        /// Required, with a default folder; copied into EmergencyFolderPath.
        /// </summary>
        [ConfigurationProperty("emergencyFolderPath", DefaultValue = @"C:\DxDvrRec\Emergency", IsRequired = true)]
        public string EmergencyFolderPath
        {
            get
            {
                return (string)this["emergencyFolderPath"];
            }
            set
            {
                this["emergencyFolderPath"] = value;
            }
        }

        /// <summary>
        /// The getter casts to int before the value is wrapped, so it returns a number, 0 by
        /// default, and never null.
        /// </summary>
        [ConfigurationProperty("emergencyDurationMinutes", DefaultValue = 0, IsRequired = false)]
        public int? EmergencyDurationMinutes
        {
            get
            {
                return (int)this["emergencyDurationMinutes"];
            }
            set
            {
                this["emergencyDurationMinutes"] = value;
            }
        }

        /// <summary>
        /// Read like emergencyDurationMinutes: 0 when absent.
        /// </summary>
        [ConfigurationProperty("emergencyFiles", DefaultValue = 0, IsRequired = false)]
        public int? EmergencyFiles
        {
            get
            {
                return (int)this["emergencyFiles"];
            }
            set
            {
                this["emergencyFiles"] = value;
            }
        }

        /// <summary>
        /// Copied unchanged into SubtitleDateFormat.
        /// </summary>
        [ConfigurationProperty("subtitleDateFormat", DefaultValue = "dd/MMM/yyy HH:mm:ss", IsRequired = false)]
        public string SubtitleDateFormat
        {
            get
            {
                return (string)this["subtitleDateFormat"];
            }
            set
            {
                this["subtitleDateFormat"] = value;
            }
        }

        /// <summary>
        /// True unless the attribute sets it otherwise.
        /// </summary>
        [ConfigurationProperty("writeSubtitle", DefaultValue = true, IsRequired = false)]
        public bool WriteSubtitle
        {
            get
            {
                return (bool)this["writeSubtitle"];
            }
            set
            {
                this["writeSubtitle"] = value;
            }
        }

        /// <summary>
        /// The getter casts to bool, so an absent attribute gives false rather than null.
        /// </summary>
        [ConfigurationProperty("useGpsDevice", DefaultValue = false, IsRequired = false)]
        public bool? UseGpsDevice
        {
            get
            {
                return (bool)this["useGpsDevice"];
            }
            set
            {
                this["useGpsDevice"] = value;
            }
        }

        /// <summary>
        /// Defaults to empty, so the Trim call in CreateCameraConfig has a string when the
        /// attribute is absent.
        /// </summary>
        [ConfigurationProperty("gpsLibrary", DefaultValue = "", IsRequired = false)]
        public string GpsLibrary
        {
            get
            {
                return (string)this["gpsLibrary"];
            }
            set
            {
                this["gpsLibrary"] = value;
            }
        }

        /// <summary>
        /// Default true, so an absent attribute turns emulation on.
        /// </summary>
        [ConfigurationProperty("emulateGpsDevice", DefaultValue = true, IsRequired = false)]
        public bool? EmulateGpsDevice
        {
            get
            {
                return (bool)this["emulateGpsDevice"];
            }
            set
            {
                this["emulateGpsDevice"] = value;
            }
        }

        /// <summary>
        /// An absent attribute gives false from this default.
        /// </summary>
        [ConfigurationProperty("autoDetectGpsDevice", DefaultValue = false, IsRequired = false)]
        public bool? AutoDetectGpsDevice
        {
            get
            {
                return (bool)this["autoDetectGpsDevice"];
            }
            set
            {
                this["autoDetectGpsDevice"] = value;
            }
        }

        /// <summary>
        /// Empty by default; copied into GpsDevicePortName.
        /// </summary>
        [ConfigurationProperty("gpsDevicePortName", DefaultValue = "", IsRequired = false)]
        public string GpsDevicePortName
        {
            get
            {
                return (string)this["gpsDevicePortName"];
            }
            set
            {
                this["gpsDevicePortName"] = value;
            }
        }

        /// <summary>
        /// Defaults to 4800; OnStart throws for any value of 0 or below.
        /// </summary>
        [ConfigurationProperty("gpsDevicePortBaudRate", DefaultValue = "4800", IsRequired = false)]
        public int? GpsDevicePortBaudRate
        {
            get
            {
                return (int)this["gpsDevicePortBaudRate"];
            }
            set
            {
                this["gpsDevicePortBaudRate"] = value;
            }
        }

        /// <summary>
        /// The preview window settings below are copied into CameraConfig whether this is true or
        /// false.
        /// </summary>
        [ConfigurationProperty("showPreview", DefaultValue = false, IsRequired = false)]
        public bool ShowPreview
        {
            get
            {
                return (bool)this["showPreview"];
            }
            set
            {
                this["showPreview"] = value;
            }
        }

        /// <summary>
        /// Together with the next three attributes, the preview defaults to 640 by 480 at position
        /// 0,0.
        /// </summary>
        [ConfigurationProperty("previewWindowWidth", DefaultValue = "640", IsRequired = false)]
        public int PreviewWindowWidth
        {
            get
            {
                return (int)this["previewWindowWidth"];
            }
            set
            {
                this["previewWindowWidth"] = value;
            }
        }

        [ConfigurationProperty("previewWindowHeight", DefaultValue = "480", IsRequired = false)]
        public int PreviewWindowHeight
        {
            get
            {
                return (int)this["previewWindowHeight"];
            }
            set
            {
                this["previewWindowHeight"] = value;
            }
        }

        [ConfigurationProperty("previewWindowPositionLeft", DefaultValue = "0", IsRequired = false)]
        public int PreviewWindowPositionLeft
        {
            get
            {
                return (int)this["previewWindowPositionLeft"];
            }
            set
            {
                this["previewWindowPositionLeft"] = value;
            }
        }

        [ConfigurationProperty("previewWindowPositionTop", DefaultValue = "0", IsRequired = false)]
        public int PreviewWindowPositionTop
        {
            get
            {
                return (int)this["previewWindowPositionTop"];
            }
            set
            {
                this["previewWindowPositionTop"] = value;
            }
        }

        /// <summary>
        /// Copied into CameraConfig together with the path and volume below.
        /// </summary>
        [ConfigurationProperty("playSoundOnRecordStart", DefaultValue = false, IsRequired = false)]
        public bool PlaySoundOnRecordStart
        {
            get
            {
                return (bool)this["playSoundOnRecordStart"];
            }
            set
            {
                this["playSoundOnRecordStart"] = value;
            }
        }

        [ConfigurationProperty("playSoundOnRecordStartPath", DefaultValue = "", IsRequired = false)]
        public string PlaySoundOnRecordStartPath
        {
            get
            {
                return (string)this["playSoundOnRecordStartPath"];
            }
            set
            {
                this["playSoundOnRecordStartPath"] = value;
            }
        }

        /// <summary>
        /// The volume defaults to 0.9 and is read as a float.
        /// </summary>
        [ConfigurationProperty("playSoundOnRecordStartVolume", DefaultValue = "0.9", IsRequired = false)]
        public float PlaySoundOnRecordStartVolume
        {
            get
            {
                return (float)this["playSoundOnRecordStartVolume"];
            }
            set
            {
                this["playSoundOnRecordStartVolume"] = value;
            }
        }

        /// <summary>
        /// Defaults to 5, and CreateCameraConfig does not copy it into CameraConfig.
        /// </summary>
        [ConfigurationProperty("codecTestDurationSec", DefaultValue = "5", IsRequired = false)]
        public int CodecTestDurationSec
        {
            get
            {
                return (int)this["codecTestDurationSec"];
            }
            set
            {
                this["codecTestDurationSec"] = value;
            }
        }
    }
}
