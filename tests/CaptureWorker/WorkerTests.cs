/*
 * Runs Worker end to end: two cameras recording side by side, a camera index with no device, and a
 * failed move out of the temp folder. Checks read the recorded files and their .srt subtitles, the
 * registry values kept per camera, and log4net events caught by a MemoryAppender. The base class
 * clears camera keys 0, 1 and 5 around each test.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using CaptureWorker;
using DxDvrCapture.Core;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Xunit;

namespace DxDvrCapture.Tests.CaptureWorker
{
    public class WorkerTests : CaptureTestBase
    {
        /// <summary>
        /// Cameras 0 and 1 are the two sample devices; 5 is an index with no device.
        /// </summary>
        public WorkerTests()
            : base(0, 1, 5)
        {
        }

        [Fact]
        public void EveryCameraRecordsOneFilePerIntervalMovedFromTempWithSubtitlesAndRegistryValues()
        {
            var plain = this.Camera(0);
            plain.VideoStreamIndex = 2;
            var full = this.Camera(1);
            full.AudioDeviceIndex = 0;
            full.VideoCompressor = "MJPEG Compressor";
            full.AudioCompressor = "IMA ADPCM";
            full.AutoFocus = false;
            full.FocusValue = 120;
            full.ShowPreview = true;
            full.PreviewWindowPositionLeft = 10;
            full.PreviewWindowPositionTop = 20;
            full.PreviewWindowWidth = 320;
            full.PreviewWindowHeight = 240;
            // Finished recordings are expected in a folder named for today with
            // TodayFolderNameFormat "ddMMyy" under the Rec path.
            var folder = Path.Combine(plain.FilePath, DateTime.Now.ToString("ddMMyy"));
            var workers = new[] { new Worker(), new Worker() };
            plain.WriteSubtitle = full.WriteSubtitle = true;

            workers[0].Record(plain);
            workers[1].Record(full);
            // Waits up to 30 s until each camera has at least two files, told apart by their CamN_
            // prefix.
            Assert.True(WaitFor(() => Directory.Exists(folder) && Directory.GetFiles(folder, "Cam0_*.avi").Length >= 2 && Directory.GetFiles(folder, "Cam1_*.avi").Length >= 2, 30000));
            workers[0].Stop();
            workers[1].Stop();
            // The pause gives both workers time to finish their current file and move it out of
            // Temp before the checks run.
            Thread.Sleep(8000);

            // An empty Temp folder shows that every recording was moved.
            Assert.Empty(Directory.GetFiles(plain.TempFilePath));
            foreach (var avi in Directory.GetFiles(folder, "*.avi"))
            {
                var cam1 = Path.GetFileName(avi).StartsWith("Cam1_");
                // The prefix "Cam0_" or "Cam1_" is followed by "Rec_{0}.avi" filled with the time
                // in "HHmmss", giving six digits.
                Assert.Matches(@"Cam\d_Rec_\d{6}\.avi$", avi);
                Assert.Equal(
                    cam1
                        ? "DirectShow stand-in AVI\r\nvideo: USB Video Camera B, 160x120 15 fps RGB24, focus manual 120\r\n" +
                          "video compressor: MJPEG Compressor, 1:10\r\naudio: Microphone (USB Audio), 44100 Hz 16 bit 2 ch\r\n" +
                          "audio compressor: IMA ADPCM, 1:4\r\npreview: visible, 10,20 320x240"
                        : "DirectShow stand-in AVI\r\nvideo: USB Video Camera A, 320x240 30 fps YUY2, focus auto\r\n" +
                          "video compressor: none\r\naudio: none\r\naudio compressor: none\r\npreview: none",
                    Header(avi));

                // About a second of frames: 5760 bytes (57600 through 1:10) at 15 fps with 4410-byte audio
                // chunks at 10 a second, or 153600 bytes at 30 fps.
                var second = cam1 ? (15 * 5768) + (10 * 4418) : 30 * 153608;
                // The extra 8 bytes per frame or chunk match a RIFF chunk header; for camera 1 the
                // estimate is 86520 + 44180 = 130700 bytes, for camera 0 4608240, and half to
                // double that is accepted.
                Assert.InRange(new FileInfo(avi).Length, second / 2, second * 2);
                // Normalising line ends lets the same pattern match on Windows and Mono.
                var srt = File.ReadAllText(Path.ChangeExtension(avi, ".srt")).Replace(Environment.NewLine, "\n");
                // The file is expected to open with two empty lines, then entries 0 and 1 covering
                // one second each, their text a time in "HH:mm:ss".
                Assert.Matches(
                    new Regex(@"^\n\n0\n00:00:00,000 --> 00:00:01,000\n\d\d:\d\d:\d\d\n\n1\n00:00:01,000 --> 00:00:02,000\n\d\d:\d\d:\d\d$"),
                    srt);
            }

            Assert.Equal(0, RegistryHelper.ReadIntSubKey(1, "IsError"));
            Assert.Equal(full.FilePath, RegistryHelper.ReadStringSubKey(1, "RecordingPath"));
            Assert.Equal(1, RegistryHelper.ReadIntSubKey(1, "RecordingDuration"));
            DateTime start;
            // LastRecordingStart is stored as text in "d-MM-yyyy HH:mm:ss" and must parse in the
            // invariant culture.
            Assert.True(DateTime.TryParseExact(
                RegistryHelper.ReadStringSubKey(0, "LastRecordingStart"), "d-MM-yyyy HH:mm:ss",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out start));
            Assert.InRange(start, DateTime.Now.AddSeconds(-20), DateTime.Now);
        }

        [Fact]
        public void AMissingVideoDeviceWritesTheErrorValues()
        {
            var config = this.Camera(5);
            var worker = new Worker();

            // The worker logs the failure after writing its values. Reading the camera key while the
            // worker writes it would race in Mono's registry, so the wait watches the log instead.
            var log = new MemoryAppender();
            // Attaches the memory appender to the repository of the worker's logger so its events
            // can be read back.
            BasicConfigurator.Configure(Worker.LogManual.Logger.Repository, log);
            worker.Record(config);
            // Waits up to 5 s for a Fatal event containing "not found", the point after which the
            // registry values are written.
            Assert.True(WaitFor(() => log.GetEvents().Any(e => e.Level == Level.Fatal && e.RenderedMessage.Contains("not found")), 5000));
            worker.Stop();

            Assert.Equal(1, RegistryHelper.ReadIntSubKey(5, "IsError"));
            Assert.Contains("not found", RegistryHelper.ReadStringSubKey(5, "LastErrorMessage"));
            Assert.NotEqual(string.Empty, RegistryHelper.ReadStringSubKey(5, "LastErrorDate"));
            // A camera that never started recording leaves no file in Temp.
            Assert.Empty(Directory.GetFiles(config.TempFilePath));
        }

        [Fact]
        public void AFailedMoveFromTempIsLoggedAndKeepsTheRecording()
        {
            var temp = Path.Combine(this.Root, "rec.avi");
            File.WriteAllText(temp, "frames");
            // The destination folder "gone" does not exist, so moving the temp file there fails
            // with DirectoryNotFoundException.
            var worker = new Worker { LastTempFilePath = temp, LastFilePath = Path.Combine(this.Root, "gone", "Cam0_rec.avi") };
            var log = new MemoryAppender();
            BasicConfigurator.Configure(Worker.LogManual.Logger.Repository, log);

            worker.CleanTemp();

            // The exception itself is logged at Fatal as the message object, and the temp
            // recording is kept.
            Assert.Contains(log.GetEvents(), e => e.Level == Level.Fatal && e.MessageObject is DirectoryNotFoundException);
            Assert.True(File.Exists(temp));
        }
    }
}
