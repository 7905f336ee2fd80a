namespace MelleZo
{
    /// <summary>
    /// Whether a file's GUID is in the reader's last file list, and that file's name there.
    /// </summary>
    class isGuidOnReader
    {
        private static isGuidOnReader instance;
        private string name;

        public static isGuidOnReader getInstance()
        {
            if (instance == null)
                instance = new isGuidOnReader();
            return instance;
        }

        public bool isGuid(InterialFile file)
        {
            InterialFile found = FCPControler.getInstance().getFileListResult().Find(f => f.getGuid() == file.getGuid());
            name = found == null ? null : found.Name;
            return found != null;
        }

        public string existingGuidName()
        {
            return name;
        }
    }
}
