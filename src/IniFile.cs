using System.IO;
using Microsoft.Extensions.Configuration;

namespace import_sales_opp_excal
{
    // Reads an ini file: names match in any case, values are trimmed.
    class IniFile
    {
        IConfiguration config;

        public IniFile(string INIPath)
        {
            config = new ConfigurationBuilder().AddIniFile(Path.GetFullPath(INIPath)).Build();
        }

        public string IniReadValue(string Section, string Key)
        {
            return config[Section + ":" + Key] ?? "";
        }
    }
}
