using System;
using System.Collections.Generic;
using System.IO;

namespace MelleZo
{
    /// <summary>
    /// The PC library: the list shown in the left column, its stored copies under
    /// PathManager.interialFile and its rows in DBManager.
    /// </summary>
    class FileManager
    {
        private static FileManager instance;
        private List<InterialFile> localList = new List<InterialFile>();
        private string existingGuidName;

        public static FileManager getInstance()
        {
            if (instance == null)
                instance = new FileManager();
            return instance;
        }

        /// <summary>
        /// Keeps the given list; checkIfExist sets each file's size from its stored copy.
        /// </summary>
        public void init(List<InterialFile> list)
        {
            localList = list;
            foreach (InterialFile file in localList)
                file.checkIfExist();
        }

        public List<InterialFile> getLocalList()
        {
            return localList;
        }

        public InterialFile addNewFile(string path, TranslatorID id, string newName)
        {
            FileInfo info = new FileInfo(path);
            InterialFile file = new InterialFile(path, id, info.CreationTime, info.LastWriteTime, info.Length, 1, newName);
            File.Copy(path, PathManager.interialFile(file.getGuid()), true);
            DBManager.getInstance().addFile(file);
            localList.Add(file);
            return file;
        }

        /// <summary>
        /// Stores a file just downloaded from the reader; its text is already at interialFile(guid).
        /// </summary>
        public void addDeviceFile(InterialFile file)
        {
            file.checkIfExist();
            DBManager.getInstance().addFile(file);
            localList.Add(file);
        }

        public void removeFile(InterialFile file)
        {
            try
            {
                File.Delete(PathManager.interialFile(file.getGuid()));
                File.Delete(PathManager.translatedFile(file.getGuid()));
            }
            catch
            {
            }
            DBManager.getInstance().removeFile(file);
            localList.Remove(file);
        }

        public void renameFile(InterialFile file, string newName)
        {
            file.setName(newName);
            DBManager.getInstance().renameFile(file);
        }

        /// <summary>
        /// True when a library file has the file's GUID; getExistingGuidName then gives its name.
        /// </summary>
        public bool isGuidOnList(InterialFile file)
        {
            InterialFile found = localList.Find(f => f.getGuid() == file.getGuid());
            existingGuidName = found == null ? null : found.Name;
            return found != null;
        }

        public string getExistingGuidName()
        {
            return existingGuidName;
        }

        public bool checkFileNameExist(string name)
        {
            return localList.Exists(f => String.Compare(f.Name, name, true) == 0);
        }

        /// <summary>
        /// Copies the stored file to the temporary folder under its name, for dragging out; a file
        /// not stored here (a reader file) leaves the path with no copy behind it.
        /// </summary>
        public string createTmpFile(InterialFile file)
        {
            string path = PathManager.tmpFile(file.Name);
            try
            {
                File.Copy(PathManager.interialFile(file.getGuid()), path, true);
            }
            catch
            {
            }
            return path;
        }
    }
}
