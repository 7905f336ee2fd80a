using System;
using System.Collections.Generic;
using System.IO;

namespace MelleZo
{
    /// <summary>
    /// Carries out the answer to FileExist for a file added to the library: 1 replaces the library
    /// file of that name, 2 adds it under the first free name "name (n).ext", 3 skips it.
    /// </summary>
    class FileExistDIalogResult
    {
        private static FileExistDIalogResult instance;

        /// <summary>
        /// The files added since the caller last cleared it.
        /// </summary>
        public static List<InterialFile> allAddedFilesToPC = new List<InterialFile>();

        public static FileExistDIalogResult getInstance()
        {
            if (instance == null)
                instance = new FileExistDIalogResult();
            return instance;
        }

        /// <summary>
        /// With alsoReader the new name of choice 2 must be free on the reader too.
        /// </summary>
        public void Result(bool alsoReader, int choose, string path)
        {
            string name = Path.GetFileName(path);
            if (choose == 1)
            {
                DeleteExistNameFromPC(new InterialFile(name));
                allAddedFilesToPC.Add(FileManager.getInstance().addNewFile(path, TranslationDicManager.DefaultID, ""));
            }
            else if (choose == 2)
            {
                string newName = name;
                for (int n = 1; FileManager.getInstance().checkFileNameExist(newName) || (alsoReader && isNameOnReader.getInstance().isName(newName)); n++)
                    newName = Path.GetFileNameWithoutExtension(name) + " (" + n + ")" + Path.GetExtension(name);
                allAddedFilesToPC.Add(FileManager.getInstance().addNewFile(path, TranslationDicManager.DefaultID, newName));
            }
        }

        public void DeleteExistNameFromReader(InterialFile file)
        {
            InterialFile found = FCPControler.getInstance().getFileListResult().Find(f => String.Compare(f.Name, file.Name, true) == 0);
            if (found != null)
                FCPControler.getInstance().deleteFile(found);
        }

        public void DeleteExistNameFromPC(InterialFile file)
        {
            InterialFile found = FileManager.getInstance().getLocalList().Find(f => String.Compare(f.Name, file.Name, true) == 0);
            if (found != null)
                FileManager.getInstance().removeFile(found);
        }
    }
}
