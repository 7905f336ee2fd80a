using System.IO;
using System.Text;

namespace MelleZo
{
    /// <summary>
    /// Braille cells back to text by the computer table of ComputerTranslator; a cell past the
    /// table becomes a space.
    /// </summary>
    class ComputerBackTranslator : IBackTranslator
    {
        private TranslatorID translatorID;
        private string table;

        public ComputerBackTranslator(TranslatorID translatorID)
        {
            this.translatorID = translatorID;
            table = ComputerTranslator.readTable(translatorID.Table);
        }

        public void close()
        { }

        public TranslatorID getTranslationID()
        {
            return translatorID;
        }

        /// <summary>
        /// As SimpleBrfBackTranslator: 255,246,255 is a form feed, any other 255 is CR LF.
        /// </summary>
        public string translateBraille(byte[] braille)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < braille.Length; i++)
            {
                if (braille[i] == 255 && i + 2 < braille.Length && braille[i + 1] == 246 && braille[i + 2] == 255)
                {
                    text.Append('\f');
                    i += 2;
                }
                else if (braille[i] == 255)
                    text.Append("\r\n");
                else
                    text.Append(braille[i] < table.Length ? table[braille[i]] : ' ');
            }
            return text.ToString();
        }

        public bool translateFile(InterialFile file)
        {
            if (!file.checkIfTranslatedExist())
                return false;
            byte[] braille = File.ReadAllBytes(PathManager.translatedFile(file.getGuid()));
            File.WriteAllText(PathManager.interialFile(file.getGuid()), translateBraille(braille));
            return true;
        }
    }
}
