// Stand-in for the Centrafuse SDK's setup page (CFSetup, CFSetupButton, CFSetupHandler), shown on the
// console: it lists the page's buttons and presses the one whose number is typed.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace centrafuse.Plugins
{
    public delegate void CFSetupHandler(ref object value);

    public static class CFSetupButton
    {
        public const int One = 0;
    }

    public class CFSetup
    {
        public ICFMain MainForm;
        public ConfigReader pluginConfig;
        public LanguageReader pluginLang;
        public CFSetupHandler[] ButtonHandler = new CFSetupHandler[8];
        public string[] ButtonText = new string[8];
        public string[] ButtonValue = new string[8];
        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();
        private int advancedPages;

        public void CF_initSetup(int basicPages, int advancedPages)
        {
            this.advancedPages = advancedPages;
        }

        public void CF_updateText(string id, string text)
        {
            texts[id] = text;
        }

        public virtual void CF_setupReadSettings(int currentpage, bool advanced)
        {
        }

        public DialogResult CF_systemDisplayDialog(CF_Dialogs dialog, string text, string value, string param,
            out string resultValue, out string resultText, out object resultObject, object items,
            bool option1, bool option2, bool option3, bool option4, bool option5, bool option6, int option7)
        {
            return ConsoleDialog.Show(dialog, text, value, out resultValue, out resultText, out resultObject);
        }

        /// <summary>
        /// Shows page 1 (advanced when the setup has advanced pages). A button whose value is True or
        /// False hands the toggled value to its handler, any other the button's index. An empty line
        /// is OK, "cancel" or the end of input is Cancel.
        /// </summary>
        public DialogResult ShowDialog()
        {
            CF_setupReadSettings(1, advancedPages > 0);
            while (true)
            {
                string title;
                Console.WriteLine(texts.TryGetValue("TITLE", out title) ? title : "");
                for (int i = 0; i < ButtonText.Length; i++)
                    if (!string.IsNullOrEmpty(ButtonText[i]))
                        Console.WriteLine("{0}. {1}: {2}", i + 1, ButtonText[i], ButtonValue[i]);
                Console.WriteLine("Button number, Enter = OK, cancel = Cancel:");
                var line = Console.In.ReadLine();
                if (line == null || line.Trim().ToLower() == "cancel")
                    return DialogResult.Cancel;
                if (line.Trim() == "")
                    return DialogResult.OK;
                int number;
                if (!int.TryParse(line, out number) || number < 1 || number > ButtonHandler.Length || ButtonHandler[number - 1] == null)
                    continue;
                int index = number - 1;
                bool flag;
                object value = index;
                if (bool.TryParse(ButtonValue[index], out flag))
                    value = (!flag).ToString();
                ButtonHandler[index](ref value);
                if (bool.TryParse(ButtonValue[index], out flag))
                    ButtonValue[index] = value.ToString();
            }
        }

        public void Close()
        {
        }
    }
}
