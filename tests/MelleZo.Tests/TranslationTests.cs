/*
 * Sends a text file through the builders' translator to braille and back, comparing the restored
 * text with the input, and also round-trips file names and checks that unknown IDs yield no
 * translator. roundTrip deletes the text file between the two passes so the back translator must
 * rebuild it from the braille.
 */
using System.IO;
using Xunit;

namespace MelleZo.Tests
{
    public class TranslationTests : TestEnvironment
    {
        /// <summary>
        /// Translates the library file with the builders, as FCPControler does before a send,
        /// then back after removing the text, as after a download.
        /// </summary>
        static string roundTrip(InterialFile file)
        {
            ITranslator translator = TranslatorBuilder.getInstance().getTranslator(file.getTranslatorID());
            Assert.True(translator.translateFile(file));
            translator.close();
            // Without this delete, the final read could return the untouched original and hide a
            // failed back translation.
            File.Delete(PathManager.interialFile(file.getGuid()));

            IBackTranslator back = BackTranslatorBuilder.getInstance().GetBackTranslator(file.getTranslatorID());
            Assert.True(back.translateFile(file));
            back.close();
            return File.ReadAllText(PathManager.interialFile(file.getGuid()));
        }

        [Fact]
        public void BrfFileAndCapitalisedNameGoToBrailleAndBack()
        {
            // DefaultID's number is 16777217, that is 1 shifted left 24 bits plus 1.
            Assert.Equal(1u << 24 | 1, TranslationDicManager.DefaultID.toNumber());
            string text = "first line\r\nsecond, line.\fnext page";
            InterialFile file = FileManager.getInstance().addNewFile(userFile("Book One.brf", text), TranslationDicManager.DefaultID, "");

            Assert.Equal(text, roundTrip(file));
            byte[] braille = File.ReadAllBytes(PathManager.translatedFile(file.getGuid()));
            // The range 24..27 takes the three bytes at offsets 24, 25 and 26.
            Assert.Equal(new byte[] { 255, 246, 255 }, braille[24..27]);

            ITranslator translator = TranslatorBuilder.getInstance().getTranslator(file.getTranslatorID());
            byte[] name = translator.translateText(file.Name);
            Assert.Equal(64 + 3, name[0]);
            IBackTranslator back = BackTranslatorBuilder.getInstance().GetBackTranslator(file.getTranslatorID());
            // The name comes back with its capitals and extension as given.
            Assert.Equal("Book One.brf", back.translateBraille(name));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void DuxburyFileGoesToBrailleAndBack(ushort table)
        {
            string text = "a line of text\r\nand another\r\n" + new string('a', 3300);
            InterialFile file = FileManager.getInstance().addNewFile(userFile("dux.txt", text), new TranslatorID(2, table, 0), "");

            Assert.Equal(text, roundTrip(file));
            // Expected 3327 bytes: 14 for the first line, 11 for the second, 3300 for the run of
            // a, and one byte per CRLF break.
            Assert.Equal(14 + 1 + 11 + 1 + 3300, File.ReadAllBytes(PathManager.translatedFile(file.getGuid())).Length);

            ITranslator translator = TranslatorBuilder.getInstance().getTranslator(file.getTranslatorID());
            IBackTranslator back = BackTranslatorBuilder.getInstance().GetBackTranslator(file.getTranslatorID());
            Assert.Equal("Dux.txt", back.translateBraille(translator.translateText("Dux.txt")));
        }

        [Fact]
        public void UnknownTableHasNoTranslator()
        {
            // Each builder returns null rather than throwing when no translator matches the ID.
            Assert.Null(TranslatorBuilder.getInstance().getTranslator(new TranslatorID(2, 9, 0)));
            Assert.Null(BackTranslatorBuilder.getInstance().GetBackTranslator(new TranslatorID(7, 1, 0)));
        }
    }
}
