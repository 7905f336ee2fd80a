/*
 * Declares a reader contract with boolean check and read steps and a TranslateMethod getter.
 */
namespace MelleZo
{
    interface ITranslatorMethodReader
    {
        bool check();
        bool read();
        TranslateMethod getMethod();
    }
}
