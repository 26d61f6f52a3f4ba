/*
 * Checks Worker.RecordingSizeNotReached, which frees space under a folder by deleting recordings,
 * against zero-filled files given chosen sizes and ages, including folders it is told to ignore
 * and a case where nothing can be removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CaptureWorker;
using Xunit;

namespace DxDvrCapture.Tests.CaptureWorker
{
    public class CleanupTests : CaptureTestBase
    {
        private string MakeFile(string relativePath, int kilobytes, int ageDays)
        {
            var path = Path.Combine(this.Root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The file holds kilobytes × 1024 zero bytes, so sizes in the tests are exact.
            File.WriteAllBytes(path, new byte[kilobytes * 1024]);
            // Mono reports the earlier of the change and write times as creation time.
            File.SetLastWriteTime(path, DateTime.Now.AddDays(-ageDays));
            return path;
        }

        [Fact]
        public void DeletesTheOldestFilesFirstAndKeepsTheTempAndEmergencyFolders()
        {
            for (var i = 1; i <= 5; i++)
            {
                // Files f1 to f5 are 19 down to 15 days old, so f1 is the oldest of them.
                this.MakeFile("Old/f" + i, 300, 20 - i);
            }

            // The emergency file is older than every other file yet must survive, because its
            // folder is in the ignored list.
            var kept = this.MakeFile("Emergency/e1", 1, 25);
            this.MakeFile("New/g1", 300, 2);
            this.MakeFile("New/g2", 300, 1);
            var folders = new[] { "Temp", "Emergency", "Old", "New" };
            for (var i = 0; i < folders.Length; i++)
            {
                Directory.CreateDirectory(Path.Combine(this.Root, folders[i]));
                // Temp and Emergency get the oldest folder dates (30 and 29 days), so an
                // oldest-first pass would reach them first were they not ignored.
                Directory.SetLastWriteTime(Path.Combine(this.Root, folders[i]), DateTime.Now.AddDays(-30 + i));
            }

            var ignored = new List<string> { Path.Combine(this.Root, "Temp"), Path.Combine(this.Root, "Emergency") };
            // The expected result fits a 1 MB limit: the 300 KB files total 2100 KB, and 1200 KB
            // left after three deletions is still over 1024 KB, while 900 KB after four is under.
            Assert.True(Worker.RecordingSizeNotReached(this.Root, 1, true, ignored));

            Assert.Equal(new[] { Path.Combine(this.Root, "Old", "f5") }, Directory.GetFiles(Path.Combine(this.Root, "Old")));
            Assert.Equal(2, Directory.GetFiles(Path.Combine(this.Root, "New")).Length);
            Assert.True(Directory.Exists(ignored[0]) && File.Exists(kept));
        }

        [Fact]
        public void GivesUpAfterAHundredPassesWhenNothingCanBeDeleted()
        {
            // A 2048 KB file directly in the root, outside any subfolder, is expected to stay
            // while the call reports false.
            var loose = this.MakeFile("loose.avi", 2048, 1);

            Assert.False(Worker.RecordingSizeNotReached(this.Root, 1, false, new List<string>()));
            Assert.True(File.Exists(loose));
        }
    }
}
