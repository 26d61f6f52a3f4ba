/*
 * Exercises CapturingProcessor directly on the two sample cameras: listing devices and stream
 * formats, choosing a capture format, and recording once through each compressor. Results are read
 * back from the text header each recording begins with, which names the device, format, compressor
 * and ratio used.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using CaptureWorker;
using Xunit;

namespace DxDvrCapture.Tests.CaptureWorker
{
    public class CapturingProcessorTests : CaptureTestBase
    {
        [Fact]
        public void ListsTheDevicesCompressorsAndStreamFormats()
        {
            var devices = CapturingProcessor.GetListOfDevices();

            // Equal on Values compares in order, so the listing order of devices is part of what
            // is checked.
            Assert.Equal(new[] { "USB Video Camera A", "USB Video Camera B" }, devices.VideoDevices.Values);
            Assert.Equal(new[] { "Microphone (USB Audio)" }, devices.AudioDevices.Values);
            Assert.Equal(new[] { "MJPEG Compressor", "Xvid MPEG-4 Codec" }, devices.VideoCompressors.Values);
            Assert.Equal(new[] { "IMA ADPCM", "MPEG Layer-3" }, devices.AudioCompressors.Values);
            // Index plus one space plus Name gives "0  160x120...", so each Name is expected to
            // begin with its own leading space.
            Assert.Equal(
                new[] { "0  160x120 pixels 15 fps RGB24", "1  320x240 pixels 15 fps YUY2" },
                CapturingProcessor.GetVideoStreamFormats(1).Select(f => f.Index + " " + f.Name));
        }

        // Any width, height or rate above zero sets those on the device's current format; otherwise the
        // capability at the stream format index is used. A size or index the device lacks fails.
        [Theory]
        [InlineData(320, 240, 10, 0, "320x240 10 fps YUY2")]
        [InlineData(0, 0, 5, 1, "160x120 5 fps RGB24")]
        [InlineData(0, 0, 0, 1, "320x240 15 fps YUY2")]
        [InlineData(640, 480, 0, 0, null)]
        [InlineData(0, 0, 0, 2, null)]
        public void ChoosesTheFormatFromSizeAndRateOrFromTheStreamIndex(int width, int height, int rate, int index, string expected)
        {
            var config = this.Camera(1);
            config.RecordingWidth = width;
            config.RecordingHeight = height;
            config.RecordingFrameRate = rate;
            // Trace of the second row: rate 5 is above zero, so index 1 is ignored and the current
            // 160x120 RGB24 format is kept with only its rate set to 5.
            config.VideoStreamIndex = index;

            using (var processor = new CapturingProcessor(config, this.Root, "rec.avi"))
            {
                if (expected == null)
                {
                    // Assert.Throws needs the exact type, so the failure must be a plain
                    // Exception, not a subclass, and its message must name the SetFormat call.
                    Assert.Contains("videoStreamConfig.SetFormat", Assert.Throws<Exception>(() => processor.StartRecord()).Message);
                    return;
                }

                processor.StartRecord();
                // The pause lets some frames reach the file before recording stops.
                Thread.Sleep(300);
                processor.StopRecord();
            }

            // Splitting once on '\n' drops the header's first line, so StartsWith checks the video
            // line.
            Assert.StartsWith("video: USB Video Camera B, " + expected + ", focus auto\r\n", Header(Path.Combine(this.Root, "rec.avi")).Split(new[] { '\n' }, 2)[1]);
        }

        [Fact]
        public void CodecTestsRecordThroughEveryCompressor()
        {
            var config = this.Camera(0);
            config.AudioDeviceIndex = 0;
            config.VideoStreamIndex = 2;
            var processor = new CapturingProcessor(config, this.Root, string.Empty);

            processor.DoVideoCompressorsTest(1);
            processor.DoAudioCompressorsTest(1);

            // Single also asserts that exactly one video test folder was made.
            var videoTest = Directory.GetDirectories(this.Root, "VideoCompressorTest_*").Single();
            // Sorting by path puts the MJPEG recording first, the order the next asserts expect.
            var videoFiles = Directory.GetFiles(videoTest, "*.avi").OrderBy(f => f).ToArray();
            Assert.Equal(2, videoFiles.Length);
            Assert.Contains("video compressor: MJPEG Compressor, 1:10\r\n", Header(videoFiles[0]));
            Assert.Contains("video compressor: Xvid MPEG-4 Codec, 1:40\r\n", Header(videoFiles[1]));
            // At 1:10 against 1:40 the MJPEG frames are four times the Xvid ones, so "more than
            // twice" leaves room for the parts both files share.
            Assert.True(new FileInfo(videoFiles[0]).Length > 2 * new FileInfo(videoFiles[1]).Length);

            // The audio test folder is expected inside the video test folder.
            var audioFiles = Directory.GetFiles(Directory.GetDirectories(videoTest, "AudioCompressorTest_*").Single(), "*.avi");
            Assert.Equal(new[] { "IMA ADPCM, 1:4", "MPEG Layer-3, 1:11" }, audioFiles.Select(f => Header(f).Split('\n')[4].Trim().Substring(18)).OrderBy(s => s));
        }
    }
}
