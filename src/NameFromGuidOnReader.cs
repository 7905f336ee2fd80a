namespace MelleZo
{
    /// <summary>
    /// Name of the file FCPControler is sending or fetching, or sent or fetched last.
    /// </summary>
    class NameFromGuidOnReader
    {
        /// <summary>
        /// From the reader's list, else from the library; empty before the first transfer.
        /// </summary>
        public static string currentOperationFileName()
        {
            string guid = FCPControler.getInstance().getCurrentGuid();
            InterialFile file = FCPControler.getInstance().getFileListResult().Find(f => f.getGuid() == guid)
                ?? FileManager.getInstance().getLocalList().Find(f => f.getGuid() == guid);
            return file == null ? "" : file.Name;
        }
    }
}
