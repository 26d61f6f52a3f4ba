/*
 * Installs the program as an automatically started Windows service under the LocalSystem account.
 * The constructor builds the designer's process and service installers, then replaces the service
 * name, display name and description with trimmed appSettings values wherever those keys are
 * present, leaving the designer defaults for absent keys.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Configuration.Install;

namespace DxDvrCaptureService
{
    /// <summary>
    /// Utility class to enable creating installable windows services out of the box.
    /// </summary>
    [RunInstaller(true)]
    public partial class DxDvrCaptureServiceInstaller : System.Configuration.Install.Installer
    {
        public DxDvrCaptureServiceInstaller()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the installer objects this method
            // writes to and sets the defaults it overrides.
            LoadFromConfiguration();
        }

        /// <summary>
        /// Create dynamic service installer
        /// </summary>
        /// 
        private void LoadFromConfiguration()
        {
            // An empty or whitespace value is not skipped: it trims to an empty string and
            // replaces the default.
            if (System.Configuration.ConfigurationManager.AppSettings["ServiceInstall_ServiceName"] != null)
            {
                DynamicServiceServiceInstaller.ServiceName = System.Configuration.ConfigurationManager.AppSettings["ServiceInstall_ServiceName"].Trim();
            }

            if (System.Configuration.ConfigurationManager.AppSettings["ServiceInstall_ServiceDisplayName"] != null)
            {
                DynamicServiceServiceInstaller.DisplayName = System.Configuration.ConfigurationManager.AppSettings["ServiceInstall_ServiceDisplayName"].Trim();
            }

            if (System.Configuration.ConfigurationManager.AppSettings["ServiceInstall_ServiceDescription"] != null)
            {
                DynamicServiceServiceInstaller.Description = System.Configuration.ConfigurationManager.AppSettings["ServiceInstall_ServiceDescription"].Trim();
            }
        }

        private void DynamicServiceProcessInstaller_AfterInstall(object sender, InstallEventArgs e)
        {

        }
    }
}
