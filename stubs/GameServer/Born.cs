// Stand-in game server (not the real one): reads born.txt, a new role's starting state, and the other settings files.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    public static class Born
    {
        private static List<string[]> s_lines;

        /// <summary>
        /// The lines of a settings file beside the server (born.txt, activities.txt, blackshop.txt) other than
        /// blanks and # comments, each split at its spaces and tabs, in the file's order.
        /// </summary>
        public static List<string[]> Lines(string file)
        {
            List<string[]> lines = new List<string[]>();
            foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, file)))
            {
                string trimmed = line.Trim();
                if (trimmed.Length > 0 && !trimmed.StartsWith("#"))
                {
                    lines.Add(trimmed.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
                }
            }
            return lines;
        }

        /// <summary>
        /// The values of each line of born.txt that starts with the key, in the file's order.
        /// </summary>
        public static List<string[]> Values(string key)
        {
            if (s_lines == null)
            {
                s_lines = Lines("born.txt");
            }
            List<string[]> found = new List<string[]>();
            foreach (string[] line in s_lines)
            {
                if (line[0] == key)
                {
                    string[] values = new string[line.Length - 1];
                    Array.Copy(line, 1, values, 0, values.Length);
                    found.Add(values);
                }
            }
            return found;
        }
    }
}
