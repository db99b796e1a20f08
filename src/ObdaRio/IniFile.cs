using System;
using System.IO;

namespace ObdaRio
{
    /// <summary>
    /// Reads values from a Windows INI file ([Section], key=value).
    /// </summary>
    public class IniFile
    {
        private string _path;

        public IniFile(string INIPath)
        {
            _path = INIPath;
        }

        /// <summary>
        /// Returns the value of the key in the section, or "" when the file, the section or the key is absent.
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            if (!File.Exists(_path))
            {
                return "";
            }
            string currentSection = null;
            foreach (string rawLine in File.ReadAllLines(_path))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    currentSection = line.Substring(1, line.Length - 2).Trim();
                }
                else if (!line.StartsWith(";") && line.Contains("=") && string.Equals(currentSection, Section, StringComparison.OrdinalIgnoreCase))
                {
                    int index = line.IndexOf('=');
                    if (string.Equals(line.Substring(0, index).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                    {
                        return line.Substring(index + 1).Trim();
                    }
                }
            }
            return "";
        }
    }
}
