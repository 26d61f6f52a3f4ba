/*
 * Builds the single setup page for the plugin and handles its two editable entries. The
 * constructor takes the host form, config reader and language reader from the plugin.
 * CF_setupReadSettings then fills eight button slots of page 1, with a different layout in
 * advanced mode. SetDisplayName writes the new name to the language file, and the plugin's
 * LoadSettings reads it back once the dialog closes with OK. SetLogEvents stores the flag that
 * gates the plugin's WriteLog.
 */
using System;
using centrafuse.Plugins;

namespace CFDxDvrCapturePlugin
{
    public class Setup : CFSetup
    {
        private const string PluginName = "CFDxDvrCapture";
        private const string ConfigurationFile = "config.xml";
        private const string ConfigSection = "/APPCONFIG/";
        private const string LanguageSection = "/APPLANG/SETUP/";
        private static string PluginPath = "plugins\\" + PluginName + "\\";
        private static string PluginPathLanguages = PluginPath + "Languages\\";
        private static string LanguageControlSection = "/APPLANG/" + PluginName.ToUpper() + "/";


        /// <summary>
        /// The reader fields are assigned before CF_initSetup and the title update, because the
        /// title text is read through pluginLang.
        /// </summary>
        public Setup(ICFMain mForm, ConfigReader config, LanguageReader lang)
        {
            MainForm = mForm;
            pluginConfig = config;
            pluginLang = lang;

            base.CF_initSetup(1, 1);

            // Needed for any language settings in this file
            CF_updateText("TITLE", pluginLang.ReadField(LanguageSection + "TITLE"));
        }

        /// <summary>
        /// Fills slots from CFSetupButton.One onward, and counter moves on only after a slot's
        /// value is written, so a slot's handler, text and value share one index. Both modes fill
        /// eight slots. The advanced layout adds the log toggle in the fifth slot, the normal
        /// layout has only the display name, and any page other than 1 leaves the arrays untouched.
        /// </summary>
        public override void CF_setupReadSettings(int currentpage, bool advanced)
        {
            try
            {
                int counter = CFSetupButton.One;

                if (advanced)
                {
                    if (currentpage == 1)
                    {
                        // DisplayName
                        this.ButtonHandler[counter] = new CFSetupHandler(this.SetDisplayName);
                        this.ButtonText[counter] = pluginLang.ReadField("APPLANG/SETUP/DISPLAYNAME");
                        // The value shown is the plugin's own display name entry, the same field
                        // that SetDisplayName writes and LoadSettings reads.
                        this.ButtonValue[counter++] = pluginLang.ReadField("APPLANG/" + PluginName.ToUpper() + "/DISPLAYNAME");

                        // Blank
                        this.ButtonHandler[counter] = null;
                        this.ButtonText[counter] = "";
                        this.ButtonValue[counter++] = "";

                        // Blank
                        this.ButtonHandler[counter] = null;
                        this.ButtonText[counter] = "";
                        this.ButtonValue[counter++] = "";

                        // Blank
                        this.ButtonHandler[counter] = null;
                        this.ButtonText[counter] = "";
                        this.ButtonValue[counter++] = "";

                        // Log Plugin Events
                        this.ButtonHandler[counter] = new CFSetupHandler(this.SetLogEvents);
                        this.ButtonText[counter] = pluginLang.ReadField(LanguageSection + "LOGEVENTS");
                        // Shows the stored LOGEVENTS text. The plugin parses this text with
                        // bool.Parse, so logging only works when it holds true or false.
                        this.ButtonValue[counter++] = pluginConfig.ReadField(ConfigSection + "LOGEVENTS");

                        // Blank
                        this.ButtonHandler[counter] = null;
                        this.ButtonText[counter] = "";
                        this.ButtonValue[counter++] = "";

                        // Blank
                        this.ButtonHandler[counter] = null;
                        this.ButtonText[counter] = "";
                        this.ButtonValue[counter++] = "";

                        // Blank
                        this.ButtonHandler[counter] = null;
                        this.ButtonText[counter] = "";
                        this.ButtonValue[counter++] = "";
                        
                        
                    }

                }
                else
                {
                    if (currentpage == 1)
                    {

                        // DisplayName
                        this.ButtonHandler[counter] = new CFSetupHandler(this.SetDisplayName);
                        this.ButtonText[counter] = pluginLang.ReadField("APPLANG/SETUP/DISPLAYNAME");
                        this.ButtonValue[counter++] = pluginLang.ReadField("APPLANG/" + PluginName.ToUpper() + "/DISPLAYNAME");

                        // Blank
                        this.ButtonHandler[counter] = null;
                        this.ButtonText[counter] = "";
                        this.ButtonValue[counter++] = "";

                        // Blank
                        this.ButtonHandler[counter] = null;
                        this.ButtonText[counter] = "";
                        this.ButtonValue[counter++] = "";

                        // Blank
                        this.ButtonHandler[counter] = null;
                        this.ButtonText[counter] = "";
                        this.ButtonValue[counter++] = "";

                        // Blank
                        this.ButtonHandler[counter] = null;
                        this.ButtonText[counter] = "";
                        this.ButtonValue[counter++] = "";

                        // Blank
                        this.ButtonHandler[counter] = null;
                        this.ButtonText[counter] = "";
                        this.ButtonValue[counter++] = "";

                        // Blank
                        this.ButtonHandler[counter] = null;
                        this.ButtonText[counter] = "";
                        this.ButtonValue[counter++] = "";

                        // Blank
                        this.ButtonHandler[counter] = null;
                        this.ButtonText[counter] = "";
                        this.ButtonValue[counter++] = "";                    
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors while filling the slots are only logged, and slots filled before the
                // failure keep their new content.
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// value carries the index of the pressed slot, which is used both to prefill the dialog
        /// with the current text and to update that slot. On OK the name is written to the language
        /// file; on cancel nothing changes.
        /// </summary>
        private void SetDisplayName(ref Object value)
        {
            try
            {
                object selected;
                string selStr;
                string ret;
                if (CF_systemDisplayDialog(CF_Dialogs.TEXT_ENTRY,
                                            pluginLang.ReadField("/APPLANG/SETUP/DISPLAYNAME"),
                                            this.ButtonValue[(int)value],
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
                                            1) == System.Windows.Forms.DialogResult.OK)
                {
                    pluginLang.WriteField("/APPLANG/" + PluginName.ToUpper() + "/DISPLAYNAME", ret);
                    // Updating the slot lets the page show the new name without reading the
                    // language file again.
                    this.ButtonValue[(int)value] = ret;
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }


        /// <summary>
        /// Stores value as its ToString text under LOGEVENTS. The plugin's WriteLog reads this
        /// field on every call, so the change applies to the next logged event.
        /// </summary>
        private void SetLogEvents(ref Object value)
        {
            pluginConfig.WriteField(ConfigSection + "LOGEVENTS", value.ToString());
        }
    }
}
