// Stand-in for the Centrafuse SDK's XML readers (plug-in config and language files) and CFTools logging.
using System;
using System.IO;
using System.Xml;

namespace centrafuse.Plugins
{
    public class ConfigReader
    {
        private readonly string path;
        private readonly XmlDocument document = new XmlDocument();

        public ConfigReader(string path)
        {
            this.path = path;
            document.Load(path);
        }

        /// <summary>
        /// Text of the node the XPath selects, or "" when there is none.
        /// </summary>
        public string ReadField(string xpath)
        {
            var node = document.SelectSingleNode(xpath);
            return node == null ? "" : node.InnerText;
        }

        public void WriteField(string xpath, string value)
        {
            document.SelectSingleNode(xpath).InnerText = value;
            document.Save(path);
        }
    }

    public class LanguageReader : ConfigReader
    {
        public LanguageReader(string path) : base(path)
        {
        }
    }

    public static class CFTools
    {
        public static string AppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Centrafuse");

        public static void writeError(string message)
        {
            writeModuleLog("ERROR: " + message, Path.Combine(AppDataPath, "Centrafuse.log"));
        }

        public static void writeError(string message, string stackTrace)
        {
            writeError(message + Environment.NewLine + stackTrace);
        }

        public static void writeLog(string module, string message)
        {
            writeModuleLog(module + ": " + message, Path.Combine(AppDataPath, "Centrafuse.log"));
        }

        /// <summary>
        /// Appends a time-stamped line; Windows separators in the path are taken as this system's.
        /// </summary>
        public static void writeModuleLog(string message, string logFile)
        {
            logFile = logFile.Replace('\\', Path.DirectorySeparatorChar);
            Directory.CreateDirectory(Path.GetDirectoryName(logFile));
            File.AppendAllText(logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
        }
    }
}
