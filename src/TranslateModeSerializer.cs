using System;
using System.IO;

namespace MelleZo
{
    /// <summary>
    /// Saves the translate mode (method, table, tag and the "always ask" choice) as a header line
    /// and one value a line, as SettingLanguage does.
    /// </summary>
    class TranslateModeSerializer
    {
        private const string FormatHeader = "TranslateMode";
        private static TranslateModeSerializer instance;

        int method;
        int table;
        int tag;
        bool alwaysAsk;

        public static TranslateModeSerializer getInstance()
        {
            if (instance == null)
                instance = new TranslateModeSerializer();
            return instance;
        }

        public void Serialize(int method, int table, int tag, bool always)
        {
            try
            {
                using (var writer = new StreamWriter(PathManager.mainPath() + @"\TranslateMode.binary"))
                {
                    writer.WriteLine(FormatHeader);
                    writer.WriteLine(method);
                    writer.WriteLine(table);
                    writer.WriteLine(tag);
                    writer.WriteLine(always);
                }
            }
            catch { }
        }

        /// <summary>
        /// Throws when nothing usable was saved, so the caller asks for the mode.
        /// </summary>
        public void Deserialize()
        {
            using (var reader = new StreamReader(PathManager.mainPath() + @"\TranslateMode.binary"))
            {
                if (reader.ReadLine() != FormatHeader)
                    throw new InvalidDataException("No translate mode saved");
                method = Int32.Parse(reader.ReadLine());
                table = Int32.Parse(reader.ReadLine());
                tag = Int32.Parse(reader.ReadLine());
                alwaysAsk = Boolean.Parse(reader.ReadLine());
            }
        }

        public int getSaveMethod()
        {
            return method;
        }

        public int getSaveTable()
        {
            return table;
        }

        public int getSaveTag()
        {
            return tag;
        }

        public bool getAlwaysAsk()
        {
            return alwaysAsk;
        }
    }
}
