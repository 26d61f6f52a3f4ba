// Stand-in for the Centrafuse SDK's CFPlugin base class: loads the plug-in's files from
// plugins/<name>/ beside the host and builds the skin's labels and buttons as child controls.
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace centrafuse.Plugins
{
    public class CFPlugin : UserControl
    {
        public ICFMain MainForm;
        public ConfigReader pluginConfig;
        public LanguageReader pluginLang;
        public CFPluginParams CF_params = new CFPluginParams();
        public CFPluginEvents CF_events = new CFPluginEvents();

        /// <summary>
        /// Folder of the plug-in's files: plugins/&lt;name&gt; under the host's folder.
        /// </summary>
        public static string PluginFolder(string pluginName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins", pluginName);
        }

        /// <summary>
        /// Loads config.xml and, when asked, Languages/English.xml.
        /// </summary>
        public void CF3_initPlugin(string pluginName, bool loadLanguage)
        {
            pluginConfig = new ConfigReader(Path.Combine(PluginFolder(pluginName), "config.xml"));
            if (loadLanguage)
                pluginLang = new LanguageReader(Path.Combine(PluginFolder(pluginName), "Languages", "English.xml"));
        }

        /// <summary>
        /// Creates a Label per LABEL and an on/off button per BUTTON of the skin's section; a click
        /// on a button goes to CF_pluginCMLCommand with the button's id.
        /// </summary>
        public void CF3_initSection(string sectionName)
        {
            var skin = new XmlDocument();
            skin.Load(Path.Combine(PluginFolder(sectionName), "Skins", "Default", "skin.xml"));
            foreach (XmlElement element in skin.SelectNodes("/SKIN/SECTION[@id='" + sectionName + "']/*"))
            {
                Control control;
                if (element.Name == "BUTTON")
                {
                    var id = element.GetAttribute("id");
                    control = new CheckBox { Appearance = Appearance.Button, AutoCheck = false };
                    control.Click += (sender, e) => CF_pluginCMLCommand(id, new string[0], CF_ButtonState.Click, 0);
                }
                else
                    control = new Label();
                control.Name = element.GetAttribute("id");
                control.Text = element.GetAttribute("text");
                var bounds = element.GetAttribute("bounds").Split(',');
                control.SetBounds(int.Parse(bounds[0]), int.Parse(bounds[1]), int.Parse(bounds[2]), int.Parse(bounds[3]));
                Controls.Add(control);
            }
        }

        public void CF_updateText(string id, string text)
        {
            foreach (Control control in Controls.Find(id, false))
                control.Text = text;
        }

        public string CF_getText(string id)
        {
            var controls = Controls.Find(id, false);
            return controls.Length > 0 ? controls[0].Text : "";
        }

        public void CF_setButtonOn(string id)
        {
            SetButton(id, true);
        }

        public void CF_setButtonOff(string id)
        {
            SetButton(id, false);
        }

        private void SetButton(string id, bool on)
        {
            foreach (var control in Controls.Find(id, false))
                ((CheckBox)control).Checked = on;
        }

        public DialogResult CF_systemDisplayDialog(CF_Dialogs dialog, string text)
        {
            string result;
            return ConsoleDialog.Show(dialog, text, null, out result);
        }

        /// <summary>
        /// The options after resultObject are the front-end's look of the dialog; the console
        /// ignores them.
        /// </summary>
        public DialogResult CF_systemDisplayDialog(CF_Dialogs dialog, string text, string value, string param,
            out string resultValue, out string resultText, out object resultObject, object items,
            bool option1, bool option2, bool option3, bool option4, bool option5, bool option6, int option7)
        {
            return ConsoleDialog.Show(dialog, text, value, out resultValue, out resultText, out resultObject);
        }

        /// <summary>
        /// The console host has no other sections to launch; it prints the command.
        /// </summary>
        public void CF_systemCommand(CF_Actions action, string param1, string param2)
        {
            Console.WriteLine("{0} {1} {2}", action, param1, param2);
        }

        public virtual void CF_pluginInit()
        {
        }

        public virtual void CF_localskinsetup()
        {
        }

        public virtual void CF_pluginClose()
        {
            Dispose();
        }

        public virtual void CF_pluginShow()
        {
            Visible = true;
        }

        public virtual void CF_pluginHide()
        {
            Visible = false;
        }

        public virtual DialogResult CF_pluginShowSetup()
        {
            return DialogResult.Cancel;
        }

        public virtual void CF_pluginPause()
        {
        }

        public virtual void CF_pluginResume()
        {
        }

        public virtual void CF_pluginCommand(string command, string param1, string param2)
        {
        }

        public virtual string CF_pluginData(string command, string param)
        {
            return "";
        }

        public virtual bool CF_pluginCMLCommand(string id, string[] strparams, CF_ButtonState state, int zone)
        {
            return false;
        }
    }
}
