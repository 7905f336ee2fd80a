/*
 * Chooses the back translator for a TranslatorID by its Method. Method 3 goes straight to a
 * computer table, while 1 and 2 first need a table that TranslationDicManager knows. Each call
 * builds a new translator, and the callers shown close it after use.
 */
namespace MelleZo
{
    /// <summary>
    /// The mirror of TranslatorBuilder: the back translator of a TranslatorID, null when the ID
    /// names no known table.
    /// </summary>
    class BackTranslatorBuilder
    {
        private static BackTranslatorBuilder instance;

        public static BackTranslatorBuilder getInstance()
        {
            if (instance == null)
                instance = new BackTranslatorBuilder();
            return instance;
        }

        public IBackTranslator GetBackTranslator(TranslatorID id)
        {
            // Method 3 needs no dictionary entry; id.Table is taken as the computer table number
            // itself.
            if (id.Method == 3)
                return getBackComputerTranslator(id.Table);
            TranslateTable table = TranslationDicManager.getInstance().getTable(id);
            if (table == null)
                return null;
            // Method 1 is back-translated through the table's computer table, by way of a new
            // method 3 ID built from table.ComputerID.
            if (id.Method == 1)
                return new SimpleBrfBackTranslator(new TranslatorID(3, (ushort)table.ComputerID, 0));
            if (id.Method == 2)
                return new DBBackTranslator(id, table.File1B, table.File2B, table.File3B, table.ComputerID, table.Option);
            // Any other Method gives null, and FCPControler.readFileList then falls back to
            // computer table 1.
            return null;
        }

        public IBackTranslator getBackComputerTranslator(int computerID)
        {
            return new ComputerBackTranslator(new TranslatorID(3, (ushort)computerID, 0));
        }
    }
}
