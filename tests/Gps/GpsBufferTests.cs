/*
 * Checks the GPS fix buffers: CircularFIFO's overwrite of the oldest items, GpsInfoList's lookups
 * that compare only the time of day, and Worker.WriteGpsSubtitles choosing a fix for each second
 * of a file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CaptureWorker;
using DxDvrCapture.Core.Base.Gps;
using DxDvrCapture.Core.Classes;
using Xunit;

namespace DxDvrCapture.Tests.Gps
{
    public class GpsBufferTests
    {
        private static GpsInfo Fix(int second, double speed = 0)
        {
            // Every fix falls on 2020-01-01 at 12:00 plus the given second, and its latitude and
            // longitude text carry that second so asserts can tell fixes apart.
            return new GpsInfo { Date = new DateTime(2020, 1, 1, 12, 0, second), Latitude = "lat" + second, Longitude = "lon" + second, Speed = speed };
        }

        [Fact]
        public void CircularFifoDropsTheOldestWhenFull()
        {
            var fifo = new CircularFIFO<int>(3);
            fifo.Add(1);
            fifo.Add(2);
            // Trace with capacity 3: 1,2 then 3 fills it, 4 drops 1, 5 drops 2, and 6 drops 3,
            // leaving 4,5,6.
            fifo.Add(new[] { 3, 4, 5 });
            fifo.Add(6);

            Assert.Equal(new[] { 4, 5, 6 }, fifo.ToArray());
            // Asking for more than is held returns all three and empties the buffer, so the next
            // Remove throws.
            Assert.Equal(new[] { 4, 5, 6 }, fifo.Remove(10));
            Assert.Throws<InvalidOperationException>(() => fifo.Remove());
            fifo.Add(1);
            // Adding six items to a buffer of three keeps only the last three.
            fifo.Add(new[] { 2, 3, 4, 5, 6, 7 });
            Assert.Equal(new[] { 5, 6, 7 }, fifo.ToArray());
        }

        [Fact]
        public void GpsInfoListMatchesTimeOfDayOnly()
        {
            // Capacity 3 with four fixes drops the fix at second 1.
            var list = new GpsInfoList(3);
            foreach (int s in new[] { 1, 2, 3, 4 })
                list.Add(Fix(s));

            // The dates differ but the times match; the range yields seconds 2 and 3, since 1 is
            // gone and the end of the range is included.
            var range = list.Get(new DateTime(2031, 5, 5, 12, 0, 1), new DateTime(2031, 5, 5, 12, 0, 3));
            Assert.Equal(new[] { "lat2", "lat3" }, range.Select(f => f.Latitude));
            // 900 ms past second 4 still finds the second-4 fix, and the 1999 date is ignored.
            Assert.Equal("lat4", list.Get(new DateTime(1999, 9, 9, 12, 0, 4, 900)).Latitude);
            Assert.Null(list.Get(new DateTime(2020, 1, 1, 12, 0, 1)));

            // A fix added while another thread enumerates does not break that enumeration.
            var all = list.Get();
            list.Add(Fix(5));
            Assert.True(all.MoveNext());
        }

        [Fact]
        public void GpsSubtitlesTakeEachSecondsFixOrTheEarlierOne()
        {
            var vars = new GpsVars();
            vars.LstGpsInfo.Add(Fix(0, 40));
            vars.LstGpsInfo.Add(Fix(2, 42));
            vars.LstGpsInfo.Add(Fix(9, 49));
            // WriteGpsSubtitles reads fixes from this static property, so it is replaced by
            // reflection.
            typeof(Worker).GetProperty("GpsVars", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, vars);
            string folder = Path.Combine(Path.GetTempPath(), "gps-srt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var conf = new CameraConfig { RecordingDurationPerFileInSec = 3, SubtitleDateFormat = "HH:mm:ss" };

            Worker.WriteGpsSubtitles(Fix(0).Date, Fix(3).Date, folder, "Cam0_rec.avi", conf);

            // Only the subtitle text lines hold "km"; the numbering and time lines are filtered
            // out.
            string[] lines = File.ReadAllLines(Path.Combine(folder, "Cam0_rec.srt")).Where(l => l.Contains("km")).ToArray();
            // The fix at second 9 lies past the 3-second file and appears in no line.
            Assert.Equal(new[] { "lon0 lat0 40km\\h", "lon0 lat0 40km\\h", "lon2 lat2 42km\\h", "lon0 lat0 40km\\h" }, lines);
            Directory.Delete(folder, true);
        }
    }
}
