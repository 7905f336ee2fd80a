/*
 * Turns a stored braille file back into text, one byte per cell, and writes the result to the
 * file's internal path. translateFile reads the whole translated file, maps each cell through a
 * 64-character table, and turns the 255 marker bytes into line breaks or form feeds. It fills a
 * small buffer and flushes it to the output stream each time it reaches bufferSize and at the end.
 * translateBraille instead hands the bytes to a translator that the builder creates for the same
 * TranslatorID.
 */
using System;
using System.IO;
using System.Windows;

namespace MelleZo
{
    class SimpleBrfBackTranslator : IBackTranslator
    {

        private TranslatorID translatorID;
        private const int bufferSize = 200;
        /// <summary>
        /// A cell value from 0 to 63 is used as an index, and the character at that index is its
        /// text form, so 1 gives 'a' and 2 gives '1'.
        /// </summary>
        private String trans = " a1b'k2l@cif/msp\"e3h9o6r^djg>ntq,*5<-u8v.%[$+x!&;:4\\0z7(_?w]#y)=";


        public SimpleBrfBackTranslator(TranslatorID translatorID)
        {
            this.translatorID = translatorID;
        }

        public void close()
        { }

        public TranslatorID getTranslationID()
        {
            return translatorID;
        }

        public String translateBraille(byte[] braille)
        {
            // Each call builds its own translator and closes it after use.
            IBackTranslator translator = BackTranslatorBuilder.getInstance().GetBackTranslator(translatorID);
            String text = translator.translateBraille(braille);
            translator.close();
            return text;
        }


        /// <summary>
        /// 246 gives a form feed (12), values below 64 give their table character, and anything
        /// else becomes a space (32).
        /// </summary>
        private byte translateByte(byte b)
        {
            if (b == 246)
                return 12;
            if (b < trans.Length)
                return (byte)trans[b];
            return 32;
        }

        public bool translateFile(InterialFile file)
        {
            if (!file.checkIfTranslatedExist())
                return false;

            // The old output is deleted before it is rewritten, and a failed delete is ignored.
            byte[] translatedContentFileOrg = File.ReadAllBytes(PathManager.translatedFile(file.getGuid()));
            try
            {
                File.Delete(PathManager.interialFile(file.getGuid()));
            }
            catch (Exception)
            {
            }

            // An empty source would leave the do loop reading index 0 of an empty array, so it is
            // turned into an empty output file here.
            if (translatedContentFileOrg.Length == 0)
            {
                File.Create(PathManager.interialFile(file.getGuid())).Close();
                return true;
            }

            FileStream fs2 = new FileStream(PathManager.interialFile(file.getGuid()), FileMode.Create);
            BinaryWriter bwi = new BinaryWriter(fs2);

            bool finish = false;
            long length = translatedContentFileOrg.Length;
            long source = 0;

            int bufferIndex = 0;
            // One step adds at most two bytes, and the buffer is flushed once it holds 200, so at
            // most 201 bytes are ever used. The five spare bytes cover that overshoot.
            byte[] buffer = new byte[bufferSize + 5];

            do
            {
                if (translatedContentFileOrg[source] == 255)
                {
                    bool ok = false;
                    // The sequence 255, 246, 255 marks a page break and is written as one byte,
                    // 12. A 255 without that pattern is written as CR LF.
                    if ((source + 2 < translatedContentFileOrg.Length) &&
                        (translatedContentFileOrg[source + 1] == 246) &&
                        (translatedContentFileOrg[source + 2] == 255))
                    {
                        buffer[bufferIndex] = 12;
                        bufferIndex++;
                        source += 3;
                        ok = true;
                    }
                    if (!ok)
                    {
                        buffer[bufferIndex] = 13;
                        bufferIndex++;
                        buffer[bufferIndex] = 10;
                        bufferIndex++;
                        source++;
                    }
                }
                else
                {
                    buffer[bufferIndex] = translateByte(translatedContentFileOrg[source]);
                    bufferIndex++;
                    source++;
                }

                // The last partial buffer is written when the source runs out, so no bytes are
                // left behind at the end.
                if (source >= length || bufferIndex >= bufferSize)
                {
                    bwi.Write(buffer, 0, bufferIndex);
                    bufferIndex = 0;
                }

                if (source >= length)
                    finish = true;

            } while (!finish);

            bwi.Close();
            fs2.Close();

            return true;
        }
    }
}
