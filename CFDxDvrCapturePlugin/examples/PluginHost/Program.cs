using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using centrafuse.Plugins;
using CFDxDvrCapturePlugin;

namespace PluginHost
{
    /// <summary>
    /// Console input read on its own thread, so the message loop can poll for commands while the
    /// plug-in's dialogs, reading Console.In, wait for the next line.
    /// </summary>
    internal class LineQueue : TextReader
    {
        private readonly BlockingCollection<string> lines = new BlockingCollection<string>();

        public LineQueue(TextReader input)
        {
            new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
        }

        public bool Ended
        {
            get { return lines.IsCompleted; }
        }

        public bool TryReadLine(out string line, int millisecondsTimeout)
        {
            return lines.TryTake(out line, millisecondsTimeout);
        }

        public override string ReadLine()
        {
            string line;
            return lines.TryTake(out line, Timeout.Infinite) ? line : null;
        }
    }

    /// <summary>
    /// Example host: shows the plug-in in a window, pumps its messages so its timer ticks, prints the
    /// labels and buttons when they change, and runs typed commands: a button id, setup or quit.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            var input = new LineQueue(Console.In);
            Console.SetIn(input);

            var plugin = new CFDxDvrCapture { Dock = DockStyle.Fill };
            var form = new Form { Text = "CFDxDvrCapture", Width = 440, Height = 200 };
            form.Controls.Add(plugin);
            form.Show();
            plugin.CF_pluginInit();
            Console.WriteLine("Commands: SETTINGSNOTIFON, SETTINGSNOTIFOFF, setup, quit");

            var shown = "";
            while (true)
            {
                Application.DoEvents();
                var state = string.Join(Environment.NewLine, plugin.Controls.Cast<Control>().Select(c =>
                    c.Name + ": " + (c is CheckBox ? (((CheckBox)c).Checked ? "on" : "off") : c.Text)))
                    + Environment.NewLine + "Display name: " + plugin.CF_params.displayName;
                if (state != shown)
                    Console.WriteLine(shown = state);

                string command;
                if (!input.TryReadLine(out command, 50))
                {
                    if (input.Ended)
                        break;
                    continue;
                }
                command = command.Trim();
                if (command == "quit")
                    break;
                if (command == "setup")
                    Console.WriteLine("Setup: " + plugin.CF_pluginShowSetup());
                else if (command != "" && !plugin.CF_pluginCMLCommand(command, new string[0], CF_ButtonState.Click, 0))
                    Console.WriteLine("Unknown command: " + command);
            }
            plugin.CF_pluginClose();
            form.Close();
        }
    }
}
