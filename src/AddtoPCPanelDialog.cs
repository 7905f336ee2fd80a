using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;

namespace MelleZo
{
    /// <summary>
    /// Adds .txt and .brf files to the library, from an open-file dialog or a drop, asking the
    /// translate mode first when "always ask" is set and what to do with a name already there.
    /// </summary>
    class AddtoPCPanelDialog
    {
        private static AddtoPCPanelDialog instance;

        /// <summary>
        /// The open-file dialog of the last AddtoPC was confirmed.
        /// </summary>
        public static bool resultok;

        private bool resignation;

        public static AddtoPCPanelDialog getInstance()
        {
            if (instance == null)
                instance = new AddtoPCPanelDialog();
            return instance;
        }

        public void AddtoPC()
        {
            resignation = false;
            OpenFileDialog dialog = new OpenFileDialog { Multiselect = true, Filter = "*.txt; *.brf|*.txt;*.brf" };
            resultok = dialog.ShowDialog(Application.Current.MainWindow) == true;
            if (resultok && askTranslateMode(dialog.FileNames))
                addFiles(dialog.FileNames, false);
        }

        /// <summary>
        /// Files dropped on the reader list: the translate mode was asked already, and a new name
        /// must be free on the reader too.
        /// </summary>
        public void AddtoPCfromDraganddrop(List<string> files)
        {
            resignation = false;
            addFiles(files, true);
        }

        public List<InterialFile> listAddedFiles()
        {
            return new List<InterialFile>(FileExistDIalogResult.allAddedFilesToPC);
        }

        /// <summary>
        /// The last add was given up in the translate mode dialog.
        /// </summary>
        public bool ResignationStatus()
        {
            return resignation;
        }

        public bool askTranslateMode(IEnumerable<string> files)
        {
            if (ShowTranslateModeDialog.getInstance().GetAlways())
            {
                TranslateMode.onlybrffiles = files.All(f => Path.GetExtension(f) == ".brf");
                new TranslateMode { Owner = Application.Current.MainWindow }.ShowDialog();
                if (TranslateMode.resignation)
                {
                    TranslateMode.resignation = false;
                    resignation = true;
                    return false;
                }
            }
            return true;
        }

        public void addFiles(IEnumerable<string> files, bool alsoReader)
        {
            foreach (string path in files)
            {
                string name = Path.GetFileName(path);
                bool onPC = FileManager.getInstance().checkFileNameExist(name);
                bool onReader = alsoReader && isNameOnReader.getInstance().isName(name);
                if (onPC || onReader)
                {
                    FileExist.filename = name;
                    FileExist.fullpath = Path.GetFullPath(path);
                    FileExist.copytoreader = !onPC;
                    FileExist.copytopc = !onReader;
                    FileExist wnd = new FileExist { Owner = Application.Current.MainWindow, result = 0 };
                    wnd.ShowDialog();
                    FileExistDIalogResult.getInstance().Result(alsoReader, wnd.result, path);
                }
                else
                {
                    FileExistDIalogResult.allAddedFilesToPC.Add(FileManager.getInstance().addNewFile(path, TranslationDicManager.DefaultID, ""));
                }
            }
        }
    }
}
