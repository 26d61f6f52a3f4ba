// Stand-in for DirectShow's filter graph, capture graph builder, sample grabber, AVI mux and file writer
// (the classes DirectShowLib creates). While the graph runs, the mux writes the connected streams' bytes
// to the output file at their rate, after a text header naming what was connected.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using DirectShowLib.Interop;

namespace DirectShowLib
{
    public class FilterGraph : ComObjectBase, IFilterGraph2, IMediaControl, IVideoWindow
    {
        static FilterGraph()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ComObjects.CreateUnknown);
        }

        private readonly List<IBaseFilter> filters = new List<IBaseFilter>();
        private IntPtr owner;
        private bool visible;
        private string position = string.Empty;

        /// <summary>Set when a preview stream was rendered, which puts a video renderer in the graph.</summary>
        internal bool HasRenderer { get; set; }

        public int AddFilter(IBaseFilter pFilter, string pName)
        {
            if (pFilter == null)
            {
                return DsError.E_POINTER;
            }

            var device = pFilter as DeviceFilter;
            if (device != null)
            {
                device.Graph = this;
                device.FilterName = pName;
            }

            this.filters.Add(pFilter);
            return 0;
        }

        internal bool Contains(IBaseFilter filter)
        {
            return this.filters.Contains(filter);
        }

        public int AddSourceFilterForMoniker(DeviceMoniker pMoniker, object pCtx, string lpcwstrFilterName, out IBaseFilter ppFilter)
        {
            object filter;
            var iid = typeof(IBaseFilter).GUID;
            pMoniker.BindToObject(pCtx, null, ref iid, out filter);
            ppFilter = (IBaseFilter)filter;
            return this.AddFilter(ppFilter, lpcwstrFilterName);
        }

        /// <summary>
        /// Only the AVI mux filters are started, each on a writer thread, and the device filters
        /// produce no samples. DirectShow's Run sets every filter in the graph running.
        /// </summary>
        public int Run()
        {
            try
            {
                foreach (var mux in this.filters.OfType<AviMux>())
                {
                    mux.Start(this.HasRenderer ? (this.visible ? "visible" : "hidden") + this.position : "none");
                }
            }
            catch (Exception e)
            {
                this.Stop();
                return Marshal.GetHRForException(e);
            }

            return 0;
        }

        public int Stop()
        {
            foreach (var mux in this.filters.OfType<AviMux>())
            {
                mux.Stop();
            }

            return 0;
        }

        /// <summary>
        /// No video window exists here. The style is ignored, and the visibility, owner and
        /// position are only stored; visibility and position end up as text in the mux header at
        /// Run.
        /// </summary>
        public int put_WindowStyle(WindowStyle WindowStyle)
        {
            return this.HasRenderer ? 0 : DsError.E_NOINTERFACE;
        }

        public int put_Visible(OABool Visible)
        {
            this.visible = Visible == OABool.True;
            return this.HasRenderer ? 0 : DsError.E_NOINTERFACE;
        }

        public int put_Owner(IntPtr Owner)
        {
            this.owner = Owner;
            return this.HasRenderer ? 0 : DsError.E_NOINTERFACE;
        }

        public int get_Owner(out IntPtr Owner)
        {
            Owner = this.owner;
            return this.HasRenderer ? 0 : DsError.E_NOINTERFACE;
        }

        public int SetWindowPosition(int Left, int Top, int Width, int Height)
        {
            this.position = string.Format(", {0},{1} {2}x{3}", Left, Top, Width, Height);
            return this.HasRenderer ? 0 : DsError.E_NOINTERFACE;
        }
    }

    public class CaptureGraphBuilder2 : ComObjectBase, ICaptureGraphBuilder2
    {
        static CaptureGraphBuilder2()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ComObjects.CreateUnknown);
        }

        private FilterGraph graph;

        public int SetFiltergraph(IGraphBuilder pfg)
        {
            this.graph = pfg as FilterGraph;
            return this.graph == null ? DsError.E_INVALIDARG : 0;
        }

        public int SetOutputFileName(Guid pType, string lpstrFile, out IBaseFilter ppbf, out IFileSinkFilter ppSink)
        {
            ppbf = null;
            ppSink = null;
            // Only the AVI subtype is taken here, while DirectShow's capture graph builder also
            // accepts ASF.
            if (this.graph == null || pType != MediaSubType.Avi || string.IsNullOrEmpty(lpstrFile))
            {
                return DsError.E_INVALIDARG;
            }

            var writer = new FileWriter(lpstrFile);
            var mux = new AviMux(writer);
            this.graph.AddFilter(mux, "AVI Mux");
            this.graph.AddFilter(writer, "File writer");
            ppbf = mux;
            ppSink = writer;
            return 0;
        }

        public int RenderStream(Guid pCategory, Guid pType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer)
        {
            var source = pSource as DeviceFilter;
            if (this.graph == null || source == null || !this.graph.Contains(source) || (pfCompressor != null && !this.graph.Contains(pfCompressor)))
            {
                return DsError.VFW_E_NOT_IN_GRAPH;
            }

            var video = pType == MediaType.Video;
            var sourceCategory = video ? FilterCategory.VideoInputDevice : FilterCategory.AudioInputDevice;
            var compressor = pfCompressor as DeviceFilter;
            var compressorCategory = video ? FilterCategory.VideoCompressorCategory : FilterCategory.AudioCompressorCategory;
            if (source.Entry.Category != sourceCategory || (pfCompressor != null && (compressor == null || compressor.Entry.Category != compressorCategory)))
            {
                return DsError.VFW_E_CANNOT_CONNECT;
            }

            // A video preview with no renderer only sets a flag and adds no renderer filter.
            // DirectShow renders to a default renderer when none is given, while here a capture
            // stream must go to the AVI mux.
            if (pCategory == PinCategory.Preview && video && pfRenderer == null)
            {
                this.graph.HasRenderer = true;
                return 0;
            }

            var mux = pfRenderer as AviMux;
            if (pCategory != PinCategory.Capture || mux == null)
            {
                return DsError.VFW_E_CANNOT_CONNECT;
            }

            mux.Connect(video, source, compressor);
            return 0;
        }

        public int FindInterface(Guid pCategory, Guid pType, IBaseFilter pbf, Guid riid, out object ppint)
        {
            // Only a video input's capture-pin IAMStreamConfig is found, as a new object on each
            // call. DirectShow searches the filter and its pins for any interface asked for.
            ppint = null;
            var device = pbf as DeviceFilter;
            if (device == null || device.Entry.Category != FilterCategory.VideoInputDevice || pCategory != PinCategory.Capture
                || pType != MediaType.Video || riid != typeof(IAMStreamConfig).GUID)
            {
                return DsError.E_NOINTERFACE;
            }

            ppint = new StreamConfig(device);
            return 0;
        }
    }

    public class SampleGrabber : ComObjectBase, ISampleGrabber
    {
        /// <summary>
        /// The grabber has no members in this stub, so no media type or callback can be set on it.
        /// </summary>
        static SampleGrabber()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ComObjects.CreateUnknown);
        }
    }

    internal class FileWriter : ComObjectBase, IBaseFilter, IFileSinkFilter
    {
        static FileWriter()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ComObjects.CreateUnknown);
        }

        public FileWriter(string fileName)
        {
            this.FileName = fileName;
        }

        public string FileName { get; private set; }

        public int QueryFilterInfo(out FilterInfo pInfo)
        {
            // The name is fixed and no graph is returned, as for the AVI mux. DirectShow returns
            // the name and graph the filter was added with.
            pInfo = new FilterInfo { achName = "File writer" };
            return 0;
        }
    }

    /// <summary>
    /// Writes a text header naming the connected streams, then a chunk per video frame ("00dc") and
    /// per tenth of a second of audio ("01wb"), each as large as the stream's format makes it,
    /// divided by its compressor's ratio.
    /// </summary>
    internal class AviMux : ComObjectBase, IBaseFilter
    {
        static AviMux()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ComObjects.CreateUnknown);
        }

        private readonly FileWriter writer;
        private DeviceFilter videoSource, videoCompressor, audioSource, audioCompressor;
        private Thread thread;
        private volatile bool running;

        public AviMux(FileWriter writer)
        {
            this.writer = writer;
        }

        public int QueryFilterInfo(out FilterInfo pInfo)
        {
            pInfo = new FilterInfo { achName = "AVI Mux" };
            return 0;
        }

        public void Connect(bool video, DeviceFilter source, DeviceFilter compressor)
        {
            if (video)
            {
                this.videoSource = source;
                this.videoCompressor = compressor;
            }
            else
            {
                this.audioSource = source;
                this.audioCompressor = compressor;
            }
        }

        public void Start(string preview)
        {
            if (this.running)
            {
                return;
            }

            var file = new FileStream(this.writer.FileName, FileMode.Create, FileAccess.Write, FileShare.Read);
            // The output is a text header followed by chunks of zero bytes, with no RIFF or AVI
            // headers, so it is not a playable AVI file.
            var header = new StringBuilder("DirectShow stand-in AVI\r\n");
            header.AppendFormat("video: {0}\r\n", this.videoSource == null ? "none" : this.videoSource.Describe());
            header.AppendFormat("video compressor: {0}\r\n", this.videoCompressor == null ? "none" : this.videoCompressor.Describe());
            header.AppendFormat("audio: {0}\r\n", this.audioSource == null ? "none" : this.audioSource.Describe());
            header.AppendFormat("audio compressor: {0}\r\n", this.audioCompressor == null ? "none" : this.audioCompressor.Describe());
            header.AppendFormat("preview: {0}\r\n\r\n", preview);
            var bytes = Encoding.UTF8.GetBytes(header.ToString());
            file.Write(bytes, 0, bytes.Length);

            var frameTime = this.videoSource == null ? 0 : this.videoSource.AvgTimePerFrame;
            var frameBytes = this.videoSource == null ? 0 : this.videoSource.CurrentFormat.ImageSize / Ratio(this.videoCompressor);
            var audioBytes = this.audioSource == null ? 0 : this.audioSource.Entry.BytesPerSecond / 10 / Ratio(this.audioCompressor);
            this.running = true;
            this.thread = new Thread(() => this.Write(file, frameTime, frameBytes, audioBytes)) { IsBackground = true };
            this.thread.Start();
        }

        public void Stop()
        {
            this.running = false;
            if (this.thread != null)
            {
                this.thread.Join();
                this.thread = null;
            }
        }

        private static int Ratio(DeviceFilter compressor)
        {
            return compressor == null ? 1 : Math.Max(1, compressor.Entry.Ratio);
        }

        private void Write(FileStream file, long frameTime, int frameBytes, int audioBytes)
        {
            var started = DateTime.UtcNow;
            long frames = 0, audioChunks = 0;
            var payload = new byte[Math.Max(frameBytes, audioBytes)];
            using (file)
            {
                while (true)
                {
                    var elapsed = (DateTime.UtcNow - started).Ticks;
                    for (; frameTime > 0 && frames * frameTime <= elapsed; frames++)
                    {
                        WriteChunk(file, "00dc", payload, frameBytes);
                    }

                    for (; audioBytes > 0 && audioChunks * 1000000 <= elapsed; audioChunks++)
                    {
                        WriteChunk(file, "01wb", payload, audioBytes);
                    }

                    file.Flush();
                    if (!this.running)
                    {
                        break;
                    }

                    Thread.Sleep(20);
                }
            }
        }

        private static void WriteChunk(FileStream file, string id, byte[] payload, int size)
        {
            file.Write(Encoding.ASCII.GetBytes(id), 0, 4);
            file.Write(BitConverter.GetBytes(size), 0, 4);
            file.Write(payload, 0, size);
        }
    }
}
