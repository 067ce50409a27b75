/*
 * Reads and writes a plain INI file: [Section] headers and key=value lines. Every call reads the
 * file afresh, so a value written by one IniFile is seen by the next; a missing file or key gives
 * the default.
 */
using System.Collections.Generic;
using System.IO;

namespace BlankApp.Common
{
    public class IniFile
    {
        private readonly string path;

        public IniFile(string path)
        {
            this.path = path;
        }

        public string GetString(string section, string key, string defaultValue)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, section, key);
            return index < 0 ? defaultValue : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        public int GetInt(string section, string key, int defaultValue)
        {
            return int.TryParse(GetString(section, key, null), out int value) ? value : defaultValue;
        }

        /// <summary>
        /// Replaces the key's line, or adds it at the end of its section, adding the section at the
        /// end of the file when it is missing.
        /// </summary>
        public void WriteString(string section, string key, string value)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, section, key);
            if (index >= 0)
            {
                lines[index] = key + "=" + value;
            }
            else
            {
                int start = lines.FindIndex(l => IsSection(l, section));
                if (start < 0)
                {
                    lines.Add("[" + section + "]");
                    start = lines.Count - 1;
                }
                int end = start + 1;
                while (end < lines.Count && !lines[end].TrimStart().StartsWith("["))
                {
                    end++;
                }
                lines.Insert(end, key + "=" + value);
            }
            File.WriteAllLines(path, lines);
        }

        private List<string> ReadLines()
        {
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
        }

        private static bool IsSection(string line, string section)
        {
            string text = line.Trim();
            return text.StartsWith("[") && text.EndsWith("]") && string.Equals(text.Substring(1, text.Length - 2).Trim(), section, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The line index of key inside section, or -1.
        /// </summary>
        private static int FindKey(List<string> lines, string section, string key)
        {
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string text = lines[i].Trim();
                if (text.StartsWith("["))
                {
                    inSection = IsSection(text, section);
                }
                else if (inSection && text.Contains('=') && string.Equals(text.Substring(0, text.IndexOf('=')).Trim(), key, System.StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
