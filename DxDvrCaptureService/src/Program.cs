/*
 * Loads log4net settings, then picks one task from the first command-line argument and runs it to
 * the end. Listing tasks go through CapturingProcessor's static methods, recording tasks build a
 * DxDvrCaptureService or CapturingProcessor, and both recording tasks take their cameras from
 * StreamDevices.Settings.
 */
namespace DxDvrCaptureService
{
    using System;
    using System.Collections.Generic;
    using System.ServiceProcess;

    using CaptureWorker;

    using log4net.Config;

    internal static class Program
    {
        /// <summary>
        /// No argument runs the Windows service. "console" records until Enter is pressed,
        /// "devices" and "formats N" list what the capture devices offer, and "codectest" records
        /// with every compressor on the first configured camera.
        /// </summary>
        private static void Main(string[] args)
        {
            // Reads the log4net section of the application's config file, so logging is set up
            // before any task runs.
            XmlConfigurator.Configure();

            // With no argument the empty string reaches the default case, as does any unrecognised
            // word.
            switch (args.Length > 0 ? args[0] : string.Empty)
            {
                case "console":
                    var service = new DxDvrCaptureService();
                    service.ConsoleStart(true, StreamDevices.Settings);
                    Console.WriteLine("Press Enter to stop.");
                    // Blocks the main thread until a line arrives; ConsoleStop then runs on the
                    // same service object.
                    Console.ReadLine();
                    service.ConsoleStop();
                    break;
                case "devices":
                    var devices = CapturingProcessor.GetListOfDevices();
                    Print("Video devices", devices.VideoDevices);
                    Print("Audio devices", devices.AudioDevices);
                    Print("Video compressors", devices.VideoCompressors);
                    Print("Audio compressors", devices.AudioCompressors);
                    break;
                case "formats":
                    // Needs a second, numeric argument: without one args[1] throws, and
                    // non-numeric text makes int.Parse throw a FormatException.
                    foreach (var format in CapturingProcessor.GetVideoStreamFormats(int.Parse(args[1])))
                    {
                        Console.WriteLine("{0}:{1}", format.Index, format.Name);
                    }

                    break;
                case "codectest":
                    // Throws when no camera is configured.
                    var camera = StreamDevices.Settings.Cameras[0];
                    var processor = new CapturingProcessor(
                        DxDvrCaptureService.CreateCameraConfig(camera, true), camera.FilePath, string.Empty);
                    // Video compressors are tested before audio ones, both runs taking the
                    // camera's CodecTestDurationSec.
                    processor.DoVideoCompressorsTest(camera.CodecTestDurationSec);
                    processor.DoAudioCompressorsTest(camera.CodecTestDurationSec);
                    break;
                default:
                    // Blocks until the service stops.
                    ServiceBase.Run(new DxDvrCaptureService());
                    break;
            }
        }

        /// <summary>
        /// Prints the title, then one indented "key: value" line per entry, e.g. "  0: name", in
        /// the dictionary's enumeration order.
        /// </summary>
        private static void Print(string title, Dictionary<int, string> entries)
        {
            Console.WriteLine(title + ":");
            foreach (var entry in entries)
            {
                Console.WriteLine("  {0}: {1}", entry.Key, entry.Value);
            }
        }
    }
}
