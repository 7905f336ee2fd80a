using System.Collections.Generic;
using System.IO;

namespace MelleZo
{
    /// <summary>
    /// Text to braille cells, one character a cell, by the computer table Tables\cb\&lt;ComputerID&gt;.txt:
    /// one line whose n-th character is the text of cell n. A character missing from the table
    /// becomes cell 0, a space.
    /// </summary>
    class ComputerTranslator : ITranslator
    {
        private TranslatorID translatorID;
        private string table;

        public ComputerTranslator(TranslatorID translatorID)
        {
            this.translatorID = translatorID;
            table = readTable(translatorID.Table);
        }

        /// <summary>
        /// The line of Tables\cb\&lt;computerID&gt;.txt; empty when it cannot be read.
        /// </summary>
        public static string readTable(int computerID)
        {
            try
            {
                return File.ReadAllLines(PathManager.computerTable(computerID + ".txt"))[0];
            }
            catch
            {
                return "";
            }
        }

        public void close()
        { }

        public TranslatorID getTranslationID()
        {
            return translatorID;
        }

        /// <summary>
        /// As SimpleBrfTranslator: CR is dropped, LF becomes 255 and a form feed 255,246,255.
        /// </summary>
        public byte[] translateText(string text)
        {
            List<byte> cells = new List<byte>();
            foreach (char c in text)
            {
                if (c == '\n')
                    cells.Add(255);
                else if (c == '\f')
                    cells.AddRange(new byte[] { 255, 246, 255 });
                else if (c != '\r')
                    cells.Add((byte)System.Math.Max(table.IndexOf(c), 0));
            }
            return cells.ToArray();
        }

        public bool translateFile(InterialFile file)
        {
            if (!file.checkIfExist())
                return false;
            string text = File.ReadAllText(PathManager.interialFile(file.getGuid()));
            File.WriteAllBytes(PathManager.translatedFile(file.getGuid()), translateText(text));
            return true;
        }
    }
}
