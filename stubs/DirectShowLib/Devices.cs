// Stand-in for DirectShowLib's device enumeration (DsDevice, the device monikers) and for the capture
// devices and compressors themselves, which are read from a plain text file (DirectShowDevices.txt).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DirectShowLib.Interop;

namespace DirectShowLib
{
    /// <summary>
    /// One device or compressor line of the device file, with the format lines of a video input.
    /// </summary>
    public class DeviceEntry
    {
        public Guid Category { get; internal set; }
        public string Name { get; internal set; }
        public List<VideoFormat> Formats { get; private set; }
        /// <summary>Audio input: bytes per second (rate, bits, channels).</summary>
        public int BytesPerSecond { get; internal set; }
        public string AudioText { get; internal set; }
        /// <summary>Compressor: how many times fewer bytes it writes.</summary>
        public int Ratio { get; internal set; }

        public DeviceEntry()
        {
            this.Formats = new List<VideoFormat>();
        }
    }

    public class VideoFormat
    {
        // Bits per pixel of each subtype; MJPG frames come compressed by the camera (about 1:10 of RGB24).
        private static readonly Dictionary<string, int> Bits = new Dictionary<string, int>
        {
            { "YUY2", 16 }, { "RGB24", 24 }, { "RGB32", 32 }, { "MJPG", 24 },
        };

        public int Width { get; private set; }
        public int Height { get; private set; }
        public double Fps { get; private set; }
        public string SubTypeName { get; private set; }

        public VideoFormat(string size, string fps, string subType)
        {
            var wh = size.ToLowerInvariant().Split('x');
            this.Width = int.Parse(wh[0]);
            this.Height = int.Parse(wh[1]);
            this.Fps = double.Parse(fps, CultureInfo.InvariantCulture);
            this.SubTypeName = subType.ToUpperInvariant();
            if (!Bits.ContainsKey(this.SubTypeName))
            {
                throw new FormatException("Unknown video subtype '" + subType + "' (YUY2, RGB24, RGB32 or MJPG).");
            }
        }

        public short BitCount { get { return (short)Bits[this.SubTypeName]; } }

        public int ImageSize
        {
            get { return this.Width * this.Height * this.BitCount / 8 / (this.SubTypeName == "MJPG" ? 10 : 1); }
        }

        public long MinFrameInterval { get { return (long)(10000000 / this.Fps); } }

        public Guid SubType
        {
            get { return (Guid)typeof(MediaSubType).GetField(this.SubTypeName).GetValue(null); }
        }

        /// <summary>A media type with a VIDEOINFOHEADER in task memory, as DirectShow hands them out.</summary>
        public AMMediaType ToMediaType(long avgTimePerFrame)
        {
            var vih = new VideoInfoHeader { AvgTimePerFrame = avgTimePerFrame };
            vih.BitRate = (int)Math.Min(int.MaxValue, this.ImageSize * 8.0 * 10000000 / avgTimePerFrame);
            vih.BmiHeader = new BitmapInfoHeader
            {
                Size = Marshal.SizeOf(typeof(BitmapInfoHeader)), Width = this.Width, Height = this.Height,
                Planes = 1, BitCount = this.BitCount, ImageSize = this.ImageSize,
            };
            var mt = new AMMediaType
            {
                majorType = MediaType.Video, subType = this.SubType, fixedSizeSamples = true, sampleSize = this.ImageSize,
                formatType = new Guid("05589f80-c356-11ce-bf01-00aa0055595a"),
                formatSize = Marshal.SizeOf(typeof(VideoInfoHeader)),
            };
            mt.formatPtr = Marshal.AllocCoTaskMem(mt.formatSize);
            Marshal.StructureToPtr(vih, mt.formatPtr, false);
            return mt;
        }

