using System;

namespace MelleZo
{
    /// <summary>
    /// Whether a name is in the reader's last file list, case aside.
    /// </summary>
    class isNameOnReader
    {
        private static isNameOnReader instance;

        public static isNameOnReader getInstance()
        {
            if (instance == null)
                instance = new isNameOnReader();
            return instance;
        }

        public bool isName(string name)
        {
            return FCPControler.getInstance().getFileListResult().Exists(f => String.Compare(f.Name, name, true) == 0);
        }
    }
}
