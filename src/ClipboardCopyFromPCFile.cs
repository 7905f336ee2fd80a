/*
 * Writes each library file out as a temporary copy through FileManager, then puts the list of
 * those paths on the clipboard as a file-drop list, so a paste in Explorer copies them.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;

namespace MelleZo
{
    /// <summary>
    /// Puts copies of library files, under their names, on the clipboard for Explorer.
    /// </summary>
    class ClipboardCopyFromPCFile
    {
        private static ClipboardCopyFromPCFile instance;

        public static ClipboardCopyFromPCFile getInstance()
        {
            if (instance == null)
                instance = new ClipboardCopyFromPCFile();
            return instance;
        }

        public void Copy(List<InterialFile> files)
        {
            StringCollection paths = new StringCollection();
            // createTmpFile returns the path of the copy; the clipboard holds only paths, so the
            // copies have to stay on disk until they are pasted.
            foreach (InterialFile file in files)
                paths.Add(FileManager.getInstance().createTmpFile(file));
            Clipboard.SetFileDropList(paths);
        }
    }
}
