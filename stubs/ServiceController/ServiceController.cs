// Stand-in for System.ServiceProcess.ServiceController (Windows service manager) on Mono: a service
// started with "mono-service -l:<temp>/<service name, spaces as _>.lock" counts as Running while the
// pid in that lock file is alive.
using System;
using System.Diagnostics;
using System.IO;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }

    public class ServiceController : IDisposable
    {
        private readonly string serviceName;

        public ServiceController(string name)
        {
            serviceName = name;
        }

        /// <summary>
        /// The lock file mono-service writes when passed -l:, e.g. /tmp/DirectX_DVR_Capturing_service.lock.
        /// </summary>
        public static string LockFilePath(string name)
        {
            return Path.Combine(Path.GetTempPath(), name.Replace(' ', '_') + ".lock");
        }

        public ServiceControllerStatus Status
        {
            get
            {
                var path = LockFilePath(serviceName);
                int pid;
                if (!File.Exists(path) || !int.TryParse(File.ReadAllText(path).Trim(), out pid))
                    return ServiceControllerStatus.Stopped;
                try
                {
                    using (var process = Process.GetProcessById(pid))
                        return process.HasExited ? ServiceControllerStatus.Stopped : ServiceControllerStatus.Running;
                }
                catch (ArgumentException)
                {
                    return ServiceControllerStatus.Stopped;
                }
            }
        }

        /// <summary>Holds no handle between calls, so there is nothing to release.</summary>
        public void Dispose()
        {
        }
    }
}
