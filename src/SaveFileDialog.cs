/*
 * Asks for a folder with the Windows Forms folder browser and copies each given file's stored copy
 * there under its shown name. A file of the same name in that folder is overwritten, and
 * cancelling copies nothing.
 */
using System.Collections.Generic;
using System.IO;
using MelleZo.Languages;

namespace MelleZo
{
    /// <summary>
    /// Saves copies of library files, under their names, in a folder the user picks.
    /// </summary>
    class SaveFileDialog
    {
        private static SaveFileDialog instance;

        public static SaveFileDialog getInstance()
        {
            if (instance == null)
                instance = new SaveFileDialog();
            return instance;
        }

        public void Save(List<InterialFile> files)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog { Description = Lang.SaveFileTitleMB };
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            foreach (InterialFile file in files)
            {
                try
                {
                    // A failed copy is swallowed, so the remaining files are still tried.
                    File.Copy(PathManager.interialFile(file.getGuid()), Path.Combine(dialog.SelectedPath, file.Name), true);
                }
                catch
                {
                }
            }
        }
    }
}
