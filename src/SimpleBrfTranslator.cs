/*
 * Turns a text file into a single-byte braille file, the reverse of the table used by
 * SimpleBrfBackTranslator. translateFile reads the internal file and lowercases ASCII letters. It
 * writes each letter's index in the 64-character table, with CR dropped, LF written as 255 and
 * form feed as the three bytes 255, 246, 255. The output is sized for the worst case first, then
 * trimmed to the bytes actually written and saved as the translated file. translateText hands
 * plain strings to a translator that the builder creates for the same TranslatorID.
 */
using System;
using System.IO;

namespace MelleZo
{
    class SimpleBrfTranslator : ITranslator
    {
        private TranslatorID translatorID;
        private const int bufferSize = 200;

        private String trans = " a1b'k2l@cif/msp\"e3h9o6r^djg>ntq,*5<-u8v.%[$+x!&;:4\\0z7(_?w]#y)=";


        public SimpleBrfTranslator(TranslatorID translatorID)
        {
            this.translatorID = translatorID;
        }
        public void close()
        { }

        public TranslatorID getTranslationID()
        {
            return translatorID;
        }

        private byte toLower(byte b)
        {
            if (b >= 65 && b <= 90)
                return (byte)(b + 32);
            return b;
        }

        /// <summary>
        /// Linear search for the character's index in trans. Characters not found give 0, the same
        /// value as a space.
        /// </summary>
        private byte translateByte(byte c)
        {
            if (c == 10)
                return 255;

            for (int i = 0; i < trans.Length; ++i)
                if (trans[i] == c)
                    return (byte)i;
            return 0;
        }

        /// <summary>
        /// Each form feed grows from one byte to three in the output, so this count sets the extra
        /// room to allocate.
        /// </summary>
        private long countPageChars(byte[] content)
        {
            long counter = 0;

            for (long i = 0; i < content.Length; ++i)
                if (content[i] == 12)
                    counter++;
            return counter;
        }

        public bool translateFile(InterialFile file)
        {
            if (!file.checkIfExist())
                return false;

            long wi = 0;

            try
            {
                File.Delete(PathManager.translatedFile(file.getGuid()));
            }
            catch (Exception)
            {
            }

            byte[] desktopDataFile = File.ReadAllBytes(PathManager.interialFile(file.getGuid()));

            long pageChars = countPageChars(desktopDataFile);
            // Worst case is the input length plus two extra bytes for each form feed. For example,
            // "Ab\r\n\f" is 5 bytes with one form feed, so 7 bytes are allocated.
            byte[] translated = new byte[desktopDataFile.Length + 2 * pageChars];

            for(long ri=0;ri<desktopDataFile.Length; ++ri)
            {
                // This check wraps the whole if/else below, so CR bytes are skipped entirely. With
                // "Ab\r\n\f" the output becomes 1, 3, 255, 255, 246, 255, which leaves wi at 6.
                if(desktopDataFile[ri]!=13)

                if (desktopDataFile[ri] == 12)
                    {
                        if(wi < translated.Length)
                        {
                            translated[wi] = 255;
                            wi++;
                        }
                        if (wi < translated.Length)
                        {
                            translated[wi] = 246;
                            wi++;
                        }
                        if (wi < translated.Length)
                        {
                            translated[wi] = 255;
                            wi++;
                        }
                    }
                    else
                    {
                        if (wi < translated.Length)
                        {
                            translated[wi] = translateByte(toLower(desktopDataFile[ri]));
                            wi++;
                        }
                    }
            }

            // Dropped CRs leave wi below the allocated length, so only the first wi bytes are
            // copied out.
            byte[] trimmed = new byte[wi];

            for (long ri = 0; ri < wi; ++ri)
                trimmed[ri] = translated[ri];


            try
            {
                File.Delete(PathManager.translatedFile(file.getGuid()));
            }
            catch (Exception)
            {
            }


            if(trimmed.Length > 0)
            File.WriteAllBytes(PathManager.translatedFile(file.getGuid()), trimmed);
            else
            {
                File.WriteAllBytes(PathManager.translatedFile(file.getGuid()), new byte[0]);
            }

            return true;
        }

        public byte[] translateText(string text)
        {
            ITranslator translator = TranslatorBuilder.getInstance().getTranslator(translatorID);
            byte[] braille = translator.translateText(text);
            translator.close();
            return braille;
        }

    }
}
