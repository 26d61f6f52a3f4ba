/*
 * Runs a Centrafuse plugin that watches a capture service and its error list on a timer and shows
 * the results on the plugin screen. CF_pluginInit sets up the plugin, skin and settings, then
 * starts a Windows Forms timer. Each tick calls CheckForService, CheckForErrors and UpdateInfo in
 * that order. The two check methods share the static isErrorDlgShowed flag so that only one alert
 * dialog is open at a time, and both do nothing while the NotifyOnError setting is off. Two skin
 * buttons toggle that setting through CF_pluginCMLCommand, and LoadSettings keeps their lit state
 * and the display name in step with the stored values.
 */
using System;
using centrafuse.Plugins;
using System.Windows.Forms;
using System.Threading;
using System.Drawing.Imaging;
using Microsoft.Win32;
using System.Linq;
using System.Diagnostics;
using DxDvrCapture.Core;
using System.Globalization;

namespace CFDxDvrCapturePlugin
{
    public class CFDxDvrCapture : CFPlugin
    {

        #region Private Variables
        private const string PluginName = "CFDxDvrCapture";
        private const string PluginPath = "plugins\\" + PluginName + "\\";
        private const string PluginPathSkins = PluginPath + "Skins\\";
        private const string PluginPathLanguages = PluginPath + "Languages\\";
        private const string PluginPathIcons = PluginPath + "Icons\\";
        private const string ConfigurationFile = "config.xml";
        private const string LogFile = PluginName + ".log";
        /// <summary>
        /// Full path of the log file under the host's application data folder; WriteLog appends to
        /// it only when LOGEVENTS is enabled in the plugin config.
        /// </summary>
        public static string LogFilePath = String.Concat(CFTools.AppDataPath, "\\Plugins\\" + CFDxDvrCapture.PluginName + "\\" + CFDxDvrCapture.LogFile);

        // Configuration elements
        private const int ImageFolderIndex = 0;
        private const int ImageEmptyIndex = 1;

        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so the checks and dialogs it drives
        /// run in turn with the other form events rather than in parallel with them.
        /// </summary>
        private System.Windows.Forms.Timer Timer;
        /// <summary>
        /// Error check period in milliseconds, derived in CF_pluginInit from the seconds setting.
        /// </summary>
        private int ErrorCheckingInterval = 0;
        #endregion

        #region Static Variables
        /// <summary>
        /// Static, so it is shared by every instance. It is true while an alert from
        /// CheckForService or CheckForErrors is pending, which keeps the other check from opening a
        /// second dialog.
        /// </summary>
        public static bool isErrorDlgShowed = false;
        #endregion

        public CFDxDvrCapture()
        {
        }

        
        public override void CF_pluginInit()
        {
            try
            {
                // Cleared on each init so that a flag left set by an earlier run does not block
                // alerts.
                CFDxDvrCapture.isErrorDlgShowed = false;

                // Write new entry to log file
                WriteLog("startup");
                WriteLog("CF_pluginInit");

                // Initialize plugin and configuration
                base.CF3_initPlugin(PluginName, true);

                // Load our skin setup
                CF_localskinsetup();

                // Load settings
                LoadSettings();

                // Set up an event handler for if windows goes to sleep or is woken up
                CF_events.powerModeChanged += new PowerModeChangedEventHandler(CFDxDvrCapture_CF_Event_powerModeChanged);

                // Set up an event handler for user input
                this.KeyDown += new KeyEventHandler(CFDxDvrCapture_KeyDown);

                // Get error checking interval in milliseconds
                ErrorCheckingInterval = Properties.Settings.Default.ErrorCheckIntervalSec <= 0 ? 5000 : Properties.Settings.Default.ErrorCheckIntervalSec * 1000;
                
                // Update checking interval, used by GetErrorList method, it does not process data due it's checking interval
                NotificationHelper.ErrorCheckingInterval = ErrorCheckingInterval / 1000;

                // Example: a setting of 60 gives 60000 ms for the timer and 60 for
                // NotificationHelper. Zero or a negative value falls back to 5000 ms and 5.
                Timer = new System.Windows.Forms.Timer();
                Timer.Interval = ErrorCheckingInterval;
                Timer.Enabled = true;
                Timer.Tick += Timer_Tick;

            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.ToString());
            }
        }