        public VideoStreamConfigCaps ToCaps()
        {
            var size = new Size(this.Width, this.Height);
            return new VideoStreamConfigCaps
            {
                guid = new Guid("05589f80-c356-11ce-bf01-00aa0055595a"), InputSize = size,
                MinCroppingSize = size, MaxCroppingSize = size, MinOutputSize = size, MaxOutputSize = size,
                MinFrameInterval = this.MinFrameInterval, MaxFrameInterval = 10000000,
                MinBitsPerSecond = this.ImageSize * 8, MaxBitsPerSecond = (int)Math.Min(int.MaxValue, this.ImageSize * 8.0 * this.Fps),
            };
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}x{1} {2} fps {3}", this.Width, this.Height, this.Fps, this.SubTypeName);
        }
    }

    /// <summary>
    /// The device list. The file is DIRECTSHOW_DEVICES when that environment variable is set, else
    /// DirectShowDevices.txt beside this assembly (its original place when test runners shadow-copy it);
    /// it is read again at every enumeration.
    /// </summary>
    public static class DeviceFile
    {
        public static string Location
        {
            get
            {
                return Environment.GetEnvironmentVariable("DIRECTSHOW_DEVICES")
                    ?? Path.Combine(Path.GetDirectoryName(new Uri(typeof(DeviceFile).Assembly.CodeBase).LocalPath), "DirectShowDevices.txt");
            }
        }

        public static List<DeviceEntry> Read()
        {
            var entries = new List<DeviceEntry>();
            var lineNumber = 0;
            foreach (var raw in File.ReadAllLines(Location))
            {
                lineNumber++;
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }

                var f = line.Split('|').Select(s => s.Trim()).ToArray();
                try
                {
                    var entry = new DeviceEntry { Name = f.Length > 1 ? f[1] : null };
                    switch (f[0].ToLowerInvariant())
                    {
                        case "video":
                            entry.Category = FilterCategory.VideoInputDevice;
                            break;
                        case "format":
                            entries.Last(e => e.Category == FilterCategory.VideoInputDevice).Formats.Add(new VideoFormat(f[1], f[2], f[3]));
                            continue;
                        case "audio":
                            entry.Category = FilterCategory.AudioInputDevice;
                            entry.BytesPerSecond = int.Parse(f[2]) * int.Parse(f[3]) / 8 * int.Parse(f[4]);
                            entry.AudioText = string.Format("{0} Hz {1} bit {2} ch", f[2], f[3], f[4]);
                            break;
                        case "video compressor":
                            entry.Category = FilterCategory.VideoCompressorCategory;
                            entry.Ratio = int.Parse(f[2]);
                            break;
                        case "audio compressor":
                            entry.Category = FilterCategory.AudioCompressorCategory;
                            entry.Ratio = int.Parse(f[2]);
                            break;
                        default:
                            throw new FormatException("unknown kind '" + f[0] + "'");
                    }

                    entries.Add(entry);
                }
                catch (Exception e)
                {
                    throw new FormatException(string.Format("{0}({1}): {2}", Location, lineNumber, e.Message), e);
                }
            }

            return entries;
        }
    }

    public class DsDevice
    {
        public string Name { get; private set; }
        public DeviceMoniker Mon { get; private set; }

        /// <summary>
        /// Devices come from the device file, read again on every call, and not from the system
        /// device enumerator that DirectShowLib uses; Mon is this stub's DeviceMoniker, not a COM
        /// IMoniker.
        /// </summary>
        public static DsDevice[] GetDevicesOfCat(Guid FilterCategory)
        {
            return DeviceFile.Read()
                .Where(e => e.Category == FilterCategory)
                .Select(e => new DsDevice { Name = e.Name, Mon = new DeviceMoniker(e) })
                .ToArray();
        }
    }

    /// <summary>Binds a device entry to a new filter object, as a device moniker does.</summary>
    public class DeviceMoniker
    {
        private readonly DeviceEntry entry;

        public DeviceMoniker(DeviceEntry entry)
        {
            this.entry = entry;
        }

        /// <summary>
        /// Only IBaseFilter can be asked for, and any other interface throws E_NOINTERFACE. A real
        /// device moniker gives any interface its filter supports, including IPersist, from which
        /// IBaseFilter derives.
        /// </summary>
        public void BindToObject(object pbc, object pmkToLeft, ref Guid riidResult, out object ppvResult)
        {
            if (riidResult != typeof(IBaseFilter).GUID)
            {
                throw new COMException("No such interface supported.", DsError.E_NOINTERFACE);
            }

            ppvResult = new DeviceFilter(this.entry);
        }
    }

    /// <summary>
    /// A capture device or compressor filter. A video input keeps its current format and focus; its
    /// capture pin's IAMStreamConfig is a separate object (StreamConfig).
    /// </summary>
    internal class DeviceFilter : ComObjectBase, IBaseFilter, IAMCameraControl
    {
        static DeviceFilter()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ComObjects.CreateUnknown);
        }

        public DeviceFilter(DeviceEntry entry)
        {
            this.Entry = entry;
            this.Focus = "auto";
            if (entry.Formats.Count > 0)
            {
                this.CurrentFormat = entry.Formats[0];
                this.AvgTimePerFrame = entry.Formats[0].MinFrameInterval;
            }
        }

        public DeviceEntry Entry { get; private set; }
        public IGraphBuilder Graph { get; set; }
        public string FilterName { get; set; }
        public VideoFormat CurrentFormat { get; set; }
        public long AvgTimePerFrame { get; set; }
        public string Focus { get; private set; }

        public int QueryFilterInfo(out FilterInfo pInfo)
        {
            pInfo = new FilterInfo { achName = this.FilterName ?? this.Entry.Name, pGraph = this.Graph };
            return 0;
        }

        /// <summary>
        /// Only Focus on a video input is accepted, and any value is kept without checking a range.
        /// On a real camera, the properties and ranges it supports depend on its driver.
        /// </summary>
        public int Set(CameraControlProperty Property, int lValue, CameraControlFlags Flags)
        {
            if (this.Entry.Category != FilterCategory.VideoInputDevice || Property != CameraControlProperty.Focus)
            {
                return DsError.E_PROP_ID_UNSUPPORTED;
            }

            this.Focus = Flags == CameraControlFlags.Manual ? "manual " + lValue : "auto";
            return 0;
        }

        public string Describe()
        {
            return this.Entry.Category == FilterCategory.VideoInputDevice
                ? string.Format(CultureInfo.InvariantCulture, "{0}, {1}x{2} {3} fps {4}, focus {5}", this.Entry.Name, this.CurrentFormat.Width,
                    this.CurrentFormat.Height, Math.Round(10000000.0 / this.AvgTimePerFrame, 2), this.CurrentFormat.SubTypeName, this.Focus)
                : this.Entry.Name + (this.Entry.AudioText != null ? ", " + this.Entry.AudioText : ", 1:" + this.Entry.Ratio);
        }
    }

    /// <summary>IAMStreamConfig of a video input's capture pin, working on the device's formats.</summary>
    internal class StreamConfig : ComObjectBase, IAMStreamConfig
    {
        static StreamConfig()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ComObjects.CreateUnknown);
        }

        private readonly DeviceFilter device;

        public StreamConfig(DeviceFilter device)
        {
            this.device = device;
        }

        public int GetFormat(out AMMediaType pmt)
        {
            pmt = this.device.CurrentFormat.ToMediaType(this.device.AvgTimePerFrame);
            return 0;
        }

        /// <summary>Takes the device format of the requested size (the same subtype first) at the requested rate.</summary>
        public int SetFormat(AMMediaType pmt)
        {
            if (pmt == null || pmt.formatPtr == IntPtr.Zero)
            {
                return DsError.E_POINTER;
            }

            var vih = (VideoInfoHeader)Marshal.PtrToStructure(pmt.formatPtr, typeof(VideoInfoHeader));
            var sizeMatches = this.device.Entry.Formats.Where(f => f.Width == vih.BmiHeader.Width && f.Height == vih.BmiHeader.Height);
            var format = sizeMatches.FirstOrDefault(f => f.SubType == pmt.subType) ?? sizeMatches.FirstOrDefault();
            if (format == null || (vih.AvgTimePerFrame > 0 && vih.AvgTimePerFrame < format.MinFrameInterval))
            {
                return DsError.VFW_E_INVALIDMEDIATYPE;
            }

            this.device.CurrentFormat = format;
            this.device.AvgTimePerFrame = vih.AvgTimePerFrame > 0 ? vih.AvgTimePerFrame : format.MinFrameInterval;
            return 0;
        }

        public int GetNumberOfCapabilities(out int piCount, out int piSize)
        {
            piCount = this.device.Entry.Formats.Count;
            piSize = Marshal.SizeOf(typeof(VideoStreamConfigCaps));
            return 0;
        }

        public int GetStreamCaps(int iIndex, out AMMediaType ppmt, IntPtr pSCC)
        {
            ppmt = null;
            if (iIndex < 0 || pSCC == IntPtr.Zero)
            {
                return DsError.E_INVALIDARG;
            }

            if (iIndex >= this.device.Entry.Formats.Count)
            {
                // S_FALSE: the index is past the last capability.
                return 1;
            }

            var format = this.device.Entry.Formats[iIndex];
            ppmt = format.ToMediaType(format.MinFrameInterval);
            Marshal.StructureToPtr(format.ToCaps(), pSCC, false);
            return 0;
        }
    }

    /// <summary>
    /// Mono hands out objects of ComObjectBase's subclasses as proxies whose fields cannot be reached
    /// from outside, so the stand-in reaches other objects only through properties and methods.
    /// </summary>
    internal static class ComObjects
    {
        /// <summary>The IUnknown Mono asks for when it creates one of the stand-in's COM objects.</summary>
        public static IntPtr CreateUnknown(IntPtr aggregator)
        {
            return Marshal.GetIUnknownForObject(new object());
        }
    }
}
