using System;
using System.Collections.Generic;
using System.IO;

namespace TabletBrowser
{
    /// <summary>
    /// Reads and writes one INI file of "[Section]" lines and "Key=Value" lines. Sections and keys
    /// are matched without regard to case, as in Windows profile files.
    /// </summary>
    public class IniFile
    {
        private string mypath;

        public IniFile(string INIPath)
        {
            this.mypath = INIPath;
        }

        /// <summary>
        /// Creates the file when it is missing, adds the section or the key when absent and
        /// replaces the value of a key that is there. Every other line stays as it was.
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            List<string> lines = new List<string>();
            if (File.Exists(this.mypath))
            {
                lines.AddRange(File.ReadAllLines(this.mypath));
            }
            string entry = Key + "=" + Value;
            int insertAt;
            int keyLine = FindKey(lines, Section, Key, out insertAt);
            if (keyLine >= 0)
            {
                lines[keyLine] = entry;
            }
            else if (insertAt >= 0)
            {
                lines.Insert(insertAt, entry);
            }
            else
            {
                lines.Add("[" + Section + "]");
                lines.Add(entry);
            }
            File.WriteAllLines(this.mypath, lines);
        }

        /// <summary>
        /// Returns null when the file, the section or the key is missing.
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            if (!File.Exists(this.mypath))
            {
                return null;
            }
            List<string> lines = new List<string>(File.ReadAllLines(this.mypath));
            int insertAt;
            int keyLine = FindKey(lines, Section, Key, out insertAt);
            if (keyLine < 0)
            {
                return null;
            }
            return lines[keyLine].Substring(lines[keyLine].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Returns the index of the key's line in the section, or -1. insertAt is where a new key
        /// of that section goes, just after its last non-blank line, or -1 when the section is
        /// missing.
        /// </summary>
        private static int FindKey(List<string> lines, string Section, string Key, out int insertAt)
        {
            insertAt = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2), Section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                    {
                        insertAt = i + 1;
                    }
                }
                else if (inSection && line != "")
                {
                    insertAt = i + 1;
                    int equals = line.IndexOf('=');
                    if (equals > 0 && string.Equals(line.Substring(0, equals).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
    }
}