        /// <summary>
        /// Runs the service check, then the error list check, then refreshes the info labels so
        /// they reflect the state after any alert.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {

            CheckForService();
            CheckForErrors();

            UpdateInfo();

        }

        /// <summary>
        /// Refreshes the three info labels from the service state and from the camera 0 registry
        /// values. The last-recording label is only rewritten when the stored timestamp parses
        /// exactly as d-MM-yyyy HH:mm:ss in the invariant culture; otherwise it keeps its previous
        /// text.
        /// </summary>
        private void UpdateInfo()
        {
            CF_updateText("LBLINFO1", string.Format("Service state: {0}", NotificationHelper.IsServiceRunning(Properties.Settings.Default.ServiceNameToMonitor) ? "running" : "stopped"));

            var lastTimestamp = RegistryHelper.ReadStringSubKey(0, "LastRecordingStart");

            DateTime dt;
            // A timestamp from the current day shows as Today plus the time. Any other day shows
            // its day and two-digit month in d-MM form, plus the time.
            if (DateTime.TryParseExact(lastTimestamp, "d-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                CF_updateText("LBLINFO2", string.Format("Camera 0 last record on: {0} {1}", dt.Date == DateTime.Now.Date ? "Today" : dt.ToString("d-MM"), dt.ToString("HH:mm:ss")));

            // Any IsError value above zero shows as ERROR; zero or a negative value shows OK.
            CF_updateText("LBLINFO3", string.Format("Camera 0 state: {0}", RegistryHelper.ReadIntSubKey(0, "IsError") > 0 ? "ERROR" : "OK"));

        }

        /// <summary>
        /// Shows one OK alert when the monitored service is not running. It does so only when
        /// notifications and the CheckServiceState setting are both on and no other alert is
        /// pending.
        /// </summary>
        public void CheckForService()
        {
            try
            {
                if (Properties.Settings.Default.NotifyOnError )
                {
                    if ( !NotificationHelper.IsServiceRunning(Properties.Settings.Default.ServiceNameToMonitor) && Properties.Settings.Default.CheckServiceState && !CFDxDvrCapture.isErrorDlgShowed)
                    {
                        var errorMsg = $"DxDvrCapture service is not running!";

                        // The flag is set before the dialog call so it already blocks
                        // CheckForErrors while the dialog is up; it is cleared again only when the
                        // dialog returns OK.
                        CFDxDvrCapture.isErrorDlgShowed = true;
                                
                        if (CF_systemDisplayDialog(CF_Dialogs.OK, errorMsg) == DialogResult.OK)
                        {
                            CFDxDvrCapture.isErrorDlgShowed = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.ToString());
                CFTools.writeError(ex.StackTrace);
            }
            
        }

        /// <summary>
        /// Pulls the pending errors from NotificationHelper. When the list is non-empty and no
        /// alert is pending, shows all entries under one heading, each on its own line.
        /// </summary>
        public void CheckForErrors()
        {
            try
            {
                if (Properties.Settings.Default.NotifyOnError)
                {

                    var errors = NotificationHelper.GetErrorList();


                    if (errors.Count>0 && !CFDxDvrCapture.isErrorDlgShowed)
                    {
                        CFDxDvrCapture.isErrorDlgShowed = true;

                        string msg = "DxDvrCapture ERROR:\r\n";
                        // Example: errors A and B produce the heading line, then A, then B,
                        // separated by CR LF.
                        var errorMsg = msg + String.Join("\r\n",errors.ToArray());
                                
                        if (CF_systemDisplayDialog(CF_Dialogs.OK, errorMsg) == DialogResult.OK)
                        {
                            CFDxDvrCapture.isErrorDlgShowed = false;
                            errors.Clear();  

                            NotificationHelper.ResetErrors();  // due dialog will reset error list we should reset it too at time when dialog is up
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.ToString());
                CFTools.writeError(ex.StackTrace);
            }

        }


        public override void CF_localskinsetup()
        {
            WriteLog("CF_localskinsetup");
            base.CF3_initSection(PluginName);
        }

        public override void CF_pluginClose()
        {
            // Disposing stops further ticks, and removing the power handler stops the host event
            // from calling into the closed plugin.
            Timer?.Dispose();
            CF_events.powerModeChanged -= CFDxDvrCapture_CF_Event_powerModeChanged;

            base.CF_pluginClose();

        }

        public override void CF_pluginShow()
        {

            base.CF_pluginShow();

        }

        public override void CF_pluginHide()
        {

            base.CF_pluginHide();

        }
        
        /// <summary>
        /// Opens the setup dialog and, on OK, reloads settings so that a display name edited in
        /// Setup takes effect. If anything throws, Cancel is returned.
        /// </summary>
        public override DialogResult CF_pluginShowSetup()
        {
            WriteLog("CF_pluginShowSetup");
            DialogResult ret = DialogResult.Cancel;
            try
            {
                Setup s = new Setup(this.MainForm, this.pluginConfig, this.pluginLang);
                ret= s.ShowDialog();
                if (ret == DialogResult.OK)
                {
                    LoadSettings();
                }
                s.Close();
                s = null;
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.ToString());
                CFTools.writeError(ex.StackTrace);
            }

            return ret; 
        }

        public override void CF_pluginPause()
        {
            WriteLog("CF_pluginPause");
        }

        public override void CF_pluginResume()
        {
            WriteLog("CF_pluginResume");
        }

        public override void CF_pluginCommand(string command, string param1, string param2)
        {
            WriteLog("CF_pluginCommand: " + command + " " + param1 + ", " + param2);
        }

        public override string CF_pluginData(string command, string param)
        {
            WriteLog("CF_pluginData: " + command + " " + param);
            string ret = "";
            return ret;
        }

        /// <summary>
        /// Command ids are upper-cased before matching, so the match ignores case; the method
        /// returns true only for the two notification toggles.
        /// </summary>
        public override bool CF_pluginCMLCommand(string id, string[] strparams, CF_ButtonState state, int zone)
        {
            WriteLog("CF_pluginCMLCommand: " + id);
            switch (id.ToUpper())
            {
                case "SETTINGSNOTIFON":
                    SETTINGS_NOTIF_ON_Click();
                    return true;
                case "SETTINGSNOTIFOFF":
                    SETTINGS_NOTIF_OFF_Click();
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Re-reads the display name from the language file, lights exactly one of the two
        /// notification buttons to match NotifyOnError, and refreshes the info labels.
        /// </summary>
        private void LoadSettings()
        {
            CF_params.displayName = pluginLang.ReadField("/APPLANG/" + PluginName.ToUpper() + "/" + "DISPLAYNAME");
            CFTools.writeLog(CFDxDvrCapture.PluginName.ToUpper(), "New display name = " + CF_params.displayName);

            if (Properties.Settings.Default.NotifyOnError)
            {
                CF_setButtonOn("SETTINGSNOTIFON");
                CF_setButtonOff("SETTINGSNOTIFOFF");
            }
            else
            {
                CF_setButtonOff("SETTINGSNOTIFON");
                CF_setButtonOn("SETTINGSNOTIFOFF");
            }

            UpdateInfo();
        }

        /// <summary>
        /// Logs only when the LOGEVENTS config field parses as boolean true. If the field is
        /// missing or not a boolean, bool.Parse throws, the empty catch swallows the exception, and
        /// the caller never sees a logging failure.
        /// </summary>
        private void WriteLog(string msg)
        {
            try
            {
                if (bool.Parse(pluginConfig.ReadField("/APPCONFIG/LOGEVENTS")))
                    CFTools.writeModuleLog(msg, CFDxDvrCapture.LogFilePath);
            }
            catch { }

        }

        /// <summary>
        /// Turns notifications on. The buttons and the setting change only if they were off, and
        /// Save then persists the user-scoped value. The checks read NotifyOnError on every tick,
        /// so the change applies from the next tick.
        /// </summary>
        private void SETTINGS_NOTIF_ON_Click()
        {
            WriteLog("SETTINGS_NOTIF_ON clicked.");
            try
            {
                if (!Properties.Settings.Default.NotifyOnError)
                {
                    CF_setButtonOff("SETTINGSNOTIFOFF");
                    CF_setButtonOn("SETTINGSNOTIFON");
                    Properties.Settings.Default.NotifyOnError = true;
                }
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.ToString());
                CFTools.writeError(ex.StackTrace);
            }
        }

        /// <summary>
        /// Mirror of the on handler: it lights the off button, clears NotifyOnError and saves, so
        /// the following timer ticks skip both checks.
        /// </summary>
        private void SETTINGS_NOTIF_OFF_Click()
        {
            WriteLog("SETTINGS_NOTIF_OFF clicked.");
            try
            {
                if (Properties.Settings.Default.NotifyOnError)
                {
                    CF_setButtonOn("SETTINGSNOTIFOFF");
                    CF_setButtonOff("SETTINGSNOTIFON");
                    Properties.Settings.Default.NotifyOnError = false;
                }
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.ToString());
                CFTools.writeError(ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies the host's current media title into LBLTEXT.
        /// </summary>
        private void BTN3_Click()
        {
            WriteLog("BTN3 clicked.");
            try
            {
                string title = "";
                title = CF_getText("Centrafuse.CurrentMedia.Title");
                CF_updateText("LBLTEXT", title);
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.ToString());
                CFTools.writeError(ex.StackTrace);
            }
        }


        private void BTN4_Click()
        {
            WriteLog("BTN4 clicked.");
            try
            {
                CF_systemDisplayDialog(CF_Dialogs.OK, "This is an OK box");
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.ToString());
                CFTools.writeError(ex.StackTrace);
            }
        }

        /// <summary>
        /// Asks the host to launch Status Info with the AUTOHIDE option.
        /// </summary>
        private void BTN5_Click(object sender, MouseEventArgs e)
        {
            WriteLog("BTN5 clicked.");
            try
            {
                CF_systemCommand(CF_Actions.LAUNCH, "Status Info", "AUTOHIDE");
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.ToString());
                CFTools.writeError(ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows a text-entry prompt using the ENTERTEXT language string and, on OK, writes the
        /// entered text to LBLTEXT.
        /// </summary>
        private void BTN6_Click(object sender, MouseEventArgs e)
        {
            WriteLog("BTN6 clicked.");
            try
            {
                object selected=null;
                string selStr = null;
                string ret;
                if (CF_systemDisplayDialog(CF_Dialogs.TEXT_ENTRY,
                                            pluginLang.ReadField("/APPLANG/" + PluginName.ToUpper() + "/" + "ENTERTEXT"),
                                            "",
                                            null,
                                            out ret,
                                            out selStr,
                                            out selected,
                                            null,
                                            true,
                                            true,
                                            true,
                                            true,
                                            false,
                                            false,
                                            1) == DialogResult.OK)
                {
                    CF_updateText("LBLTEXT", ret);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.ToString());
                CFTools.writeError(ex.StackTrace);
            }
        }

        #region Events

        private void CFDxDvrCapture_CF_Event_powerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
        }

        private void CFDxDvrCapture_KeyDown(object sender, KeyEventArgs e)
        {
            // Marks every key as handled, including keys the branches below do not act on.
            e.Handled = true;

            if (e.KeyCode == Keys.Left)
            {
            }
            else if (e.KeyCode == Keys.Right)
            {
            }
        }
        #endregion

    }
}
