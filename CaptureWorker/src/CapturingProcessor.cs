/*
 * Builds and runs DirectShow capture graphs that record one video input device, and optionally one
 * audio input device, through optional compressor filters into an AVI file, with an optional
 * preview window and optional filter property dialogs. The constructor resolves the device and
 * compressor filters once from the CameraConfig, and they outlive each graph. StartRecord builds a
 * fresh graph through InitGraph and runs it, StopRecord stops it, and Dispose releases the
 * per-graph objects so that another InitGraph can follow. The two codec test methods repeat that
 * cycle once per installed compressor, swapping only the compressor filter. Static helpers list
 * devices and read a video device's capabilities through a temporary graph of their own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Drawing;
using System.Threading;
using DirectShowLib;
using DirectShowLib.Utils;
using log4net;
using DxDvrCapture.Core.Classes;

namespace CaptureWorker
{
    /// <summary>
    /// Every failing HRESULT in this class goes through DsError.ThrowExceptionForHR and is then
    /// rewrapped by ThrowException, so callers see an exception whose message names the failed call
    /// and whose inner exception carries the COM error.
    /// </summary>
    public class CapturingProcessor : IDisposable
    {
        /// <summary>
        /// Static, so every instance writes to the same named logger.
        /// </summary>
        public static readonly ILog LogManual = LogManager.GetLogger("Logger");
        /// <summary>
        /// Static, so graph construction in StartRecord is serialized across all instances in the
        /// process; the codec test methods call InitGraph without taking it.
        /// </summary>
        private static readonly object _locker = new object();

        /// <summary>
        /// Shows the modal OLE property sheet for one COM object; DisplayPropertyPage passes the
        /// filter, its page CLSIDs from ISpecifyPropertyPages and the filter name as caption.
        /// </summary>
        [DllImport("oleaut32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true)]
        public static extern int OleCreatePropertyFrame(
            IntPtr hwndOwner,
            int x,
            int y,
            [MarshalAs(UnmanagedType.LPWStr)]
            string lpszCaption,
            int cObjects,
            [MarshalAs(UnmanagedType.Interface)]
            ref object ppUnk,
            int cPages,
            IntPtr lpPageClsID,
            int lcid,
            int dwReserved,
            IntPtr lpvReserved);        


        /// <summary>
        /// Folder of the output file; InitGraph joins it with RecFileName, and the test methods
        /// replace it with a timestamped subfolder of itself.
        /// </summary>
        private string RecFilePath { get; set; }
        private string RecFileName { get; set; }
        private CameraConfig CamConfig { get; set; }
        /// <summary>
        /// Created anew by each InitGraph and released by Dispose.
        /// </summary>
        private ISampleGrabber Grabber { get; set; }
        /// <summary>
        /// The same COM object as GraphBuilder, seen through IMediaControl; Record and StopRecord
        /// do nothing while it is still null, that is before the first InitGraph.
        /// </summary>
        private IMediaControl MediaControl { get; set; }
        private IGraphBuilder GraphBuilder { get; set; }
        /// <summary>
        /// Created in the constructor and kept across graphs; Dispose does not release it, so the
        /// test loops can add it to each new graph.
        /// </summary>
        private IBaseFilter VideoDevice { get; set; }
        /// <summary>
        /// Stays null when the configured audio index is negative, and InitGraph then builds a
        /// video-only graph.
        /// </summary>
        private IBaseFilter AudioDevice { get; set; }
        /// <summary>
        /// InitGraph adds it only when not null; with null, RenderStream connects the device
        /// straight to the AVI mux.
        /// </summary>
        private IBaseFilter VideoCompressor { get; set; }
        private IBaseFilter AudioCompressor { get; set; }
        /// <summary>
        /// Another view of GraphBuilder, assigned only when preview is enabled.
        /// </summary>
        private IVideoWindow PreviewWindow { get; set; }
       

        #region Public methods

        #region Constructors and Destructors

        /// <summary>
        /// Creates the device and compressor filters in this order; an unknown video index, or an
        /// unknown audio index when it is zero or more, throws from here before any graph exists.
        /// </summary>
        public CapturingProcessor(CameraConfig camConfig, string recFilePath, string recFileName)
        {
            this.CamConfig = camConfig;
            this.RecFilePath = recFilePath;
            this.RecFileName = recFileName;
            this.CreateVideoDevice(this.CamConfig.VideoDeviceIndex);
            this.CreateAudioDevice(this.CamConfig.AudioDeviceIndex);
            this.CreateVideoCompressor(this.CamConfig.VideoCompressor);
            this.CreateAudioCompressor(CamConfig.AudioCompressor);
        }

        #endregion        

        /// <summary>
        /// The three-second sleep inside the lock spaces graph builds across instances by at least
        /// three seconds each; running the graph happens after the lock is released, so only
        /// construction is serialized.
        /// </summary>
        public void StartRecord()
        {
            lock (_locker)
            {
                Thread.Sleep(3000);
                LogManual.Info("INIT!");
                LogManual.Info(_locker.GetHashCode());
                // Any exception from InitGraph leaves the lock through the lock statement's
                // release and skips Record.
                this.InitGraph();
            }
            this.Record();
        }

        /// <summary>
        /// Starts data flow; with the capture streams rendered into the mux, this is when frames
        /// begin to be written to the file.
        /// </summary>
        private void Record()
        {
            if (this.MediaControl != null)
            {
                this.MediaControl.Run();
            }
        }

        public void StopRecord()
        {
            if (this.MediaControl != null)
            {
                this.MediaControl.Stop();
            }
        }

        /// <summary>
        /// Releases only the objects InitGraph creates; the properties keep their values, so the
        /// next InitGraph overwrites them with new objects.
        /// </summary>
        public void Dispose()
        {
            if (this.MediaControl != null) Marshal.ReleaseComObject(this.MediaControl);
            if (this.GraphBuilder != null) Marshal.ReleaseComObject(this.GraphBuilder);
            if (this.Grabber != null) Marshal.ReleaseComObject(this.Grabber);

            // The device filters and compressors are kept, as the codec tests build their next
            // graph from them. The collection runs after the releases so that any remaining
            // runtime-callable wrappers are finalized promptly.
            GC.Collect();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Order matters: filters must be in the graph before SetOutputFileName and RenderStream
        /// connect them, and the capture format must be set before RenderStream connects the
        /// capture pin, since the connection fixes the media type. The device and compressor
        /// filters come from the properties, so the same method serves both StartRecord and the
        /// test loops.
        /// </summary>
        private void InitGraph()
        {
            this.GraphBuilder = (IGraphBuilder)new FilterGraph();
            ICaptureGraphBuilder2 captureGraphBuilder = (ICaptureGraphBuilder2)new CaptureGraphBuilder2();
            this.Grabber = (ISampleGrabber)new SampleGrabber();            
            // A filter graph exposes IMediaControl and IVideoWindow itself, so these casts give
            // further views of one object rather than new ones.
            this.MediaControl = (IMediaControl)this.GraphBuilder;

            //Add graph to capGraph
            var hr = captureGraphBuilder.SetFiltergraph(this.GraphBuilder);
            // ThrowExceptionForHR throws only for failure HRESULTs; the catch rethrows it wrapped
            // with the name of the call, and the same pattern repeats after each COM call below.
            try
            {
                DsError.ThrowExceptionForHR(hr);
            }
            catch (Exception e)
            {                
                this.ThrowException("SetFiltergraph", e);
            }
            

            //Add device to filter
            hr = this.GraphBuilder.AddFilter(this.VideoDevice, "source filter");
            try
            {
                DsError.ThrowExceptionForHR(hr);
            }
            catch (Exception e)
            {
                ThrowException("GraphBuilder.AddFilter - VideoDevice", e);
            }

            // The outer empty catch swallows everything in this block, including an
            // InvalidCastException when the device lacks IAMCameraControl and the wrapped errors
            // from Set, so focus problems never stop graph construction.
            try
            {
                IAMCameraControl camCtrl = (IAMCameraControl)this.VideoDevice;
                // Manual focus is used only when AutoFocus is false and FocusValue lies in 0..250;
                // for example AutoFocus false with FocusValue 300 falls to the else branch and
                // switches the camera to auto focus.
                if (!this.CamConfig.AutoFocus && this.CamConfig.FocusValue >= 0 && this.CamConfig.FocusValue <= 250)
                {
                    hr = camCtrl.Set(CameraControlProperty.Focus, CamConfig.FocusValue, CameraControlFlags.Manual);
                    try
                    {
                        DsError.ThrowExceptionForHR(hr);
                    }
                    catch (Exception e)
                    {
                        ThrowException("CameraControlProperty.Focus - Manual", e);

                    }
                }
                else
                {
                    hr = camCtrl.Set(CameraControlProperty.Focus, 0, CameraControlFlags.Auto);
                    try
                    {
                        DsError.ThrowExceptionForHR(hr);
                    }
                    catch (Exception e)
                    {
                        ThrowException("CameraControlProperty.Focus - Auto", e);

                    }
                }
            }
            catch
            {
            }

            // Both sources are added under the same name; AddFilter reports a renamed duplicate
            // with a success code, which ThrowExceptionForHR lets pass.
            if (this.AudioDevice != null)
            {
                hr = this.GraphBuilder.AddFilter(this.AudioDevice, "source filter");
                try
                {
                    DsError.ThrowExceptionForHR(hr);
                }
                catch (Exception e)
                {
                    ThrowException("GraphBuilder.AddFilter - AudioDevice", e);
                }
            }

            if (this.VideoCompressor != null)
            {
                hr = this.GraphBuilder.AddFilter(this.VideoCompressor, "compressor filter");
                try
                {
                    DsError.ThrowExceptionForHR(hr);
                }
                catch (Exception e)
                {
                    ThrowException("GraphBuilder.AddFilter - VideoCompressor", e);
                }
            }

            if (this.AudioCompressor != null)
            {
                hr = this.GraphBuilder.AddFilter(this.AudioCompressor, "compressor filter");
                try
                {
                    DsError.ThrowExceptionForHR(hr);
                }
                catch (Exception e)
                {
                    ThrowException("GraphBuilder.AddFilter - AudioCompressor", e);
                }
            }

            //Render raw to file            
            IFileSinkFilter fileSinkFilter;
            IBaseFilter muxFilter;
            // Adds an AVI mux and a file writer to the graph and returns the mux, which is the
            // destination for the capture RenderStream calls below; the sink interface is only
            // released later.
            hr = captureGraphBuilder.SetOutputFileName(MediaSubType.Avi, Path.Combine(this.RecFilePath, this.RecFileName),
                out muxFilter, out fileSinkFilter);   
            try
            {
                DsError.ThrowExceptionForHR(hr);
            }
            catch (Exception e)
            {
                ThrowException("SetOutputFileName", e);
            }

            // Any non-zero sum, such as width 0, height 0 and frame rate 15, takes the
            // SetConfigParms path, which edits the device's current format and leaves zero fields
            // as they are; with all three at zero, the capability at VideoStreamIndex is applied
            // as a whole.
            if (this.CamConfig.RecordingHeight + this.CamConfig.RecordingWidth + this.CamConfig.RecordingFrameRate > 0)
            {
                SetConfigParms(captureGraphBuilder, this.VideoDevice, this.CamConfig.RecordingFrameRate,
                    this.CamConfig.RecordingWidth, this.CamConfig.RecordingHeight);
            }
            else
            {
                // GetStreamFormat hands over ownership of the media type, so it is freed here once
                // SetStreamFormat has used it.
                var mediaType = this.GetStreamFormat(captureGraphBuilder, this.VideoDevice, this.CamConfig.VideoStreamIndex);
                this.SetStreamFormat(captureGraphBuilder, this.VideoDevice, mediaType);
                DsUtils.FreeAMMediaType(mediaType);
            }

            // Rendered before the capture stream, so the preview branch exists by the time the
            // capture pin is connected.
            if (this.CamConfig.ShowPreview)
            {
                hr = captureGraphBuilder.RenderStream(DirectShowLib.PinCategory.Preview, DirectShowLib.MediaType.Video, this.VideoDevice, null, null);
                try
                {
                    DsError.ThrowExceptionForHR(hr);
                }
                catch (Exception e)
                {
                    ThrowException("RenderStream Preview", e);
                }
            }            

            // When any dialog is queued, the capture streams below are not rendered, so the graph
            // records nothing and serves only the dialogs and any preview.
            var settingsDialogQueued = false;

            if (this.CamConfig.ShowVideoDeviceSettings)
            {
                // Queued to the thread pool because the property frame is modal and would
                // otherwise block InitGraph; the lambda reads the property when it runs, and a
                // null filter makes DisplayPropertyPage return without showing anything.
                ThreadPool.QueueUserWorkItem(w => this.DisplayPropertyPage(this.VideoDevice));
                settingsDialogQueued = true;
            }

            if (this.CamConfig.ShowAudioDeviceSettings)
            {
                ThreadPool.QueueUserWorkItem(w => this.DisplayPropertyPage(this.AudioDevice));
                settingsDialogQueued = true;
            }

            if (this.CamConfig.ShowVideoCompressorSettings)
            {
                ThreadPool.QueueUserWorkItem(w => this.DisplayPropertyPage(this.VideoCompressor));
                settingsDialogQueued = true;
            }

            if (this.CamConfig.ShowAudioCompressorSettings)
            {
                ThreadPool.QueueUserWorkItem(w => this.DisplayPropertyPage(this.AudioCompressor));
                settingsDialogQueued = true;
            }

            // Video goes from the device through the video compressor, or straight through when it
            // is null, into the mux created by SetOutputFileName.
            if (!settingsDialogQueued)
            {
                //To video compressor
                hr = captureGraphBuilder.RenderStream(DirectShowLib.PinCategory.Capture, DirectShowLib.MediaType.Video, this.VideoDevice, this.VideoCompressor, muxFilter);
                try
                {
                    DsError.ThrowExceptionForHR(hr);
                }
                catch (Exception e)
                {
                    ThrowException("RenderStream Capture Video", e);
                }

                // Audio is rendered into the same mux, so both streams end up interleaved in one
                // AVI file.
                if (this.AudioDevice != null)
                {
                    hr = captureGraphBuilder.RenderStream(DirectShowLib.PinCategory.Capture, DirectShowLib.MediaType.Audio, this.AudioDevice, this.AudioCompressor, muxFilter);
                    try
                    {
                        DsError.ThrowExceptionForHR(hr);
                    }
                    catch (Exception e)
                    {
                        ThrowException("RenderStream Capture Audio", e);
                    }
                }
            }

            // Makes the preview renderer window a child of its current owner, places it at the
            // configured rectangle and shows it; this runs after rendering, since a renderer
            // window exists only once the preview stream is connected.
            if (this.CamConfig.ShowPreview)
            {
                this.PreviewWindow = (IVideoWindow)GraphBuilder;
                IntPtr hWnd;
                // The handle read here is written back unchanged by put_Owner below.
                this.PreviewWindow.get_Owner(out hWnd);

                hr = this.PreviewWindow.put_Owner(hWnd);
                try
                {
                    DsError.ThrowExceptionForHR(hr);
                }
                catch (Exception e)
                {
                    ThrowException("videoWindow.put_Owner", e);
                }

                hr = this.PreviewWindow.put_WindowStyle(WindowStyle.Child | WindowStyle.ClipChildren);
                try
                {
                    DsError.ThrowExceptionForHR(hr);
                }
                catch (Exception e)
                {
                    ThrowException("ideoWindow.put_WindowStyle", e);
                }

                hr = this.PreviewWindow.SetWindowPosition(CamConfig.PreviewWindowPositionLeft, CamConfig.PreviewWindowPositionTop,
                    CamConfig.PreviewWindowWidth, CamConfig.PreviewWindowHeight);
                try
                {
                    DsError.ThrowExceptionForHR(hr);
                }
                catch (Exception e)
                {
                    ThrowException("videoWindow.SetWindowPosition", e);
                }

                hr = this.PreviewWindow.put_Visible(OABool.True);
                try
                {
                    DsError.ThrowExceptionForHR(hr);
                }
                catch (Exception e)
                {
                    ThrowException("videoWindow.put_Visible", e);
                }
            }

            //Release COM objects
            Marshal.ReleaseComObject(muxFilter);
            Marshal.ReleaseComObject(fileSinkFilter);
            Marshal.ReleaseComObject(captureGraphBuilder);

        }

        /// <summary>
        /// Always throws, so code after a call to it inside a catch block is never reached.
        /// </summary>
        private void ThrowException(string functionName, Exception innerException)
        {
            throw new Exception(string.Format("Function '{0}' causes an exception. See inner exception for details.", functionName), innerException);
        }

        /// <summary>
        /// Get video compressors that are installed on machine.
        /// </summary>
        /// <returns>List of video compressors</returns>
        public static List<string> GetVideoCompressors()
        {
            // Delegates to BasicTools; the names returned are the ones CreateVideoCompressor
            // accepts.
            return BasicTools.GetVideoCompressors();
        }

        /// <summary>
        /// Get audio compressors that are installed on machine.
        /// </summary>
        /// <returns>List of audio compressors</returns>
        public static List<string> GetAudioCompressors()
        {
            return BasicTools.GetAudioCompressors();
        }

        /// <summary>
        /// Do a video compressor tests.
        /// Find all video compresors that are installed on machine and make a test recording in video format for each of then.
        /// With this function user will find the best video compressor for his machine.
        /// </summary>
        /// <param name="recordingLength">Test recording length in seconds</param>
        public void DoVideoCompressorsTest(int recordingLength)
        {
            // Nests a timestamped test folder under the current path, for example rec becomes
            // rec/VideoCompressorTest_140509 at 14:05:09; because RecFilePath itself is replaced,
            // a second test call on the same instance nests inside the first test folder.
            this.RecFilePath = Path.Combine(this.RecFilePath, "VideoCompressorTest_" + DateTime.Now.ToString("HHmmss"));
            if (!Directory.Exists(this.RecFilePath)) Directory.CreateDirectory(this.RecFilePath);

            var videoCompressors = BasicTools.GetVideoCompressors();
            // Each pass swaps in one compressor, builds and runs a new graph, waits, then stops
            // and disposes it; a failure for one codec is printed and the loop moves on to the
            // next.
            foreach (var compressor in videoCompressors)
            {
                // CreateVideoCompressor releases the previous compressor before creating the next.
                this.CreateVideoCompressor(compressor);

                try
                {
                    Console.WriteLine();
                    Console.WriteLine("Making test recording for '" + compressor + "' codec.");
                    Console.WriteLine();

                    // Spaces are removed from the codec name and the time appended, so a codec
                    // named "My Codec" at 14:05:09 records to rec_MyCodec140509.avi.
                    this.RecFileName = "rec_" + compressor.Replace(" ", "") + DateTime.Now.ToString("HHmmss") + ".avi";
                    this.InitGraph();
                    this.Record();

                    Console.WriteLine();
                    Console.Write("Recording ");
                    // Waits one second per loop pass, so recordingLength 5 records for about five
                    // seconds; zero or a negative value stops right away.
                    for (int i = 0; i < recordingLength; i++)
                    {
                        Thread.Sleep(1000);
                        Console.Write(". ");
                    }
                    Console.WriteLine("OK!");
                }
                catch (Exception e)
                {
                    Console.WriteLine("ERROR: " + e.Message);
                    Console.WriteLine();
                }
                finally
                {
                    // Runs after a failure as well, so the graph from this pass is stopped and
                    // released before the next compressor replaces the current one.
                    this.StopRecord();
                    this.Dispose();
                }
            }
        }

        /// <summary>
        /// Do a audio compressor tests.
        /// Find all audio compresors that are installed on machine and make a test recording in audio format for each of then.
        /// With this function user will find the best audio compressor for his machine.
        /// </summary>
        /// <param name="recordingLength">Test recording length in seconds</param>
        public void DoAudioCompressorsTest(int recordingLength)
        {
            this.RecFilePath = Path.Combine(this.RecFilePath, "AudioCompressorTest_" + DateTime.Now.ToString("HHmmss"));
            if (!Directory.Exists(this.RecFilePath)) Directory.CreateDirectory(this.RecFilePath);

            var audioCompressors = BasicTools.GetAudioCompressors();
            foreach (var compressor in audioCompressors)
            {
                // Releases the previous audio compressor and creates the next one; the video
                // compressor from the constructor stays in every test graph.
                this.CreateAudioCompressor(compressor);

                try
                {
                    Console.WriteLine();
                    Console.WriteLine("Making test recording for '" + compressor + "' codec.");
                    Console.WriteLine();

                    this.RecFileName = "rec_" + compressor.Replace(" ", "") + DateTime.Now.ToString("HHmmss") + ".avi";
                    this.InitGraph();
                    this.Record();

                    Console.WriteLine();
                    Console.Write("Recording ");
                    for (int i = 0; i < recordingLength; i++)
                    {
                        Thread.Sleep(1000);
                        Console.Write(". ");
                    }
                    Console.WriteLine("OK!");
                }
                catch (Exception e)
                {
                    Console.WriteLine("ERROR: " + e.Message);
                    Console.WriteLine();
                }
                finally
                {
                    this.StopRecord();
                    this.Dispose();
                }
            }
        }

        /// <summary>
        /// The index is a position in the VideoInputDevice enumeration, the same key
        /// GetListOfDevices uses; a negative or out-of-range index leaves the name empty and
        /// throws, and the message then shows an empty name.
        /// </summary>
        private void CreateVideoDevice(int index)
        {
            if (this.VideoDevice != null)
            {
                Marshal.ReleaseComObject(this.VideoDevice);
                this.VideoDevice = null;
            }

            string videoDeviceName = string.Empty;
            var videoDevices = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
            for (var i = 0; i < videoDevices.Length; i++)
            {
                if (i == index) videoDeviceName = videoDevices[i].Name;
            }
            if (string.IsNullOrEmpty(videoDeviceName))
            {
                throw new Exception(string.Format("Video device '{0}' not found.", videoDeviceName));
            }

            // The filter is created again by name, so the index only serves to pick the name.
            this.VideoDevice = BasicTools.CreateFilter(FilterCategory.VideoInputDevice, videoDeviceName);
            if (this.VideoDevice == null)
            {
                throw new Exception(string.Format("Video device '{0}' not found.", videoDeviceName));
            }
        }

        /// <summary>
        /// A negative index means no audio: the previous filter is released and AudioDevice stays
        /// null.
        /// </summary>
        private void CreateAudioDevice(int index)
        {
            if (this.AudioDevice != null)
            {
                Marshal.ReleaseComObject(this.AudioDevice);
                this.AudioDevice = null;
            }

            if (index >= 0)
            {
                string audioDeviceName = string.Empty;
                var audioDevices = DsDevice.GetDevicesOfCat(FilterCategory.AudioInputDevice);
                for (var i = 0; i < audioDevices.Length; i++)
                {
                    if (i == index) audioDeviceName = audioDevices[i].Name;
                }
                if (string.IsNullOrEmpty(audioDeviceName))
                {
                    throw new Exception(string.Format("Audio device '{0}' not found.", audioDeviceName));
                }

                this.AudioDevice = BasicTools.CreateFilter(FilterCategory.AudioInputDevice, audioDeviceName);
                if (this.AudioDevice == null)
                {
                    throw new Exception(string.Format("Audio device '{0}' not found.", audioDeviceName));
                }
            }
        }

        /// <summary>
        /// Releases the previous compressor first so that the test loops do not leave one RCW alive
        /// per codec.
        /// </summary>
        private void CreateVideoCompressor(string filterName)
        {
            if (this.VideoCompressor != null)
            {
                Marshal.ReleaseComObject(this.VideoCompressor);
                this.VideoCompressor = null;
            }

            // No null check here; InitGraph skips adding the compressor to the graph whenever this
            // leaves it null.
            this.VideoCompressor = BasicTools.CreateFilter(FilterCategory.VideoCompressorCategory, filterName);
        }

        private void CreateAudioCompressor(string filterName)
        {
            if (this.AudioCompressor != null)
            {
                Marshal.ReleaseComObject(this.AudioCompressor);
                this.AudioCompressor = null;
            }

            this.AudioCompressor = BasicTools.CreateFilter(FilterCategory.AudioCompressorCategory, filterName);
        }

        /// <summary>
        /// Reads the device's current capture format, overwrites only the non-zero frame rate,
        /// width and height, and writes it back before the capture pin is connected. It then turns
        /// off vertical flipping on the first capture pin when the device supports it.
        /// </summary>
        private void SetConfigParms(ICaptureGraphBuilder2 capGraph, IBaseFilter capFilter, int iFrameRate, int iWidth, int iHeight)
        {
            int hr;
            object o;
            AMMediaType mediaType;
            IAMStreamConfig videoStreamConfig;
            // Null when the device lacks IAMVideoControl, in which case the flip step is skipped.
            IAMVideoControl videoControl = capFilter as IAMVideoControl;

            //Find the stream config interface
            hr = capGraph.FindInterface(DirectShowLib.PinCategory.Capture, DirectShowLib.MediaType.Video, capFilter, typeof(IAMStreamConfig).GUID, out o);
            try
            {
                DsError.ThrowExceptionForHR(hr);
            }
            catch (Exception e)
            {
                ThrowException("capGraph.FindInterface(", e);
            }

            videoStreamConfig = o as IAMStreamConfig;
            try
            {
                if (videoStreamConfig == null)
                {
                    throw new Exception("CapturingProcessor: Failed to get IAMStreamConfig");
                }

                hr = videoStreamConfig.GetFormat(out mediaType);
                try
                {
                    DsError.ThrowExceptionForHR(hr);
                }
                catch (Exception e)
                {
                    ThrowException("videoStreamConfig.GetFormat", e);
                }

                VideoInfoHeader videoInfoHeader = new VideoInfoHeader();
                // Treats the format block as a VideoInfoHeader and edits it in place;
                // StructureToPtr with false does not free the old block first.
                Marshal.PtrToStructure(mediaType.formatPtr, videoInfoHeader);
                // The frame rate becomes a frame duration in 100-nanosecond units with integer
                // division: 25 fps gives 400000 and 30 fps gives 333333.
                if (iFrameRate > 0) videoInfoHeader.AvgTimePerFrame = 10000000 / iFrameRate;
                if (iWidth > 0) videoInfoHeader.BmiHeader.Width = iWidth;
                if (iHeight > 0) videoInfoHeader.BmiHeader.Height = iHeight;
                Marshal.StructureToPtr(videoInfoHeader, mediaType.formatPtr, false);

                hr = videoStreamConfig.SetFormat(mediaType);
                try
                {
                    DsError.ThrowExceptionForHR(hr);
                }
                catch (Exception e)
                {
                    ThrowException("videoStreamConfig.SetFormat", e);
                }

                // The media type came from GetFormat and belongs to this method, so it is freed
                // once SetFormat has used it.
                DsUtils.FreeAMMediaType(mediaType);
                mediaType = null;

                if (videoControl != null)
                {
                    VideoControlFlags pCapsFlags;
                    IPin pPin = DsFindPin.ByCategory(capFilter, PinCategory.Capture, 0);

                    hr = videoControl.GetCaps(pPin, out pCapsFlags);
                    try
                    {
                        DsError.ThrowExceptionForHR(hr);
                    }
                    catch (Exception e)
                    {
                        ThrowException("videoControl.GetCaps", e);
                    }

                    // The flag test reads the capability bits; SetMode with None then clears every
                    // control mode on the pin, not only flipping.
                    if ((pCapsFlags & VideoControlFlags.FlipVertical) > 0)
                    {
                        hr = videoControl.GetMode(pPin, out pCapsFlags);
                        try
                        {
                            DsError.ThrowExceptionForHR(hr);
                        }
                        catch (Exception e)
                        {
                            ThrowException("videoControl.GetMode", e);
                        }

                        hr = videoControl.SetMode(pPin, VideoControlFlags.None);
                        try
                        {
                            DsError.ThrowExceptionForHR(hr);
                        }
                        catch (Exception e)
                        {
                            ThrowException(" videoControl.SetMode", e);
                        }
                    }
                    // Released only inside this branch, since the pin is looked up only when
                    // videoControl is not null.
                    if (pPin != null) Marshal.ReleaseComObject(pPin);
                }
            }
            finally
            {
                Marshal.ReleaseComObject(videoStreamConfig);
            }
        }

        /// <summary>
        /// Returns the media type of capability formatIndex from the device's capture pin; the
        /// caller owns the result and must free it with DsUtils.FreeAMMediaType. The capability
        /// buffer is required by GetStreamCaps but is freed unread.
        /// </summary>
        public AMMediaType GetStreamFormat(ICaptureGraphBuilder2 capGraph, IBaseFilter capFilter, int formatIndex)
        {
            AMMediaType mediaType;

            object o;
            var hr = capGraph.FindInterface(PinCategory.Capture, MediaType.Video, capFilter, typeof(IAMStreamConfig).GUID, out o);
            try
            {
                DsError.ThrowExceptionForHR(hr);
            }
            catch (Exception e)
            {
                ThrowException("capGraph.FindInterface", e);
            }
            IAMStreamConfig streamConfig = o as IAMStreamConfig;

            try
            {
                IntPtr intPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(VideoStreamConfigCaps)));
                var hresult = streamConfig.GetStreamCaps(formatIndex, out mediaType, intPtr);
                Marshal.FreeCoTaskMem(intPtr);
                // Only a non-zero result is passed on, and ThrowExceptionForHR itself throws only
                // for failure codes.
                if (hresult != 0)
                {
                    try
                    {
                        DsError.ThrowExceptionForHR(hresult);
                    }
                    catch (Exception e)
                    {
                        ThrowException("videoStreamConfig.GetStreamCaps", e);
                    }
                }
            }
            finally
            {
                Marshal.ReleaseComObject(streamConfig);
            }

            return mediaType;
        }

        /// <summary>
        /// Applies a media type to the capture pin through IAMStreamConfig; the media type stays
        /// owned by the caller, which frees it after this call.
        /// </summary>
        public void SetStreamFormat(ICaptureGraphBuilder2 capGraph, IBaseFilter capFilter, AMMediaType mediaType)
        {
            object o;
            var hr = capGraph.FindInterface(PinCategory.Capture, MediaType.Video, capFilter, typeof(IAMStreamConfig).GUID, out o);
            try
            {
                DsError.ThrowExceptionForHR(hr);
            }
            catch (Exception e)
            {
                ThrowException("capGraph.FindInterface", e);
            }
            IAMStreamConfig streamConfig = o as IAMStreamConfig;

            try
            {
                var hresult = streamConfig.SetFormat(mediaType);
                if (hresult != 0)
                {
                    try
                    {
                        DsError.ThrowExceptionForHR(hresult);
                    }
                    catch (Exception e)
                    {
                        ThrowException("videoStreamConfig.SetFormat", e);
                    }
                }
            }
            finally
            {
                Marshal.ReleaseComObject(streamConfig);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread queued by InitGraph. Filters with ISpecifyPropertyPages get
        /// an OLE property frame; others fall back to the Video for Windows configuration dialog
        /// when they offer one, and otherwise nothing is shown.
        /// </summary>
        private void DisplayPropertyPage(IBaseFilter dev)
        {
            //Get the ISpecifyPropertyPages for the filter
            ISpecifyPropertyPages pProp = dev as ISpecifyPropertyPages;
            int hr = 0;

            if (pProp == null)
            {
                //If the filter doesn't implement ISpecifyPropertyPages, try displaying IAMVfwCompressDialogs instead!
                IAMVfwCompressDialogs dlg = dev as IAMVfwCompressDialogs;
                if (dlg != null)
                {
                    hr = dlg.ShowDialog(VfwCompressDialogs.Config, IntPtr.Zero);
                    try
                    {
                        DsError.ThrowExceptionForHR(hr);
                    }
                    catch (Exception e)
                    {
                        ThrowException("compressDialog.ShowDialog", e);
                    }
                }
                return;
            }

            //Get the name of the filter from the FilterInfo struct
            FilterInfo filterInfo;
            hr = dev.QueryFilterInfo(out filterInfo);
            try
            {
                DsError.ThrowExceptionForHR(hr);
            }
            catch (Exception e)
            {
                ThrowException("dev.QueryFilterInfo", e);
            }

            // Get the propertypages from the property bag
            DsCAUUID caGUID;
            hr = pProp.GetPages(out caGUID);
            try
            {
                DsError.ThrowExceptionForHR(hr);
            }
            catch (Exception e)
            {
                ThrowException("pProp.GetPages", e);
            }
            // The frame's owner window is whatever the graph's video window reports as its owner
            // at the time the work item runs.
            IVideoWindow videoWindow = (IVideoWindow)GraphBuilder;
            IntPtr hWnd;
            videoWindow.get_Owner(out hWnd);

            // Create and display the OlePropertyFrame
            object oDevice = dev;
            // Blocks this thread-pool thread until the user closes the property frame.
            hr = OleCreatePropertyFrame(hWnd, 0, 0, filterInfo.achName, 1, ref oDevice, caGUID.cElems, caGUID.pElems, 0, 0, IntPtr.Zero);
            try
            {
                DsError.ThrowExceptionForHR(hr);
            }
            catch (Exception e)
            {
                ThrowException("OleCreatePropertyFrame", e);
            }

            // Release COM objects
            Marshal.FreeCoTaskMem(caGUID.pElems);

            //FilterInfo doesn't have standard Release() method
            if (filterInfo.pGraph != null)
            {
                Marshal.ReleaseComObject(filterInfo.pGraph);
            }
        }

        /// <summary>
        /// Enumerates the four filter categories and keys each name by its enumeration position,
        /// which is the index CreateVideoDevice and CreateAudioDevice expect for the two device
        /// lists.
        /// </summary>
        public static DeviceInfo GetListOfDevices()
        {
            DeviceInfo d = new DeviceInfo();
            var videoDevices = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
            for (var i = 0; i < videoDevices.Length; i++ )
            {
                d.VideoDevices.Add(i, videoDevices[i].Name);
            }

            var audioDevices = DsDevice.GetDevicesOfCat(FilterCategory.AudioInputDevice);
            for (var i = 0; i < audioDevices.Length; i++)
            {
                d.AudioDevices.Add(i, audioDevices[i].Name);
            }

            var videoCompressors = DsDevice.GetDevicesOfCat(FilterCategory.VideoCompressorCategory);
            for (var i = 0; i < videoCompressors.Length; i++)
            {
                d.VideoCompressors.Add(i, videoCompressors[i].Name);
            }

            var audioCompressors = DsDevice.GetDevicesOfCat(FilterCategory.AudioCompressorCategory);
            for (var i = 0; i < audioCompressors.Length; i++)
            {
                d.AudioCompressors.Add(i, audioCompressors[i].Name);
            }

            return d;
        }

        /// <summary>
        /// Builds a throwaway graph holding only the chosen video device and lists each capture
        /// capability; Index matches the formatIndex used by GetStreamFormat. An iDeviceNum outside
        /// the device array throws before any graph object except the filter graph exists, and the
        /// finally block still releases it.
        /// </summary>
        public static List<StreamFormatInfo> GetVideoStreamFormats(int iDeviceNum)
        {
            List<StreamFormatInfo> formatInfoList = new List<StreamFormatInfo>();

            ISampleGrabber capGrabber = null;
            IBaseFilter capFilter = null;
            IBaseFilter mux = null;
            IFileSinkFilter sink = null;
            ICaptureGraphBuilder2 capGraph = null;

            IFilterGraph2 graphBuilder = new FilterGraph() as IFilterGraph2;
            IMediaControl mediaCtrl = graphBuilder as IMediaControl;

            int hr;
            DsDevice[] devices;
            object o;
            IAMStreamConfig videoStreamConfig = null;
            try
            {
                // Get DirectShow video input devices
                devices = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
                DsDevice dev = devices[iDeviceNum];

                capGraph = (ICaptureGraphBuilder2)new CaptureGraphBuilder2();
                capGrabber = (ISampleGrabber)new SampleGrabber();

                hr = capGraph.SetFiltergraph((IGraphBuilder)graphBuilder);
                DsError.ThrowExceptionForHR(hr);
                // Adds the device through its moniker, so no device index lookup by name is needed
                // here.
                hr = graphBuilder.AddSourceFilterForMoniker(dev.Mon, null, dev.Name, out capFilter);
                DsError.ThrowExceptionForHR(hr);

                //Find the stream config interface
                hr = capGraph.FindInterface(PinCategory.Capture, MediaType.Video, capFilter, typeof(IAMStreamConfig).GUID, out o);
                videoStreamConfig = o as IAMStreamConfig;

                int iCount, iSize;
                hr = videoStreamConfig.GetNumberOfCapabilities(out iCount, out iSize);
                DsError.ThrowExceptionForHR(hr);

                for (int iFormat = 0; iFormat < iCount; iFormat++)
                {
                    AMMediaType mediaType;
                    IntPtr intPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(VideoStreamConfigCaps)));
                    hr = videoStreamConfig.GetStreamCaps(iFormat, out mediaType, intPtr);
                    DsError.ThrowExceptionForHR(hr);

                    VideoStreamConfigCaps vscc = new VideoStreamConfigCaps();
                    Marshal.PtrToStructure(intPtr, vscc);

                    VideoInfoHeader vih = new VideoInfoHeader();
                    Marshal.PtrToStructure(mediaType.formatPtr, vih);

                    // Reports the largest output size and the fastest frame rate of each
                    // capability.
                    Size size = vscc.MaxOutputSize;
                    // MinFrameInterval is in 100-nanosecond units, so 333333 gives 30.00003 fps,
                    // shown as 30 after rounding to two places.
                    double dblFrameRate = 10000000.0 / vscc.MinFrameInterval;
                    string sMediaSubtype = string.Empty;

                    //Search for Field in "MediaSubType" class that has corresponding Guid value
                    foreach (var mi in typeof(MediaSubType).GetMembers())
                    {
                        FieldInfo fi = typeof(MediaSubType).GetField(mi.Name);
                        if (fi != null)
                        {
                            // The argument is ignored for static fields, which is what GetField
                            // returns here for the public Guid fields.
                            object val = fi.GetValue(0);
                            if (val.Equals(mediaType.subType))
                            {
                                sMediaSubtype = mi.Name;
                                break;
                            }
                        }
                    }
                    Marshal.FreeCoTaskMem(intPtr);
                    DsUtils.FreeAMMediaType(mediaType);

                    // Produces names such as " 640x480 pixels 30 fps " followed by the subtype
                    // name, with the leading space kept.
                    string resolution = string.Format(" {0}x{1} pixels {2} fps {3}", size.Width, size.Height, Math.Round(dblFrameRate, 2), sMediaSubtype);
                    formatInfoList.Add(new StreamFormatInfo()
                    {
                        Index = iFormat,
                        Name = resolution,
                        Format = sMediaSubtype,
                    });
                }
            }
            finally
            {
                // Runs even when enumeration fails, so every COM object created above is released.
                Marshal.ReleaseComObject(graphBuilder);
                Marshal.ReleaseComObject(mediaCtrl);

                if (videoStreamConfig != null) Marshal.ReleaseComObject(videoStreamConfig);
                if (sink != null)
                {
                    Marshal.ReleaseComObject(sink);
                    sink = null;
                }
                if (mux != null)
                {
                    Marshal.ReleaseComObject(mux);
                    mux = null;
                }
                if (capFilter != null)
                {
                    Marshal.ReleaseComObject(capFilter);
                    capFilter = null;
                }
                if (capGrabber != null)
                {
                    Marshal.ReleaseComObject(capGrabber);
                    capGrabber = null;
                }
                if (capGraph != null) Marshal.ReleaseComObject(capGraph);
            }

            return formatInfoList;
        }

        #endregion
    }
}
