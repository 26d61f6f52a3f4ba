/*
 * Records video from one camera on a background thread as a series of fixed-length files. Each
 * pass of the loop first deletes the oldest recordings while the folder is over its size limit,
 * and starts GPS reading if it is enabled. It then records into a temp file for the configured
 * number of seconds, writes an .srt subtitle file, and moves the temp file into a folder named for
 * the date on a thread-pool thread. Status and errors for each device index are written through
 * RegistryHelper. GpsVars is static, so every Worker instance shares it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DxDvrCapture.Core;
using DxDvrCapture.Core.Base.Gps;
using DxDvrCapture.Core.Classes;
using DxDvrCapture.GpsManager.Factories;
using DxDvrCapture.GpsManager.Interfaces;
using log4net;

namespace CaptureWorker
{
  public class Worker
  {
    /// <summary>
    /// One static logger shared by every Worker and by the static helpers below.
    /// </summary>
    public static readonly ILog LogManual = LogManager.GetLogger("Logger");

    private BackgroundWorker BackgroundWorker = new BackgroundWorker();

    /// <summary>
    /// Holds the processor for the current pass. It is replaced on each pass and read by Stop from
    /// another thread.
    /// </summary>
    private CapturingProcessor CapProcessor { get; set; }

    /// <summary>
    /// True only while the CapturingProcessor constructor runs. Both the success path and the inner
    /// catch reset it.
    /// </summary>
    public bool InitializationInProgress { get; set; }

    /// <summary>
    /// Set on each pass before recording starts, so CleanTemp() can move the most recent temp file.
    /// </summary>
    public string LastTempFilePath { get; set; }

    public string LastFilePath { get; set; }

    /// <summary>
    /// Static, so the GPS state and its fix list outlive each pass and are shared by all instances.
    /// It is rebuilt only when it is null or no device was found.
    /// </summary>
    private static GpsVars GpsVars { get; set; }

    public Worker()
    {
    }

    /// <summary>
    /// Turns on cancellation and progress support, subscribes both handlers, and starts
    /// RunRecordWork with the config as its argument. A second call adds the handlers again, and
    /// RunWorkerAsync throws InvalidOperationException while the worker is still busy.
    /// </summary>
    public void Record(CameraConfig cameraConf)
    {
      BackgroundWorker.WorkerSupportsCancellation = true;
      BackgroundWorker.WorkerReportsProgress = true;

      this.BackgroundWorker.DoWork += new
        System.ComponentModel.DoWorkEventHandler(this.RunRecordWork);
      this.BackgroundWorker.RunWorkerCompleted += new
        System.ComponentModel.RunWorkerCompletedEventHandler(this.WorkCompleted);

      this.BackgroundWorker.RunWorkerAsync(cameraConf);
    }

    /// <summary>
    /// Cancellation is checked only at the top of each pass. StopRecord ends the current capture,
    /// but the loop still sleeps out the full file duration before it exits.
    /// </summary>
    public void Stop()
    {
      BackgroundWorker.CancelAsync();
      if (CapProcessor != null)
      {
        CapProcessor.StopRecord();
      }
    }

    private void RunRecordWork(object sender, DoWorkEventArgs e)
    {
      if (BackgroundWorker.CancellationPending)
      {
        return;
      }

      // Any argument that is not a CameraConfig ends the work without recording or writing to the
      // registry.
      var cameraConf = e.Argument as CameraConfig;
      if (cameraConf == null)
      {
        return;
      }

      try
      {
        // Clears the error flag and publishes the path and duration before anything can fail.
        RegistryHelper.AddIntSubKey(
          cameraConf.VideoDeviceIndex, "IsError", 0);

        RegistryHelper.AddStringSubKey(
          cameraConf.VideoDeviceIndex, "RecordingPath",
          cameraConf.FilePath);

        RegistryHelper.AddIntSubKey(
          cameraConf.VideoDeviceIndex, "RecordingDuration",
          cameraConf.RecordingDurationPerFileInSec);

        var recPath = cameraConf.FilePath;

        if (!Directory.Exists(recPath))
        {
          Directory.CreateDirectory(recPath);
        }

        if (!Directory.Exists(cameraConf.TempFilePath))
        {
          Directory.CreateDirectory(cameraConf.TempFilePath);
        }

        // Deletes leftover temp files from an earlier run before the first pass creates new ones.
        CleanTemp(cameraConf.TempFilePath);

        // The size check can delete old recordings as a side effect. The temp and emergency
        // folders are given as full paths so MakeCleanUp can skip them.
        while (!BackgroundWorker.CancellationPending && RecordingSizeNotReached(
          recPath,
          cameraConf.RecordingSizeLimitMb,
          cameraConf.ParanoidLogging,
          new List<string> { 
            new DirectoryInfo(cameraConf.TempFilePath).FullName, 
            new DirectoryInfo(cameraConf.EmergencyFolderPath).FullName }))
        {
          if (cameraConf.PlaySoundOnRecordStart)
          {
            if (File.Exists(cameraConf.PlaySoundOnRecordStartPath))
            {
              var wasapi = new WASAPI(
                cameraConf.PlaySoundOnRecordStartPath,
                cameraConf.PlaySoundOnRecordStartVolume);
            }
            else
            {
              LogManual.Info("Beep on each record is On but wav file is not found.");
            }
          }

          if (cameraConf.UseGpsDevice)
          {
            // A new GpsVars and another RunGps job are created on each pass while no device has
            // been found. Its fix list is built with the file duration times 100, for example 60 s
            // gives 6000.
            if (GpsVars == null || !GpsVars.GpsFound)
            {
              GpsVars = new GpsVars
              {
                LstGpsInfo = new GpsInfoList(cameraConf.RecordingDurationPerFileInSec * 100),
                UseMockDevice = cameraConf.EmulateGpsDevice,
                DevicePortName = cameraConf.GpsDevicePortName,
                DevicePortBaudRate = cameraConf.GpsDevicePortBaudRate,
                AutoDetectGpsDevice = cameraConf.AutoDetectGpsDevice
              };

              if (cameraConf.ParanoidLogging)
              {
                LogManual.Info("GPS worker started.");
              }

              if (string.IsNullOrEmpty(cameraConf.GpsLibrary))
              {
                LogManual.Info("GPS library name not found. GPS will not run");
              }
              else
              {
                // A null manager for the given library name means GPS silently does not run on
                // this pass.
                var gpsFactory = GpsFactory.GetGpsManager(cameraConf.GpsLibrary);
                if (gpsFactory != null)
                {
                  // The lambda reads the static GpsVars when it runs, not when it is queued.
                  ThreadPool.QueueUserWorkItem(
                   (object w) =>
                   {
                     gpsFactory.RunGps(GpsVars);
                   });
                }
              }
            }
          }

          // FileNamePattern gets the formatted date as {0}, then the result is prefixed with the
          // camera index. For example, index 2 and pattern "rec_{0}.avi" give
          // "Cam2_rec_<date>.avi".
          string recFileName = string.Format(
            cameraConf.FileNamePattern, DateTime.Now.ToString(cameraConf.FileNameDateFormat));
          recFileName = string.Format("Cam{0}_{1}", cameraConf.VideoDeviceIndex, recFileName);

          // Создание каталога за текущей датой.
          var recFolder = DateTime.Now.ToString(cameraConf.TodayFolderNameFormat);

          var fullRecFolder = Path.Combine(cameraConf.FilePath, recFolder);

          var fullRecFileName = Path.Combine(fullRecFolder, recFileName);
          // Set before the folder exists or recording starts, so it names the intended final path
          // even if the pass later fails.
          LastFilePath = fullRecFileName;

          if (!Directory.Exists(fullRecFolder))
          {
            Directory.CreateDirectory(fullRecFolder);
          }

          // Создание файла записи.
          var tempFileName = string.Format(
            "{0}{1}", DateTime.Now.Ticks, Path.GetExtension(recFileName));
          // The temp name is the current tick count plus the final file's extension, which keeps
          // temp names distinct across passes.
          var tempFile = Path.Combine(cameraConf.TempFilePath, tempFileName);
          LastTempFilePath = tempFile;

          if (!Directory.Exists(tempFile))
          {
            Directory.CreateDirectory(Path.GetDirectoryName(tempFile));
          }

          // Taken before the processor is built. It is the first subtitle timestamp and the start
          // of the GPS query window.
          DateTime startDate = DateTime.Now;

          try
          {
            // This flag is cleared when the constructor returns, or in the catch below when it
            // throws, so a failing device does not hold back the service's other workers.
            InitializationInProgress = true;
            // INIT
            CapProcessor = new CapturingProcessor(
              cameraConf, cameraConf.TempFilePath, tempFileName);

            if (cameraConf.ParanoidLogging)
            {
              LogManual.Info("New CapturingProcessor initialized.");
            }

            InitializationInProgress = false;

            // Disposes the processor when recording ends or throws, while CapProcessor still
            // refers to it so Stop can call StopRecord on it.
            using (CapProcessor)
            {
              if (cameraConf.ParanoidLogging)
              {
                LogManual.Info("Recording started.");
              }

              var recordingStarted = DateTime.Now;
              CapProcessor.StartRecord();

              // Fixed day-month-year format, independent of the configured formats.
              RegistryHelper.AddStringSubKey(
                cameraConf.VideoDeviceIndex, "LastRecordingStart",
                recordingStarted.ToString("d-MM-yyyy HH:mm:ss"));

              // Plain subtitles are written right after the start when GPS is off or has no fix.
              // GPS subtitles need the fixes collected during recording, so they are written after
              // the stop.
              if (cameraConf.WriteSubtitle)
              {
                if (!cameraConf.UseGpsDevice || 
                  GpsVars == null || 
                  !GpsVars.GpsFound)
                {
                  if (cameraConf.ParanoidLogging)
                  {
                    if (cameraConf.UseGpsDevice)
                    {
                      if (GpsVars == null || !GpsVars.GpsFound)
                      {
                        LogManual.Info("GPS still not found. Writing sibtitles without GPS data.");
                      }
                    }
                  }

                  WriteSubtitles(
                    startDate, fullRecFolder, recFileName,
                    cameraConf.RecordingDurationPerFileInSec,
                    cameraConf.SubtitleDateFormat);
                }
              }

              // Blocks this thread for the whole file length, for example 300 s becomes 300000 ms.
              // That sleep is what sets each file's duration.
              Thread.Sleep(cameraConf.RecordingDurationPerFileInSec * 1000);

              CapProcessor.StopRecord();

              if (cameraConf.ParanoidLogging)
              {
                LogManual.Info("Recording finished.");
              }
            }

            // Job done.
            var dateTill = DateTime.Now;
            // Write GPS subtitles.
            if (
              cameraConf.WriteSubtitle && 
              cameraConf.UseGpsDevice && 
              GpsVars != null && 
              GpsVars.GpsFound)
            {
              // Queries fixes between startDate and the moment recording stopped.
              WriteGpsSubtitles(startDate, dateTill, fullRecFolder, recFileName, cameraConf);
            }
            else
            {
              if (cameraConf.WriteSubtitle && 
              cameraConf.UseGpsDevice && 
              GpsVars != null && 
              !GpsVars.GpsFound)
              {
                if (cameraConf.ParanoidLogging)
                {
                  LogManual.Info("GPS still not found");
                }
              }
            }

            // The copy runs on the thread pool so the next pass can start recording without
            // waiting for it.
            ThreadPool.QueueUserWorkItem((w) =>
            {
              MoveFromTemp(tempFile, fullRecFileName);
            });

            RegistryHelper.AddIntSubKey(
              cameraConf.VideoDeviceIndex, "IsError", 0);
          }
          catch (Exception ex)
          {
            // Any failure in this pass is published per device. The 3-second sleep keeps a failing
            // device from being retried in a tight loop.
            InitializationInProgress = false;
            RegistryHelper.AddIntSubKey(
              cameraConf.VideoDeviceIndex, "IsError", 1);

            RegistryHelper.AddStringSubKey(
              cameraConf.VideoDeviceIndex, "LastErrorDate", DateTime.Now.ToString());

            RegistryHelper.AddStringSubKey(
              cameraConf.VideoDeviceIndex, "LastErrorMessage", ex.Message);

            LogManual.Fatal(ex);
            Thread.Sleep(3000);
          }
        }
      }
      catch (Exception ex)
      {
        // Reached only by failures outside a single pass, such as directory creation or the size
        // check, and it ends the worker.
        RegistryHelper.AddIntSubKey(
                cameraConf.VideoDeviceIndex, "IsError", 1);

        RegistryHelper.AddStringSubKey(
          cameraConf.VideoDeviceIndex, "LastErrorDate", DateTime.Now.ToString("d-MM-yyyy HH:mm:ss"));

        RegistryHelper.AddStringSubKey(
          cameraConf.VideoDeviceIndex, "LastErrorMessage", ex.Message);

        LogManual.Fatal(ex);
      }
    }

    /// <summary>
    /// Rethrows on whichever thread raises RunWorkerCompleted.
    /// </summary>
    private void WorkCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      if (e.Error != null)
      {
        throw e.Error;
      }
    }
    
    /// <summary>
    /// Deletes only files at the top level of the folder. A file that cannot be deleted is skipped
    /// without logging.
    /// </summary>
    private void CleanTemp(string path)
    {
      var filesTemp = Directory.GetFiles(path);
      for (int i = 0; i < filesTemp.Length; i++)
      {
        try
        {
          File.Delete(filesTemp[i]);
        }
        catch { }
      }
    }

    /// <summary>
    /// Despite the name, this moves the last temp file to its final path instead of deleting it.
    /// </summary>
    public void CleanTemp()
    {
       MoveFromTemp(LastTempFilePath, LastFilePath);
    }

    private static void MoveFromTemp(string sourcePath, string destPath)
    {
       try
       {
         // An existing destination is never overwritten. A failed copy is logged and leaves the
         // temp file, which the next start's temp cleanup deletes.
         if (!File.Exists(destPath))
         {
           File.Copy(sourcePath, destPath);
         }

         // The source is deleted even when the copy was skipped because the destination already
         // existed.
         if (File.Exists(sourcePath))
         {
           File.Delete(sourcePath);
         }
       }
       catch (FileNotFoundException)
       {
         // No temp file yet, so nothing was recorded to move.
       }
       catch (Exception ex)
       {
         LogManual.Fatal(ex);
       }
    }

    /// <summary>
    /// Builds an SRT file with captions numbered 0 through durationSec, one per second. For
    /// example, durationSec 2 gives captions 0, 1 and 2 spanning 00:00:00 to 00:00:03, with each
    /// caption's text being the wall-clock time startDate plus its number.
    /// </summary>
    public static void WriteSubtitles(
      DateTime startDate, 
      string recFolder, 
      string fileName, 
      int durationSec,
      string dateFormat)
    {
      StringBuilder sb = new StringBuilder();

      int captionNumber = 0;
      int lineNum = 0;
      DateTime dateFrom = new DateTime();

      do
      {
        // lineNum is never negative, so this always runs. Every caption, the first included, is
        // preceded by two line breaks.
        if (lineNum >= 0)
        {
          // Открытие параграфа.
          sb.Append(Environment.NewLine);
          sb.Append(Environment.NewLine);
        }

        // This is the wall-clock label for the caption, not its end time.
        var dateTill = startDate.AddSeconds(captionNumber);

        // Порядовый номер надписи.
        sb.Append(captionNumber);
        sb.Append(Environment.NewLine);

        // Временные рамки.
        sb.Append(
          string.Format(
            "{0},000 --> {1},000", 
            dateFrom.ToString("HH:mm:ss"), 
            dateFrom.AddSeconds(1)
                    .ToString("HH:mm:ss")));
           
        sb.Append(Environment.NewLine);

        sb.Append(string.Format("{0}", dateTill.ToString(dateFormat)));
        lineNum++;
        captionNumber++;

        if (lineNum > 58)
        {
          lineNum = 0;
        }

        dateFrom = dateFrom.AddSeconds(1);

      } while (captionNumber <= durationSec);

      try
      {
        var fi = new FileInfo(fileName);
        // Replace swaps every occurrence of the extension text in the name, so "Cam2_x.avi"
        // becomes "Cam2_x.srt". A name with no extension makes Replace throw on the empty string,
        // the catch logs it, and no file is written.
        fileName = fi.Name.Replace(fi.Extension, ".srt");

        // Overwrites any existing .srt with the same name and writes UTF-8.
        using (TextWriter tw = new StreamWriter(
          Path.Combine(recFolder, fileName), false, Encoding.UTF8))
        {
          tw.Write(sb.ToString());
          tw.Flush();
        }
      }
      catch (Exception ex)
      {
        LogManual.Fatal(ex);
      }
    }

    /// <summary>
    /// Same caption layout as WriteSubtitles, plus a GPS line for each second. It reads the static
    /// GpsVars, which the caller has checked is not null.
    /// </summary>
    public static void WriteGpsSubtitles(
      DateTime start,
      DateTime end, 
      string recFolder, 
      string fileName, 
      CameraConfig cameraConf)
    {
      if (GpsVars.LstGpsInfo == null || GpsVars.LstGpsInfo.Count() == 0)
      {
        if (cameraConf.ParanoidLogging)
        {
          LogManual.Info("WriteGpsSubtitles: No GPS info. Exiting");
        }

        return;
      }

      // Only the fixes that Get returns for this recording's window are used.
      List<GpsInfo> lGpsInfo = GpsVars.LstGpsInfo.Get(start, end).ToList();

      if (lGpsInfo.Count == 0)
      {
        if (cameraConf.ParanoidLogging)
        {
          LogManual.Info("WriteGpsSubtitles: No GPS info. Exiting");
        }

        return;
      }

      StringBuilder sb = new StringBuilder();

      int captionNumber = 0;
      int lineNum = 0;
      DateTime dateFrom = new DateTime();

      do
      {
        if (lineNum >= 0)
        {
          // Открытие параграфа.
          sb.Append(Environment.NewLine);
          sb.Append(Environment.NewLine);
        }

        var dateTill = start.AddSeconds(captionNumber);

        // Порядовый номер надписи.
        sb.Append(captionNumber);
        sb.Append(Environment.NewLine);

        // Временные рамки.
        sb.Append(
          string.Format(
            "{0},000 --> {1},000", 
            dateFrom.ToString("HH:mm:ss"), 
            dateFrom.AddSeconds(1)
                    .ToString("HH:mm:ss")));

        sb.Append(Environment.NewLine);

        sb.Append(
          string.Format(
            "{0}", 
            dateTill.ToString(cameraConf.SubtitleDateFormat)));

        sb.Append(Environment.NewLine);

        // Fixes are matched to each caption's second by minute and second only. A second with no
        // matching fix gets a blank GPS line.
        var gps = lGpsInfo.FirstOrDefault(
          r => r.Date.Minute == dateTill.Minute &&
               r.Date.Second == dateTill.Second);

        if (gps == null)
        {
          // The fallback takes the first fix in list order from the same minute with an earlier or
          // equal second, which is not necessarily the closest one. For example, for second 15
          // with fixes at :12 then :14 in the list, it picks :12.
          gps = lGpsInfo.Where(
            r => r.Date.Minute == dateTill.Minute &&
                 r.Date.Second <= dateTill.Second).FirstOrDefault();
        }

        if (gps != null)
        {
          // Longitude comes before latitude, and the escaped backslash prints as "km\h".
          sb.Append(
            string.Format("{0} {1} {2}km\\h", gps.Longitude, gps.Latitude, gps.Speed));
        }

        lineNum++;
        captionNumber++;

        if (lineNum > 58)
        {
          lineNum = 0;
        }

        dateFrom = dateFrom.AddSeconds(1);

      } while (captionNumber <= cameraConf.RecordingDurationPerFileInSec);

      try
      {
        var fi = new FileInfo(fileName);
        fileName = fi.Name.Replace(fi.Extension, ".srt");

        using (TextWriter tw = new StreamWriter(
          Path.Combine(recFolder, fileName), false, Encoding.UTF8))
        {
          tw.Write(sb.ToString());
          tw.Flush();
        }
      }
      catch (Exception ex)
      {
        LogManual.Fatal(ex);
      }
    }

    /// <summary>
    /// Returns false only when the folder is still over the limit after 100 cleanup attempts, which
    /// ends the recording loop. Size is counted over the whole tree, including the temp and
    /// emergency folders that cleanup skips. For example, a 1200 MB folder with a 1000 MB limit
    /// gets up to 100 MakeCleanUp calls.
    /// </summary>
    public static bool RecordingSizeNotReached(
      string path, int recordingSizeLimitMb, 
      bool paranoidLogging, List<string> foldersToIgnore)
    {
      if (paranoidLogging)
      {
        LogManual.Info("Searching files for cleanup...");
      }

      int tryCount = 0;
      bool success = false;
      // Recomputes the size of the whole tree on every iteration, because each cleanup deletes an
      // unknown amount.
      while (GetDirSize(path) > recordingSizeLimitMb)
      {
        if (tryCount >= 100)
        {
          break;
        }

        success = MakeCleanUp(path, paranoidLogging, foldersToIgnore);
        if (paranoidLogging)
        {
          LogManual.Info(string.Format("Cleaned: {0}, iteration # {1}", success, tryCount));
        }

        tryCount++;
      }

      if (paranoidLogging)
      {
        LogManual.Info("Finishing searching.");
      }

      // Getting here means 100 cleanup attempts left the folder over its limit, and success holds
      // the last attempt's result.
      if (tryCount >= 100)
      {
        if (!success)
        {
          LogManual.Info("No files deleted. Recording size limit reached.");
        }

        return false;
      }

      return true;
    }

    /// <summary>
    /// Walks the direct subfolders oldest first by creation time, deleting empty ones and their
    /// files oldest first. It returns true once the file at index 3 is deleted, so a folder of 10
    /// files loses its 4 oldest. A folder with 2 files loses both and the walk continues, and if
    /// nothing more is deleted it returns false even though files were removed. Files directly
    /// under path are never touched.
    /// </summary>
    public static bool MakeCleanUp(string path, bool paranoidLogging, List<string> foldersToIgnore)
    {
      bool success = false;

      try
      {
        if (paranoidLogging)
        {
          LogManual.Info("Running cleanup.");
        }

        var dirsToProcess = SortByCreationDate(GetDirectories(path), EntryTypeEnum.Dir);

        if (paranoidLogging)
        {
          LogManual.Info("Dirs to process:" + string.Join("; ", dirsToProcess));
        }

        for (int j = 0; j < dirsToProcess.Length; j++)
        {
          var dirToProcess = dirsToProcess[j];
          var filesToProcess = SortByCreationDate(Directory.GetFiles(dirToProcess), EntryTypeEnum.File);

          if (paranoidLogging)
          {
            LogManual.Info("Files to process:" + string.Join("; ", filesToProcess));
          }

          // The temp and emergency folders and their files are kept, which only works if the
          // paths in foldersToIgnore are full paths in the same form that
          // Directory.GetDirectories returns. Any other directory is removed only when it is
          // already empty.
          if (foldersToIgnore.Contains(dirToProcess))
          {
            if (paranoidLogging)
            {
              LogManual.Info(string.Format("Skip DIR '{0}'...", dirToProcess));
            }

            continue;
          }

          // Directory.Delete without recursion only succeeds on an empty folder. A folder that
          // still holds subfolders throws, and the catch logs it.
          if (filesToProcess.Length == 0)
          {
            try
            {
              if (paranoidLogging)
              {
                LogManual.Info(string.Format("Trying to cleanup DIR '{0}'...", dirToProcess));
              }

              Directory.Delete(dirToProcess);

              if (paranoidLogging)
              {
                LogManual.Info("SUCCESS!");
              }

              success = true;
            }
            catch (Exception ex)
            {
              LogManual.Fatal(ex);
            }
          }
         
          for (int i = 0; i < filesToProcess.Length; i++)
          {
            var fileToDelete = filesToProcess[i];
            try
            {
              if (paranoidLogging)
              {
                LogManual.Info(string.Format("Trying to cleanup FILE '{0}'...", fileToDelete));
              }

              // When deleting the file at index 3 throws, the early return is skipped and later
              // files keep being deleted.
              File.Delete(fileToDelete);

              if (i == 3)
              {
                if (paranoidLogging)
                {
                  LogManual.Info("SUCCESS!");
                }
                success = true;

                return success;
              }
            }
            catch (Exception ex)
            {
              LogManual.Fatal(ex);
            }
          }
        }
      }
      finally
      {
        if (paranoidLogging)
        {
          LogManual.Info("Finishing cleanup.");
        }
      }

      return success;
    }

    /// <summary>
    /// Sorts the given array in place by ascending creation time and returns that same array.
    /// Array.Sort is not stable, so the order of entries with equal times is unspecified.
    /// </summary>
    public static string[] SortByCreationDate(
      string[] paths, 
      EntryTypeEnum entryType)
    {
      var creationTimes = new DateTime[paths.Length];
      for (int i = 0; i < paths.Length; i ++)
      {
        if (entryType == EntryTypeEnum.Dir)
        {
          creationTimes[i] = new DirectoryInfo(paths[i]).CreationTime;
        }
        else
        {
          creationTimes[i] = new FileInfo(paths[i]).CreationTime;
        }
      }

      Array.Sort(creationTimes, paths);

      return paths;
    }
    
    /// <summary>
    /// Возвращает пути к каталогам, если каталога нет, возвращает пустой массив.
    /// </summary>
    private static string[] GetDirectories(string path)
    {
      if (Directory.Exists(path))
      {
        // Returns only direct subfolders, not nested ones.
        return Directory.GetDirectories(path);
      }

      return new string[] { };
    }

    /// <summary>
    /// Рекурсивно получает размер каталога.
    /// </summary>
    private static double GetDirSize(string path)
    {
      // Converts bytes to megabytes, for example 5242880 bytes gives 5.0. A missing path throws
      // from GetFiles.
      return DirSize(new DirectoryInfo(path)) / 1024f / 1024f;
    }

    /// <summary>
    /// Рекурсивная реализация метода GetDirSize.
    /// </summary>
    private static long DirSize(DirectoryInfo directory)
    {
      // Adds the sizes of the files here to the recursive totals of every subfolder, so the whole
      // tree is counted.
      long sum = 0;

      FileInfo[] files = directory.GetFiles();
      foreach (var fileInfo in files)
      {
        sum += fileInfo.Length;
      }

      DirectoryInfo[] dirs = directory.GetDirectories();
      foreach (var dirInfo in dirs)
      {
        sum += DirSize(dirInfo);
      }

      return sum;
    }
  }
}
