namespace MelleZo
{
    /// <summary>
    /// Makes the translator of a TranslatorID: Method 1 BRF, Method 2 Duxbury, Method 3 a computer
    /// table (Table is its ComputerID). Null when the ID names no known table.
    /// </summary>
    class TranslatorBuilder
    {
        private static TranslatorBuilder instance;

        public static TranslatorBuilder getInstance()
        {
            if (instance == null)
                instance = new TranslatorBuilder();
            return instance;
        }

        public ITranslator getTranslator(TranslatorID id)
        {
            if (id.Method == 3)
                return getComputerTranslator(id.Table);
            TranslateTable table = TranslationDicManager.getInstance().getTable(id);
            if (table == null)
                return null;
            if (id.Method == 1)
                return new SimpleBrfTranslator(new TranslatorID(3, (ushort)table.ComputerID, 0));
            if (id.Method == 2)
                return new DBTranslator(id, table.File1T, table.File2T, table.File3T, table.ComputerID, table.Option);
            return null;
        }

        public ITranslator getComputerTranslator(int computerID)
        {
            return new ComputerTranslator(new TranslatorID(3, (ushort)computerID, 0));
        }
    }
}
