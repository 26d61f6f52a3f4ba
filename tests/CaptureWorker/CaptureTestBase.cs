/*
 * Gives each capture test a fresh scratch folder under the temp path and clears the registry keys
 * of the cameras it names, both when the test is built and when xUnit disposes it, so values from
 * another run cannot leak in. Camera builds a config that writes everything under that folder in
 * one-second files, Header reads the text block a recording starts with, and WaitFor polls a
 * condition. Subclasses pass their camera numbers to the constructor.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using DxDvrCapture.Core;
using DxDvrCapture.Core.Classes;

namespace DxDvrCapture.Tests.CaptureWorker
{
    /// <summary>
    /// A scratch folder per test and the registry keys of the cameras used. The devices are the
    /// DirectShow stand-in's sample file (stubs/DirectShowLib/DirectShowDevices.txt): camera 0
    /// "USB Video Camera A", camera 1 "USB Video Camera B" (160x120 15 fps RGB24, 320x240 15 fps YUY2).
    /// </summary>
    public abstract class CaptureTestBase : IDisposable
    {
        /// <summary>
        /// The "N" form of a Guid is 32 hex digits with no dashes; xUnit makes a new instance per
        /// test, so each test gets its own folder.
        /// </summary>
        protected readonly string Root = Path.Combine(Path.GetTempPath(), "dxdvr-capture-" + Guid.NewGuid().ToString("N"));

        private readonly int[] cameras;

        /// <summary>
        /// With no numbers passed, as in CapturingProcessorTests and CleanupTests, no registry keys
        /// are touched.
        /// </summary>
        protected CaptureTestBase(params int[] cameras)
        {
            this.cameras = cameras;
            // Deleting before the test also clears keys that a run which ended early left behind.
            this.DeleteCameraKeys();
            Directory.CreateDirectory(this.Root);
        }

        public void Dispose()
        {
            this.DeleteCameraKeys();
            // An IOException, for instance from a file still held open, is swallowed so cleanup
            // never fails the test; the folder then stays behind.
            try
            {
                Directory.Delete(this.Root, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Recordings go to Root/Rec, temp files to Root/Temp, and the emergency folder sits inside
        /// Rec; AudioDeviceIndex -1 is the no-audio case, shown as "audio: none" in the headers
        /// WorkerTests expects.
        /// </summary>
        protected CameraConfig Camera(int videoDevice)
        {
            return new CameraConfig
            {
                VideoDeviceIndex = videoDevice,
                AudioDeviceIndex = -1,
                AutoFocus = true,
                FilePath = Path.Combine(this.Root, "Rec"),
                TempFilePath = Path.Combine(this.Root, "Temp"),
                EmergencyFolderPath = Path.Combine(this.Root, "Rec", "Emergency"),
                FileNamePattern = "Rec_{0}.avi",
                FileNameDateFormat = "HHmmss",
                TodayFolderNameFormat = "ddMMyy",
                RecordingDurationPerFileInSec = 1,
                RecordingSizeLimitMb = 100,
                SubtitleDateFormat = "HH:mm:ss",
                GpsLibrary = string.Empty,
            };
        }

        /// <summary>The stand-in's text header of a recording, naming what was connected.</summary>
        protected static string Header(string avi)
        {
            // Only the first 1024 bytes are read, so the header must end within them; if no blank
            // line is found, IndexOf gives -1 and Substring throws.
            var buffer = new byte[1024];
            // FileShare.ReadWrite lets this open a file that a recorder may still hold for
            // writing.
            using (var file = new FileStream(avi, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var text = Encoding.UTF8.GetString(buffer, 0, file.Read(buffer, 0, buffer.Length));
                return text.Substring(0, text.IndexOf("\r\n\r\n", StringComparison.Ordinal));
            }
        }

        /// <summary>
        /// The condition is checked before any sleep, so a true result returns at once; otherwise
        /// it re-checks every 100 ms and gives up only once the time is exceeded, which can overrun
        /// by up to one sleep.
        /// </summary>
        protected static bool WaitFor(Func<bool> condition, int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                {
                    return false;
                }

                Thread.Sleep(100);
            }

            return true;
        }

        private void DeleteCameraKeys()
        {
            foreach (var camera in this.cameras)
            {
                // Keys are named "Camera" plus the number, e.g. Camera5; passing false makes a
                // missing key not an error.
                RegistryHelper.RootKey.DeleteSubKeyTree("Camera" + camera, false);
            }
        }
    }
}
