/*
 * Runs the service executable as its own mono process in a fresh temporary folder, with a config
 * written beside the copied exe. The tests check what the service leaves on disk, in the registry
 * and in its exit code. StartConsole collects standard output through an event into a shared
 * buffer and keeps standard input open, so a test can send Enter or close the stream. The
 * installer test reads its names inside a separate AppDomain whose configuration file the test
 * writes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using DxDvrCapture.Core;
using DxDvrCaptureService;
using Xunit;

namespace DxDvrCapture.Tests.Service
{
    /// <summary>
    /// The service runs as its users run it, "mono DxDvrCaptureService.exe console", with a config
    /// written beside a copy of the exe; its other assemblies come from the test folder (MONO_PATH).
    /// Camera 1 is the capture-device stand-in's "USB Video Camera B".
    /// </summary>
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps runs from sharing recordings or config.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "dxdvr-service-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// CodeBase is a URI, so LocalPath turns it into a folder path.
        /// </summary>
        private static readonly string BinFolder = Path.GetDirectoryName(new Uri(typeof(StreamDevices).Assembly.CodeBase).LocalPath);

        public ServiceTests()
        {
            Directory.CreateDirectory(this.root);
            // With false, no exception is thrown when the key is missing; clearing it before and
            // after keeps registry values from other runs out of the checks.
            RegistryHelper.RootKey.DeleteSubKeyTree("Camera1", false);
        }

        public void Dispose()
        {
            RegistryHelper.RootKey.DeleteSubKeyTree("Camera1", false);
            Directory.Delete(this.root, true);
        }

        private string WriteConfig(string cameraAttributes)
        {
            // Named after the exe so that the configuration system loads it for the copied
            // service.
            var path = Path.Combine(this.root, "DxDvrCaptureService.exe.config");
            // cameraAttributes go onto the single camera entry; the relative Rec and Temp paths
            // resolve under the working folder, where the first test looks for them.
            File.WriteAllText(path,
                "<configuration><configSections><section name=\"StreamDevices\" type=\"DxDvrCaptureService.StreamDevices, DxDvrCaptureService\" />" +
                "</configSections><StreamDevices><Cameras><add videoDeviceIndex=\"1\" streamFormat=\"\" fileNamePattern=\"Rec_{0}.avi\" " +
                "fileNameDateFormat=\"HHmmss\" todayFolderNameFormat=\"ddMMyy\" recordingSizeLimitMb=\"100\" filePath=\"Rec\" " +
                "tempFilePath=\"Temp\" emergencyFolderPath=\"Rec/Emergency\" " + cameraAttributes + " /></Cameras></StreamDevices></configuration>");
            return path;
        }

        private readonly StringBuilder output = new StringBuilder();

        private Process StartConsole()
        {
            // The copy sits beside the config, and MONO_PATH then lets mono load the remaining
            // assemblies from the test folder.
            File.Copy(Path.Combine(BinFolder, "DxDvrCaptureService.exe"), Path.Combine(this.root, "DxDvrCaptureService.exe"));
            var info = new ProcessStartInfo("mono", "DxDvrCaptureService.exe console")
            {
                WorkingDirectory = this.root,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            info.EnvironmentVariables["MONO_PATH"] = BinFolder;
            var process = Process.Start(info);
            // Lines arrive on another thread once BeginOutputReadLine starts; the buffer is read
            // only after the process has exited.
            process.OutputDataReceived += (s, e) => this.output.AppendLine(e.Data);
            process.BeginOutputReadLine();
            return process;
        }

        [Fact]
        public void ConsoleStartRecordsAndEnterStopsAndMovesTheLastTempFile()
        {
            // Two-second files with subtitles on, so the 9 s run below leaves several recordings.
            this.WriteConfig("streamFormatIndex=\"0\" recordingDurationPerFileInSec=\"2\" writeSubtitle=\"true\"");
            // Read here first, as the plug-in does while the service runs in its own process.
            Assert.Empty(RegistryHelper.ReadStringSubKey(1, "RecordingPath"));
            using (var process = this.StartConsole())
            {
                Thread.Sleep(9000);
                // A blank line on standard input tells the console to stop.
                process.StandardInput.WriteLine();
                Assert.True(process.WaitForExit(30000));
                Assert.Equal(0, process.ExitCode);
            }

            var folder = Path.Combine(this.root, "Rec", DateTime.Now.ToString("ddMMyy"));
            // Recording names are expected to carry a Cam1_ prefix in front of the configured
            // Rec_{0}.avi pattern.
            var recordings = Directory.GetFiles(folder, "Cam1_Rec_*.avi");
            Assert.NotEmpty(recordings);
            // The second line of the last recording is expected to name the device and its 160x120
            // size.
            Assert.Contains("USB Video Camera B, 160x120", File.ReadLines(recordings.Last()).ElementAt(1));
            Assert.True(File.Exists(Path.ChangeExtension(recordings.First(), ".srt")));
            // An empty Temp folder shows that the last temporary file was moved into Rec when
            // recording stopped.
            Assert.Empty(Directory.GetFiles(Path.Combine(this.root, "Temp")));
            Assert.NotEmpty(RegistryHelper.ReadStringSubKey(1, "LastRecordingStart"));
            Assert.Equal("Rec", RegistryHelper.ReadStringSubKey(1, "RecordingPath"));
            Assert.Equal(2, RegistryHelper.ReadIntSubKey(1, "RecordingDuration"));
        }

        [Fact]
        public void ConsoleStartRefusesABadConfigWithExitCode10()
        {
            // A baud rate of 0 fails validation, and exit code 10 is expected for the refused
            // config.
            this.WriteConfig("recordingDurationPerFileInSec=\"2\" gpsDevicePortBaudRate=\"0\"");
            using (var process = this.StartConsole())
            {
                // Closing input leaves nothing that could keep the console waiting for Enter.
                process.StandardInput.Close();
                Assert.True(process.WaitForExit(30000));
                Assert.Equal(10, process.ExitCode);
            }

            // The console branch shows the error itself; a service start would only rethrow it.
            Assert.Contains("GpsDevicePortBaudRate must be greater than 0.", this.output.ToString());

            // No Temp folder means the config was refused before any folder was created.
            Assert.False(Directory.Exists(Path.Combine(this.root, "Temp")));
        }

        [Fact]
        public void InstallerTakesItsNamesFromAppSettings()
        {
            var config = Path.Combine(this.root, "installer.config");
            File.WriteAllText(config,
                "<configuration><appSettings><add key=\"ServiceInstall_ServiceName\" value=\" Cam service \" />" +
                "<add key=\"ServiceInstall_ServiceDisplayName\" value=\"Cam display\" /></appSettings></configuration>");
            // The new domain reads the written file as its configuration, so the installer sees
            // these appSettings; ApplicationBase lets it load the service assembly.
            var domain = AppDomain.CreateDomain("installer", null, new AppDomainSetup { ApplicationBase = BinFolder, ConfigurationFile = config });
            try
            {
                // DoCallBack runs the static method inside the other domain, and the result comes
                // back through SetData and GetData because the two domains share no statics.
                domain.DoCallBack(ReadInstallerNames);
                // The padded service name is expected to come back trimmed.
                Assert.Equal("Cam service|Cam display", domain.GetData("names"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void ReadInstallerNames()
        {
            // Single expects exactly one ServiceInstaller among the installer's Installers.
            var service = new DxDvrCaptureServiceInstaller().Installers.OfType<ServiceInstaller>().Single();
            AppDomain.CurrentDomain.SetData("names", service.ServiceName + "|" + service.DisplayName);
        }
    }
}
