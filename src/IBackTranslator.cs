/*
 * Declares a contract that turns braille bytes back into text and translates whole files.
 */
using System;

namespace MelleZo
{
    interface IBackTranslator
    {
        bool translateFile(InterialFile file);
        String translateBraille(byte[] braille);
        TranslatorID getTranslationID();
        void close();
    }
}
