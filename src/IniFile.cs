using System.IO;

namespace import_sales_opp_excal
{
    // Reads an ini file as Windows does: names match in any case, values are trimmed.
    class IniFile
    {
        string path;

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        public string IniReadValue(string Section, string Key)
        {
            string section = null;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] pair = line.Split('=', 2);
                if (line.Trim().StartsWith("["))
                    section = line.Trim().Trim('[', ']').ToLower();
                else if (pair.Length == 2 && section == Section.ToLower() && pair[0].Trim().ToLower() == Key.ToLower())
                    return pair[1].Trim();
            }
            return "";
        }
    }
}
