/*
 * Tests for the front-end plug-in, using one plug-in instance per test. The constructor clears
 * every camera entry in the registry, initializes the plug-in and saves the config and language
 * fields the tests change; Dispose switches notifications back on and writes those fields back.
 * Run swaps the console for scripted input and a capture buffer, because the plug-in's dialogs
 * read their answers from the console and print to it. SetCamera writes the registry values the
 * plug-in reads for its error and stall checks.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using centrafuse.Plugins;
using CFDxDvrCapturePlugin;
using DxDvrCapture.Core;
using Xunit;

namespace DxDvrCapture.Tests.Plugin
{
    /// <summary>
    /// Runs under xvfb-run: the plug-in builds its skin's Forms controls. Its dialogs read their
    /// answers from Console.In.
    /// </summary>
    public class PluginTests : IDisposable
    {
        private readonly CFDxDvrCapture plugin = new CFDxDvrCapture();
        private readonly string logEvents;
        private readonly string displayName;

        public PluginTests()
        {
            // Every subkey is removed so that no camera left by an earlier test shows up in an
            // error list or a label.
            foreach (var name in RegistryHelper.RootKey.GetSubKeyNames())
                RegistryHelper.RootKey.DeleteSubKeyTree(name);
            // Empty input makes any dialog raised during initialization read end of input instead
            // of waiting.
            Run("", plugin.CF_pluginInit);
            // Kept so Dispose can restore the values that SetupWritesDisplayNameAndLogEvents and
            // WriteLogFollowsLogEvents overwrite.
            logEvents = plugin.pluginConfig.ReadField("/APPCONFIG/LOGEVENTS");
            displayName = plugin.pluginLang.ReadField("/APPLANG/CFDXDVRCAPTURE/DISPLAYNAME");
            NotificationHelper.ErrorCheckingInterval = 0;
        }

        public void Dispose()
        {
            // NotificationButtonsSwitchAndSaveNotifyOnError saves NotifyOnError as off, so it is
            // switched back on here for the tests that follow.
            Run("", () => plugin.CF_pluginCMLCommand("SETTINGSNOTIFON", new string[0], CF_ButtonState.Click, 0));
            plugin.pluginConfig.WriteField("/APPCONFIG/LOGEVENTS", logEvents);
            plugin.pluginLang.WriteField("/APPLANG/CFDXDVRCAPTURE/DISPLAYNAME", displayName);
            plugin.Dispose();
        }

        /// <summary>
        /// Runs the action with the given console answers and returns what it printed.
        /// </summary>
        private static string Run(string input, Action action)
        {
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            var output = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // The finally restores the console even when the action throws, and it also undoes
                // any Console.SetIn made inside the action.
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
            return output.ToString();
        }

        private static void SetCamera(int index, int isError, int startedSecondsAgo)
        {
            RegistryHelper.AddIntSubKey(index, "IsError", isError);
            RegistryHelper.AddStringSubKey(index, "LastErrorMessage", "no device");
            RegistryHelper.AddIntSubKey(index, "RecordingDuration", 300);
            // Local time minus startedSecondsAgo, written day first, so a stall check sees a start
            // that many seconds back.
            RegistryHelper.AddStringSubKey(index, "LastRecordingStart",
                DateTime.Now.AddSeconds(-startedSecondsAgo).ToString("d-MM-yyyy HH:mm:ss"));
        }

        private bool ButtonOn(string id)
        {
            return ((CheckBox)plugin.Controls.Find(id, false).Single()).Checked;
        }

        /// <summary>
        /// An error flag gives its message. A start 1000 s ago with a 300 s duration counts as
        /// hung, but 305 s ago does not, so the stall limit lies between the two.
        /// </summary>
        [Theory]
        [InlineData(1, 10, new[] { "Camera3: no device" })]
        [InlineData(0, 1000, new[] { "Camera3: Looks like recording hungs." })]
        [InlineData(0, 305, new string[0])]
        public void ErrorListReportsErrorsAndStalledRecordings(int isError, int startedSecondsAgo, string[] expected)
        {
            SetCamera(3, isError, startedSecondsAgo);

            Assert.Equal(expected, NotificationHelper.GetErrorList());
        }

        /// <summary>
        /// A console that, while the first alert waits for its answer, lets another timer tick run,
        /// as the front-end's message loop would, and notes how many alerts were open at once.
        /// Every answer is OK.
        /// </summary>
        private class TickingConsole : StringReader
        {
            private readonly Action tick;
            private int answers;
            private int open;
            public int MostOpen;

            public TickingConsole(Action tick) : base("")
            {
                this.tick = tick;
            }

            public override string ReadLine()
            {
                // open counts the alerts now waiting for an answer; MostOpen keeps the highest
                // count seen.
                MostOpen = Math.Max(MostOpen, ++open);
                // Only the first answer runs the nested tick; if that tick showed another alert,
                // it would call ReadLine again here while open is still 1, raising MostOpen to 2.
                if (answers++ == 0)
                    tick();
                open--;
                // An empty line is the OK answer.
                return "";
            }
        }

        [Fact]
        public void TimerTickShowsOneAlertAtATimeResetsOnOkAndRefreshesLabels()
        {
            SetCamera(0, 1, 10);
            // Timer_Tick is non-public, so it is found by reflection and invoked with a null
            // sender.
            var timerTick = typeof(CFDxDvrCapture).GetMethod("Timer_Tick", BindingFlags.Instance | BindingFlags.NonPublic);
            Action tick = () => timerTick.Invoke(plugin, new object[] { null, EventArgs.Empty });
            var console = new TickingConsole(tick);
            string output = Run("", () =>
            {
                // Set inside Run, so Run's finally puts the original console back afterwards.
                Console.SetIn(console);
                tick();
            });

            // The service alert may come first when no service runs.
            Assert.Equal(1, console.MostOpen);
            Assert.Contains("DxDvrCapture ERROR:\r\nCamera0: no device", output);
            Assert.False(CFDxDvrCapture.isErrorDlgShowed);
            // Answering OK clears IsError but leaves the last message in place.
            Assert.Equal(0, RegistryHelper.ReadIntSubKey(0, "IsError"));
            Assert.Equal("no device", RegistryHelper.ReadStringSubKey(0, "LastErrorMessage"));
            Assert.Equal("Camera 0 state: OK", plugin.CF_getText("LBLINFO3"));
            Assert.StartsWith("Camera 0 last record on: Today", plugin.CF_getText("LBLINFO2"));
            Assert.StartsWith("Service state: ", plugin.CF_getText("LBLINFO1"));
        }

        [Fact]
        public void NotificationButtonsSwitchAndSaveNotifyOnError()
        {
            var settingsType = typeof(CFDxDvrCapture).Assembly.GetType("CFDxDvrCapturePlugin.Properties.Settings");
            // The command name goes in lower case here and in upper case below, and both are
            // expected to work.
            Run("", () => plugin.CF_pluginCMLCommand("settingsnotifoff", new string[0], CF_ButtonState.Click, 0));

            Assert.False(ButtonOn("SETTINGSNOTIFON"));
            Assert.True(ButtonOn("SETTINGSNOTIFOFF"));
            // A new Settings instance reads the stored value, which shows the change was saved and
            // not only held in memory.
            Assert.False((bool)((ApplicationSettingsBase)Activator.CreateInstance(settingsType))["NotifyOnError"]);

            // With notifications off an error shows no alert and stays set.
            SetCamera(0, 1, 10);
            // Run returns what was printed, so an empty string means no alert was shown.
            Assert.Equal("", Run("", plugin.CheckForErrors));
            Assert.Equal(1, RegistryHelper.ReadIntSubKey(0, "IsError"));

            Run("", () => plugin.CF_pluginCMLCommand("SETTINGSNOTIFON", new string[0], CF_ButtonState.Click, 0));
            Assert.True(ButtonOn("SETTINGSNOTIFON"));
            Assert.False(ButtonOn("SETTINGSNOTIFOFF"));
            Assert.True((bool)((ApplicationSettingsBase)Activator.CreateInstance(settingsType))["NotifyOnError"]);
        }

        [Fact]
        public void SetupWritesDisplayNameAndLogEvents()
        {
            // Starting from False lets button 5's toggle show up as True afterwards.
            plugin.pluginConfig.WriteField("/APPCONFIG/LOGEVENTS", "False");
            var folder = CFPlugin.PluginFolder("CFDxDvrCapture");

            // Button 1 (display name) takes a typed name, button 5 toggles logging, Enter is OK.
            DialogResult result = DialogResult.None;
            Run("1\nCar DVR\n5\n\n", () => result = plugin.CF_pluginShowSetup());

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("Car DVR", plugin.CF_params.displayName);
            // Fresh readers on the plug-in's own files show that the values reached disk.
            Assert.Equal("Car DVR", new LanguageReader(Path.Combine(folder, "Languages", "English.xml")).ReadField("/APPLANG/CFDXDVRCAPTURE/DISPLAYNAME"));
            Assert.Equal("True", new ConfigReader(Path.Combine(folder, "config.xml")).ReadField("/APPCONFIG/LOGEVENTS"));
        }

        [Theory]
        [InlineData("True", true)]
        [InlineData("false", false)]
        [InlineData("yes", false)]
        public void WriteLogFollowsLogEvents(string logEventsValue, bool logged)
        {
            plugin.pluginConfig.WriteField("/APPCONFIG/LOGEVENTS", logEventsValue);
            // A new GUID per run keeps log lines from earlier runs from matching.
            var mark = Guid.NewGuid().ToString();

            plugin.CF_pluginCommand(mark, "a", "b");

            // The log path uses backslashes, which are turned into this platform's separator
            // before the file is read.
            var logFile = CFDxDvrCapture.LogFilePath.Replace('\\', Path.DirectorySeparatorChar);
            // Only "True" turns logging on here; "false" and "yes" both leave it off.
            Assert.Equal(logged, File.Exists(logFile) && File.ReadAllText(logFile).Contains("CF_pluginCommand: " + mark + " a, b"));
        }
    }
}
