// Stand-in for DirectShowLib (the .NET DirectShow interop library): the interfaces, structures, GUID
// tables and helpers that CapturingProcessor and BasicTools use, with the Windows SDK's GUIDs and layouts.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DirectShowLib
{
    public interface IBaseFilter
    {
        int QueryFilterInfo(out FilterInfo pInfo);
    }

    public interface IPin
    {
    }

    public interface IFileSinkFilter
    {
    }

    public interface ISampleGrabber
    {
    }

    public interface IMediaControl
    {
        int Run();
        int Stop();
    }

    public interface IGraphBuilder
    {
        int AddFilter(IBaseFilter pFilter, string pName);
    }

    public interface IFilterGraph2 : IGraphBuilder
    {
        int AddSourceFilterForMoniker(DeviceMoniker pMoniker, object pCtx, string lpcwstrFilterName, out IBaseFilter ppFilter);
    }

    public interface ICaptureGraphBuilder2
    {
        int SetFiltergraph(IGraphBuilder pfg);
        int SetOutputFileName(Guid pType, string lpstrFile, out IBaseFilter ppbf, out IFileSinkFilter ppSink);
        int RenderStream(Guid pCategory, Guid pType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer);
        int FindInterface(Guid pCategory, Guid pType, IBaseFilter pbf, Guid riid, out object ppint);
    }

    public interface IAMStreamConfig
    {
        int SetFormat(AMMediaType pmt);
        int GetFormat(out AMMediaType pmt);
        int GetNumberOfCapabilities(out int piCount, out int piSize);
        int GetStreamCaps(int iIndex, out AMMediaType ppmt, IntPtr pSCC);
    }

    public interface IAMCameraControl
    {
        int Set(CameraControlProperty Property, int lValue, CameraControlFlags Flags);
    }

    public interface IAMVideoControl
    {
        int GetCaps(IPin pPin, out VideoControlFlags pCapsFlags);
        int SetMode(IPin pPin, VideoControlFlags Mode);
        int GetMode(IPin pPin, out VideoControlFlags Mode);
    }

    public interface IVideoWindow
    {
        int put_WindowStyle(WindowStyle WindowStyle);
        int put_Visible(OABool Visible);
        int put_Owner(IntPtr Owner);
        int get_Owner(out IntPtr Owner);
        int SetWindowPosition(int Left, int Top, int Width, int Height);
    }

    public interface ISpecifyPropertyPages
    {
        int GetPages(out DsCAUUID pPages);
    }

    public interface IAMVfwCompressDialogs
    {
        int ShowDialog(VfwCompressDialogs iDialog, IntPtr hwnd);
    }

    public enum CameraControlProperty
    {
        Focus = 6
    }

    [Flags]
    public enum CameraControlFlags
    {
        None = 0,
        Auto = 1,
        Manual = 2
    }

    [Flags]
    public enum VideoControlFlags
    {
        None = 0,
        FlipHorizontal = 1,
        FlipVertical = 2
    }

    [Flags]
    public enum WindowStyle
    {
        ClipChildren = 0x02000000,
        Child = 0x40000000
    }

    public enum OABool
    {
        False = 0,
        True = -1
    }

    public enum VfwCompressDialogs
    {
        Config = 1
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FilterInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string achName;
        public IGraphBuilder pGraph;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DsCAUUID
    {
        public int cElems;
        public IntPtr pElems;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DsRect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>BITMAPINFOHEADER.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BitmapInfoHeader
    {
        public int Size;
        public int Width;
        public int Height;
        public short Planes;
        public short BitCount;
        public int Compression;
        public int ImageSize;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        public int ClrUsed;
        public int ClrImportant;
    }

    /// <summary>VIDEOINFOHEADER, the format block of a video media type.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class VideoInfoHeader
    {
        public DsRect SrcRect;
        public DsRect TargetRect;
        public int BitRate;
        public int BitErrorRate;
        public long AvgTimePerFrame;
        public BitmapInfoHeader BmiHeader;
    }

    /// <summary>VIDEO_STREAM_CONFIG_CAPS.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class VideoStreamConfigCaps
    {
        public Guid guid;
        public int VideoStandard;
        public Size InputSize;
        public Size MinCroppingSize;
        public Size MaxCroppingSize;
        public int CropGranularityX;
        public int CropGranularityY;
        public int CropAlignX;
        public int CropAlignY;
        public Size MinOutputSize;
        public Size MaxOutputSize;
        public int OutputGranularityX;
        public int OutputGranularityY;
        public int StretchTapsX;
        public int StretchTapsY;
        public int ShrinkTapsX;
        public int ShrinkTapsY;
        public long MinFrameInterval;
        public long MaxFrameInterval;
        public int MinBitsPerSecond;
        public int MaxBitsPerSecond;
    }

    /// <summary>AM_MEDIA_TYPE; formatPtr is task memory holding formatSize bytes.</summary>
    public class AMMediaType
    {
        public Guid majorType;
        public Guid subType;
        public bool fixedSizeSamples;
        public bool temporalCompression;
        public int sampleSize;
        public Guid formatType;
        public IntPtr unkPtr;
        public int formatSize;
        public IntPtr formatPtr;
    }

    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
        public static readonly Guid AudioInputDevice = new Guid("33D9A762-90C8-11d0-BD43-00A0C911CE86");
        public static readonly Guid VideoCompressorCategory = new Guid("33D9A760-90C8-11d0-BD43-00A0C911CE86");
        public static readonly Guid AudioCompressorCategory = new Guid("33D9A761-90C8-11d0-BD43-00A0C911CE86");
    }

    public static class PinCategory
    {
        public static readonly Guid Capture = new Guid("fb6c4281-0353-11d1-905f-0000c0cc16ba");
        public static readonly Guid Preview = new Guid("fb6c4282-0353-11d1-905f-0000c0cc16ba");
    }

    public static class MediaType
    {
        public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00AA00389B71");
        public static readonly Guid Audio = new Guid("73647561-0000-0010-8000-00AA00389B71");
    }

    /// <summary>Subtypes; the device file names video formats by these field names.</summary>
    public static class MediaSubType
    {
        public static readonly Guid YUY2 = new Guid("32595559-0000-0010-8000-00AA00389B71");
        public static readonly Guid MJPG = new Guid("47504A4D-0000-0010-8000-00AA00389B71");
        public static readonly Guid RGB24 = new Guid("e436eb7d-524f-11ce-9f53-0020af0ba770");
        public static readonly Guid RGB32 = new Guid("e436eb7e-524f-11ce-9f53-0020af0ba770");
        public static readonly Guid Avi = new Guid("e436eb88-524f-11ce-9f53-0020af0ba770");
    }

    public static class DsError
    {
        internal const int E_NOINTERFACE = unchecked((int)0x80004002);
        internal const int E_POINTER = unchecked((int)0x80004003);
        internal const int E_INVALIDARG = unchecked((int)0x80070057);
        internal const int E_PROP_ID_UNSUPPORTED = unchecked((int)0x80070490);
        internal const int VFW_E_INVALIDMEDIATYPE = unchecked((int)0x80040200);
        internal const int VFW_E_NOT_IN_GRAPH = unchecked((int)0x8004025F);
        internal const int VFW_E_CANNOT_CONNECT = unchecked((int)0x80040217);

        private static readonly Dictionary<int, string> Texts = new Dictionary<int, string>
        {
            { E_NOINTERFACE, "No such interface supported." },
            { E_POINTER, "Invalid pointer." },
            { E_INVALIDARG, "The parameter is incorrect." },
            { E_PROP_ID_UNSUPPORTED, "The property is not supported by the device." },
            { VFW_E_INVALIDMEDIATYPE, "The specified media type is invalid." },
            { VFW_E_NOT_IN_GRAPH, "The filter is not in the filter graph." },
            { VFW_E_CANNOT_CONNECT, "No combination of intermediate filters could be found to make the connection." },
        };

        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0)
            {
                string text;
                Texts.TryGetValue(hr, out text);
                // For a negative hr, this stub always throws a COMException whose text comes only
                // from the table above, or "Unspecified error." when hr is not in it.
                // DirectShowLib asks DirectShow for the error text instead, and when it gets none
                // it throws through Marshal.ThrowExceptionForHR, which can raise another exception
                // type.
                throw new COMException(string.Format("0x{0:X8}: {1}", hr, text ?? "Unspecified error."), hr);
            }
        }
    }

    public static class DsUtils
    {
        public static void FreeAMMediaType(AMMediaType mt)
        {
            // Only the format block is freed here. DirectShowLib's FreeAMMediaType also releases
            // unkPtr and sets it to zero, but this stub leaves unkPtr as it is.
            if (mt != null && mt.formatPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(mt.formatPtr);
                mt.formatPtr = IntPtr.Zero;
                mt.formatSize = 0;
            }
        }
    }

    public static class DsFindPin
    {
        /// <summary>The stand-in's filters keep their pins internal, so there is no pin to return.</summary>
        public static IPin ByCategory(IBaseFilter vSource, Guid PinCategory, int iIndex)
        {
            // This stub always returns null. DirectShowLib's ByCategory looks through the filter's
            // pins and returns the pin of that category at that index, giving null only when there
            // is no such pin.
            return null;
        }
    }
}
