/*
 * Stores the chosen interface language as a name, short code and culture code, and saves it to a
 * small text file in the application's main folder. GetLangList supplies the fixed choices,
 * ChangeAppLanguage writes the chosen one through Serialize, and GetDeserializeCulture reads it
 * back. GetDeserializeCulture returns null when the file is missing or unreadable, or lacks the
 * header line.
 */
using System.Collections.Generic;
using System.IO;

namespace MelleZo
{
    [System.Serializable]
    class SettingLanguage
    {
        /// <summary>
        /// Written as the first line and checked on read, so a file with any other first line is
        /// rejected rather than misread.
        /// </summary>
        private const string FormatHeader = "SettingLanguage";

        string name;
        string shortcutName;
        string countryCode;

        /// <summary>
        /// Joins name and short code with a space, e.g. "English EN".
        /// </summary>
        public string FullName => name + " " + shortcutName;
        public string Name => name;
        public string ShortcutName => shortcutName;
        public string CountryCode => countryCode;

        public static List<SettingLanguage> GetLangList()
        {
            return new List<SettingLanguage>
            {
                new SettingLanguage { name = "English", shortcutName = "EN", countryCode = "en-US" },
                new SettingLanguage { name = "Polish", shortcutName =  "PL", countryCode = "pl-PL" }
            };
        }

        public static void ChangeAppLanguage(string Name, string ShortcutName, string CountryCode)
        {
            Serialize(Name, ShortcutName, CountryCode);
        }

        static void Serialize(string Name, string ShortcutName, string CountryCode)
        {
            SettingLanguage s = new SettingLanguage { name = Name, shortcutName = ShortcutName, countryCode = CountryCode };
            // FileMode.Create replaces any earlier file, so only the latest choice is kept; the
            // line order below must match the reads in GetDeserializeCulture.
            var fileStream = new FileStream(PathManager.mainPath() + @"\Settings.binary", FileMode.Create, FileAccess.Write, FileShare.None);
            try
            {
                using (var writer = new StreamWriter(fileStream))
                {
                    writer.WriteLine(FormatHeader);
                    writer.WriteLine(s.name);
                    writer.WriteLine(s.shortcutName);
                    writer.WriteLine(s.countryCode);
                }
            }
            catch { }
        }

        public SettingLanguage GetDeserializeCulture()
        {
            try
            {
                var fileStream = new FileStream(PathManager.mainPath() + @"\Settings.binary", FileMode.Open, FileAccess.Read, FileShare.None);
                using (var reader = new StreamReader(fileStream))
                {
                    if (reader.ReadLine() != FormatHeader)
                        return null;
                    // Fields are read in the order Serialize wrote them; a file cut short leaves
                    // the missing fields null.
                    return new SettingLanguage { name = reader.ReadLine(), shortcutName = reader.ReadLine(), countryCode = reader.ReadLine() };
                }
            }
            catch { }
            return null;
        }
    }
}
