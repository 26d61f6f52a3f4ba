using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceProcess;
using System.Configuration.Install;

namespace DxDvrCaptureService
{
    partial class DxDvrCaptureServiceInstaller
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.DynamicServiceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.DynamicServiceServiceInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // DynamicServiceProcessInstaller
            // 
            this.DynamicServiceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.DynamicServiceProcessInstaller.Password = null;
            this.DynamicServiceProcessInstaller.Username = null;
            this.DynamicServiceProcessInstaller.AfterInstall += new System.Configuration.Install.InstallEventHandler(this.DynamicServiceProcessInstaller_AfterInstall);
            // 
            // DynamicServiceServiceInstaller
            // 
            this.DynamicServiceServiceInstaller.Description = "Allows to capture video from UVC cameras using Console or Windows Service environ" +
    "ment. ";
            this.DynamicServiceServiceInstaller.DisplayName = "DxDvrCapture Service";
            this.DynamicServiceServiceInstaller.ServiceName = "DirectX DVR Capturing service";
            this.DynamicServiceServiceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // DxDvrCaptureServiceInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.DynamicServiceProcessInstaller,
            this.DynamicServiceServiceInstaller});

        }

        #endregion

        private ServiceProcessInstaller DynamicServiceProcessInstaller;
        private System.ServiceProcess.ServiceInstaller DynamicServiceServiceInstaller;
    }
}
