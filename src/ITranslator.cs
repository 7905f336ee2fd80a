/*
 * Declares a contract that turns text into bytes and translates whole files.
 */
namespace MelleZo
{
    interface ITranslator
    {
        bool translateFile(InterialFile file);
        byte[] translateText(string text);
        TranslatorID getTranslationID();
        void close();
    }
}
