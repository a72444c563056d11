// Stand-in for the game's script host (ScriptHookVDotNet v2 API): a script's .ini settings, parsed
// by ini-parser-netstandard.
using System;
using System.ComponentModel;
using System.IO;
using IniParser;
using IniParser.Model;

namespace GTA
{
    public class ScriptSettings
    {
        private readonly IniData data;

        private ScriptSettings(IniData data)
        {
            this.data = data;
        }

        // The path comes as the host on Windows takes it, with backslashes; a missing file gives no values.
        public static ScriptSettings Load(string path)
        {
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            return new ScriptSettings(File.Exists(path) ? new FileIniDataParser().ReadFile(path) : new IniData());
        }

        public T GetValue<T>(string section, string name, T defaultValue)
        {
            string value = data.Sections[section]?[name];
            if (value == null)
            {
                return defaultValue;
            }
            try
            {
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value.Trim());
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }
}
