/*
 * Runs video capture as a Windows service, or from a console through ConsoleStart and ConsoleStop,
 * with one Worker per camera entry. OnStart picks the camera list: the devices handed to
 * ConsoleStart when its first argument is "true", otherwise the StreamDevices section of the
 * configuration. It turns each entry into a CameraConfig with CreateCameraConfig and stores it in
 * the Workers dictionary. Workers are then started one after another, and before each Record call
 * the loop polls WorkerCanStart every 500 ms until no worker reports initialization in progress.
 * OnStop stops every worker, then cleans each one's temp files; failures go to the Windows event
 * log and the log4net logger.
 */
namespace DxDvrCaptureService
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.ServiceProcess;
    using System.Threading;

    using CaptureWorker;

    using DxDvrCapture.Core.Classes;

    using log4net;

    /// <summary>
    /// Windows service that runs one Worker per configured camera. ConsoleStart and ConsoleStop start
    /// and stop the workers outside the service host, ConsoleStart with the devices it is given.
    /// </summary>
    internal class DxDvrCaptureService : ServiceBase
    {
        /// <summary>
        /// Shared log4net logger named "Logger", kept static because the static unhandled-exception
        /// handler writes to it as well as the instance methods.
        /// </summary>
        public static readonly ILog LogManual = LogManager.GetLogger("Logger");

        private IContainer components;

        /// <summary>
        /// Created in InitializeComponent and bound to the DxDvrCapture source in the constructor;
        /// OnStart and OnStop write their errors to it.
        /// </summary>
        private EventLog eventLog;

        /// <summary>
        /// Set only by ConsoleStart; OnStart reads it only when its first argument is "true",
        /// otherwise it uses StreamDevices.Settings.
        /// </summary>
        private StreamDevices Devices { get; set; }

        /// <summary>
        /// Filled by OnStart, one entry per camera, and walked by WorkerCanStart and OnStop;
        /// created in the constructor so OnStop finds it non-null even if OnStart never ran.
        /// </summary>
        private Dictionary<CameraConfig, Worker> Workers { get; set; }

        public DxDvrCaptureService()
        {
            // Must run first: it creates eventLog, which the lines below configure.
            this.InitializeComponent();

            // Registered on the whole AppDomain, so an exception unhandled on any thread is logged
            // and ends the process with code 10.
            AppDomain.CurrentDomain.UnhandledException += AppDomain_UnhandledException;

            // Create the source, if it does not already exist.
            bool isNew = false;
            // Registering the source ties it to the DxDvrCaptureLog log; on later starts the
            // existing registration is reused and isNew stays false.
            if (!EventLog.SourceExists("DxDvrCapture"))
            {
                isNew = true;
                EventLog.CreateEventSource("DxDvrCapture", "DxDvrCaptureLog");
            }

            // log une source
            this.eventLog.Source = "DxDvrCapture";
            this.eventLog.Log = "DxDvrCaptureLog";

            // This entry is written only on the start that created the source.
            if (isNew)
            {
                // log une erreur
                this.eventLog.WriteEntry("Test error message", EventLogEntryType.Error, 1);
            }

            this.Workers = new Dictionary<CameraConfig, Worker>();
        }

        /// <summary>
        /// Hands the devices over through the Devices property, because OnStart takes only string
        /// arguments. With isImmediateStart false, OnStart ignores these devices and reads
        /// StreamDevices.Settings; with true, a start failure is printed and the process exits with
        /// code 10 instead of rethrowing.
        /// </summary>
        public void ConsoleStart(bool isImmediateStart, StreamDevices devices)
        {
            this.Devices = devices;
            string[] args = { isImmediateStart ? "true" : "false" };
            this.OnStart(args);
        }

        public void ConsoleStop()
        {
            this.OnStop();
        }

        /// <summary>
        /// Every Stop call finishes before the first CleanTemp call. An exception from one worker
        /// ends both loops early, leaving later workers untouched; it is logged, and
        /// Console.ReadLine then waits for a line of input.
        /// </summary>
        protected override void OnStop()
        {
            if (this.Workers != null)
            {
                try
                {
                    // ReSharper disable once UnusedVariable
                    foreach (KeyValuePair<CameraConfig, Worker> kp in this.Workers)
                    {
                        Worker worker = kp.Value;
                        worker.Stop();
                    }

                    // ReSharper disable once UnusedVariable
                    foreach (KeyValuePair<CameraConfig, Worker> kp in this.Workers)
                    {
                        Worker worker = kp.Value;
                        worker.CleanTemp();
                    }
                }
                catch (Exception ex)
                {
                    this.eventLog.WriteEntry(ex.Message, EventLogEntryType.Error, 1);
                    Console.WriteLine(ex);
                    LogManual.Fatal(ex);
                    Console.ReadLine();
                }
            }

            // Printed even when the catch above ran.
            Console.WriteLine("Successfuly stopped");
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                bool isImmediateStart = false;

                Console.WriteLine("Starting service...");
                StreamDevices streamDevices;

                // "true" is what ConsoleStart passes for an immediate start; an empty array or any
                // other value takes the configured devices.
                if (args.Length > 0 && args[0] == "true")
                {
                    // Immediately start capture when in console
                    isImmediateStart = true;
                    streamDevices = this.Devices;
                }
                else
                {
                    streamDevices = StreamDevices.Settings;
                }

                // fills The Worker Dictionary
                foreach (CameraElement stream in streamDevices.Cameras)
                {
                    // A non-numeric frame rate, width, height or stream index makes int.Parse
                    // throw here, and the catch below treats it like any other start failure.
                    CameraConfig cc = CreateCameraConfig(stream, isImmediateStart);

                    // Checked per camera while the dictionary is filled: a baud rate of 0 or below
                    // aborts the start before any worker records, though workers for earlier
                    // cameras are already in Workers.
                    if (cc.GpsDevicePortBaudRate <= 0)
                    {
                        throw new Exception("GpsDevicePortBaudRate must be greater than 0.");
                    }

                    Worker worker = new Worker();
                    this.Workers.Add(cc, worker);
                }

                // ReSharper disable once UnusedVariable
                foreach (KeyValuePair<CameraConfig, Worker> kp in this.Workers)
                {
                    // start workers (only one at a time to not conflict when building the COM caches)
                    while (!this.WorkerCanStart())
                    {
                        // Polls every 500 ms with no upper bound on the wait.
                        Thread.Sleep(500);
                    }

                    // Record is called once WorkerCanStart finds no worker initializing.
                    Worker worker = kp.Value;
                    CameraConfig cameraConfig = kp.Key;
                    worker.Record(cameraConfig);
                }

                Console.WriteLine("Successfuly started!");
            }
            catch (Exception ex)
            {
                this.eventLog.WriteEntry(ex.Message, EventLogEntryType.Error, 1);
                LogManual.Fatal(ex);
                // Console mode prints the exception, waits for input and exits with code 10; as a
                // service the exception is rethrown, so the service fails to start.
                if (args.Length > 0 && args[0] == "true")
                {
                    Console.WriteLine(ex);
                    Console.Read();

                    // Set ExitCode
                    this.ExitCode = 10;

                    // Exit the application
                    Environment.Exit(10);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the recording settings of one configured camera; also used by the codec test.
        /// </summary>
        internal static CameraConfig CreateCameraConfig(CameraElement stream, bool isImmediateStart)
        {
            // Empty or absent numeric strings become 0, so frameRate "" gives RecordingFrameRate 0
            // while "25" gives 25. Nullable settings fall back to false, 0, true or 4800 when
            // null. GpsLibrary is trimmed, so " x " becomes "x". RunAsService receives
            // isImmediateStart as given.
            return new CameraConfig
            {
                VideoDeviceIndex = stream.VideoDeviceIndex,
                AudioDeviceIndex = stream.AudioDeviceIndex,
                RecordingFrameRate =
                    string.IsNullOrEmpty(stream.FrameRate) ? 0 : int.Parse(stream.FrameRate),
                RecordingWidth =
                    string.IsNullOrEmpty(stream.RecordingWidth) ? 0 : int.Parse(stream.RecordingWidth),
                RecordingHeight =
                    string.IsNullOrEmpty(stream.RecordingHeight) ? 0 : int.Parse(stream.RecordingHeight),
                VideoCompressor = stream.VideoCompressor,
                AudioCompressor = stream.AudioCompressor,
                AutoFocus = stream.AutoFocus ?? false,
                FocusValue = stream.FocusValue ?? 0,
                FileNameDateFormat = stream.FileNameDateFormat,
                FileNamePattern = stream.FileNamePattern,
                FilePath = stream.FilePath,
                TempFilePath = stream.TempFilePath,
                TodayFolderNameFormat = stream.TodayFolderNameFormat,
                RecordingDurationPerFileInSec = stream.RecordingDurationPerFileInSec,
                RecordingSizeLimitMb = stream.RecordingSizeLimitMb,
                VideoStreamIndex = string.IsNullOrEmpty(stream.StreamFormatIndex) ? 0 : int.Parse(stream.StreamFormatIndex),
                VideoStreamFormat = stream.StreamFormat,
                SubtitleDateFormat = stream.SubtitleDateFormat,
                WriteSubtitle = stream.WriteSubtitle,
                ParanoidLogging = stream.ParanoidLogging ?? false,
                EmergencyFolderPath = stream.EmergencyFolderPath,
                EmergencyDurationMinutes = stream.EmergencyDurationMinutes ?? 0,
                EmergencyFiles = stream.EmergencyFiles ?? 0,
                UseGpsDevice = stream.UseGpsDevice ?? false,
                GpsLibrary = stream.GpsLibrary.Trim(), // remove leading and trailing spaces
                EmulateGpsDevice = stream.EmulateGpsDevice ?? false,
                AutoDetectGpsDevice = stream.AutoDetectGpsDevice ?? true,
                GpsDevicePortName = stream.GpsDevicePortName,
                GpsDevicePortBaudRate = stream.GpsDevicePortBaudRate ?? 4800,
                PlaySoundOnRecordStart = stream.PlaySoundOnRecordStart,
                PlaySoundOnRecordStartPath = stream.PlaySoundOnRecordStartPath,
                PlaySoundOnRecordStartVolume = stream.PlaySoundOnRecordStartVolume,
                ShowPreview = stream.ShowPreview,
                PreviewWindowWidth = stream.PreviewWindowWidth,
                PreviewWindowHeight = stream.PreviewWindowHeight,
                PreviewWindowPositionLeft = stream.PreviewWindowPositionLeft,
                PreviewWindowPositionTop = stream.PreviewWindowPositionTop,
                RunAsService = isImmediateStart
            };
        }

        /// <summary>
        /// Returns false as soon as any worker in the dictionary has InitializationInProgress set,
        /// whether or not it has been started; with an empty dictionary it returns true.
        /// </summary>
        private bool WorkerCanStart()
        {
            // ReSharper disable once UnusedVariable
            foreach (KeyValuePair<CameraConfig, Worker> kp in this.Workers)
            {
                Worker worker = kp.Value;
                if (worker.InitializationInProgress)
                {
                    // a worker can run only if no other worker is initializing
                    LogManual.Info("Some other Worker is initialing now. Wait...");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Logs the exception object cast to Exception, then ends the process with exit code 10,
        /// the same code OnStart uses for console failures.
        /// </summary>
        private static void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var ex = (Exception)e.ExceptionObject;
            LogManual.Fatal(ex);

            Environment.Exit(10);
        }

        /// <summary>
        /// Any exception from disposing components is swallowed, so base.Dispose in the finally
        /// block still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (this.components != null))
                {
                    this.components.Dispose();
                }
            }
            catch
            {
                //ignored
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Creates eventLog between BeginInit and EndInit and sets CanShutdown and ServiceName on
        /// the ServiceBase; the constructor calls it before anything touches eventLog.
        /// </summary>
        private void InitializeComponent()
        {
            this.eventLog = new System.Diagnostics.EventLog();
            ((System.ComponentModel.ISupportInitialize)(this.eventLog)).BeginInit();
            // 
            // DxDvrCaptureService
            // 
            this.CanShutdown = true;
            this.ServiceName = "DirectX DVR Capturing service";
            ((System.ComponentModel.ISupportInitialize)(this.eventLog)).EndInit();
        }
    }
}
