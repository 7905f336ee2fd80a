using System.Collections.Generic;

namespace MelleZo
{
    /// <summary>
    /// Removes the marked files of a column: 1 from the library, 2 from the reader.
    /// </summary>
    class RemoveFilesOperation
    {
        private static RemoveFilesOperation instance;

        public static RemoveFilesOperation getInstance()
        {
            if (instance == null)
                instance = new RemoveFilesOperation();
            return instance;
        }

        /// <summary>
        /// Works on a copy of the list, which the caller may clear at once.
        /// </summary>
        public void RemoveFiles(List<InterialFile> files, int column)
        {
            foreach (InterialFile file in new List<InterialFile>(files))
            {
                if (column == 1)
                    FileManager.getInstance().removeFile(file);
                else if (column == 2)
                    FCPControler.getInstance().deleteFile(file);
            }
            if (column == 2)
                FCPControler.getInstance().getFileList();
        }
    }
}
