/*
 * Reads a file-drop list from the clipboard and keeps only the .txt and .brf paths. It hands these
 * to AddtoPCPanelDialog: first the translate mode question, then addFiles without the check for
 * names on the reader.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace MelleZo
{
    /// <summary>
    /// Adds the .txt and .brf files copied in Explorer to the library.
    /// </summary>
    class ClipboardPastetoPCFileFromExplorer
    {
        private static ClipboardPastetoPCFileFromExplorer instance;

        public static ClipboardPastetoPCFileFromExplorer getInstance()
        {
            if (instance == null)
                instance = new ClipboardPastetoPCFileFromExplorer();
            return instance;
        }

        public void Paste()
        {
            if (!Clipboard.ContainsFileDropList())
                return;
            // The extension test is an exact string comparison, so a path ending in ".TXT" is left
            // out.
            List<string> files = Clipboard.GetFileDropList().Cast<string>()
                .Where(f => Path.GetExtension(f) == ".txt" || Path.GetExtension(f) == ".brf").ToList();
            // Nothing is added when no path passes the filter or when the translate mode dialog
            // was given up.
            if (files.Count > 0 && AddtoPCPanelDialog.getInstance().askTranslateMode(files))
                AddtoPCPanelDialog.getInstance().addFiles(files, false);
        }
    }
}
