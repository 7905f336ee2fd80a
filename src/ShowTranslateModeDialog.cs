namespace MelleZo
{
    /// <summary>
    /// Whether the translate mode is asked before each file is added.
    /// </summary>
    class ShowTranslateModeDialog
    {
        private static ShowTranslateModeDialog instance;
        private bool always;

        public static ShowTranslateModeDialog getInstance()
        {
            if (instance == null)
                instance = new ShowTranslateModeDialog();
            return instance;
        }

        public void SetAlways(bool always)
        {
            this.always = always;
        }

        public bool GetAlways()
        {
            return always;
        }
    }
}
