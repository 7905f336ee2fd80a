using System.Collections.Generic;

namespace MelleZo
{
    /// <summary>
    /// The translation methods and their tables, read from the method files in Tables.
    /// </summary>
    class TranslationDicManager
    {
        private static TranslationDicManager instance;
        private List<TranslateMethod> methods = new List<TranslateMethod>();

        /// <summary>
        /// Translator of newly added files; init sets it to the first table of the first method.
        /// </summary>
        public static TranslatorID DefaultID = new TranslatorID();

        public static TranslationDicManager getInstance()
        {
            if (instance == null)
                instance = new TranslationDicManager();
            return instance;
        }

        public void init()
        {
            methods = new List<TranslateMethod>();
            ITranslatorMethodReader[] readers = {
                new MethodFileReader(PathManager.computerTable("brf.txt")),
                new MethodFileReader(PathManager.DuxburyTable("duxbury.txt"))
            };
            foreach (ITranslatorMethodReader reader in readers)
            {
                if (reader.check() && reader.read())
                    methods.Add(reader.getMethod());
            }
            if (methods.Count > 0)
                DefaultID = new TranslatorID((byte)methods[0].ID, (ushort)methods[0].getTables()[0].ID, 0);
        }

        public List<TranslateMethod> getMethods()
        {
            return methods;
        }

        /// <summary>
        /// The table of the ID's method and table number; null when there is none.
        /// </summary>
        public TranslateTable getTable(TranslatorID id)
        {
            TranslateMethod method = methods.Find(m => m.ID == id.Method);
            if (method == null)
                return null;
            return method.getTables().Find(t => t.ID == id.Table);
        }
    }
}
