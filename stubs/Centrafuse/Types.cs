// Stand-in for the Centrafuse plug-in SDK types (dialogs, actions, button states, host handles and
// the console answers that take the place of the front-end's dialogs).
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace centrafuse.Plugins
{
    public enum CF_Dialogs
    {
        OK,
        TEXT_ENTRY
    }

    public enum CF_Actions
    {
        LAUNCH
    }

    public enum CF_ButtonState
    {
        Click
    }

    /// <summary>
    /// The front-end's main window as handed to plug-ins and their setup.
    /// </summary>
    public interface ICFMain
    {
    }

    public class CFPluginParams
    {
        public string displayName = "";
    }

    public class CFPluginEvents
    {
        public event PowerModeChangedEventHandler powerModeChanged;
    }

    internal static class ConsoleDialog
    {
        /// <summary>
        /// Prints the text and reads the answer from the console: an empty line is OK, "cancel" or
        /// the end of input is Cancel. A text entry takes the line typed (empty keeps the value).
        /// </summary>
        public static DialogResult Show(CF_Dialogs dialog, string text, string value, out string result)
        {
            Console.WriteLine(dialog == CF_Dialogs.TEXT_ENTRY ? text + " [" + value + "]:" : text + " (Enter = OK)");
            var line = Console.In.ReadLine();
            result = string.IsNullOrEmpty(line) ? value : line;
            if (line == null || (dialog == CF_Dialogs.OK && line.Trim().ToLower() == "cancel"))
                return DialogResult.Cancel;
            return DialogResult.OK;
        }

        /// <summary>
        /// The full dialog's answer: the text typed stands as its value, text and object.
        /// </summary>
        public static DialogResult Show(CF_Dialogs dialog, string text, string value,
            out string resultValue, out string resultText, out object resultObject)
        {
            var ret = Show(dialog, text, value, out resultValue);
            resultText = resultValue;
            resultObject = resultValue;
            return ret;
        }
    }
}
